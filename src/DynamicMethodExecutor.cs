/*
 * Wraps a MethodInfo in a compiled expression-tree delegate so the method can be called many times
 * with object-typed arguments, without reflecting on each call. The delegate is built once in the
 * constructor, and Execute only passes the instance and argument array to it. Void methods are
 * adapted so that they return null.
 */
using System.Diagnostics;
using System.Linq.Expressions;
using System.Reflection;

namespace Sysato.AspNetCore.WebConsole;

[DebuggerStepThrough]
public class DynamicMethodExecutor
{
    /// <summary>
    /// Takes the target instance, which static methods ignore, and the argument array, and returns
    /// the boxed result.
    /// </summary>
    private readonly Func<object, object[], object?> m_execute;
       
    public DynamicMethodExecutor(MethodInfo methodInfo)
    {
        m_execute = GetExecuteDelegate(methodInfo);
    }

    public object? Execute(object instance, params object?[] parameters)
    {
        return m_execute(instance, parameters);
    }
        
    private Func<object, object?[]?, object?> GetExecuteDelegate(MethodInfo methodInfo)
    {
        if (methodInfo == null)
        {
            throw new ArgumentNullException(nameof(methodInfo));
        }

        // parameters to execute
        var instanceParameter = Expression.Parameter(typeof(object), "instance");
        var parametersParameter = Expression.Parameter(typeof(object[]), "parameters");

        // build parameter list
        var parameterExpressions = new List<Expression>();
        var paramInfos = methodInfo.GetParameters();
        for (var i = 0; i < paramInfos.Length; i++)
        {
            // Arguments are read by position, so the array must hold at least as many items as the
            // method has parameters, in declaration order.
            var valueObj = Expression.ArrayIndex(parametersParameter, Expression.Constant(i));

            // valueObj is object type, so need to cast it to the expected type of the method parameter
            var valueCast = Expression.Convert(valueObj, paramInfos[i].ParameterType);

            parameterExpressions.Add(valueCast);
        }

        // build the method call on the instance (or statically)
        var instanceCast = methodInfo.IsStatic ? null : Expression.Convert(instanceParameter, methodInfo.DeclaringType);

        // Static methods get a null instance expression, so the instance argument is never read
        // for them.
        var methodCall = Expression.Call(instanceCast, methodInfo, parameterExpressions);

        // void method, wrap an action in a function returning null
        if (methodCall.Type == typeof(void))
        {
            // A void call cannot be converted to object, so it is compiled as an Action and
            // wrapped in a function.
            var lambda = Expression.Lambda<Action<object, object[]>>(methodCall, instanceParameter, parametersParameter);
            var execute = lambda.Compile();
            return (instance, parameters) =>
            {
                execute(instance, parameters!);
                return null;
            };
        }

        // cast the result to the base object type
        var resultCast = Expression.Convert(methodCall, typeof(object));
        // This conversion boxes value-type results.
        return Expression.Lambda<Func<object, object[], object>>(resultCast, instanceParameter, parametersParameter).Compile();
    }
}
