/*
 * During module setup, scans classes marked with WidgetsAttribute for public instance methods that
 * carry WidgetAttribute. Each such method is registered as a widget, and its single parameter type
 * is registered as a dynamic form, so the widget's settings form can be found by its FormName.
 */
using System.Linq;
using System.Reflection;
using Moonlit.App;
using Sysato.AspNetCore.WebConsole.DynamicForm;
using Sysato.AspNetCore.WebConsole.Widget;

namespace Sysato.AspNetCore.WebConsole.Modular
{
    /// <summary>
    /// 小部件安装调用器
    /// </summary>
    public class WidgetInstaller : IModuleInstaller
    {
        /// <summary>
        /// </summary>
        public void Install(IConfigureServicesContext context)
        {
            context.EachType(t =>
            {
                var attribute = t.GetCustomAttribute<WidgetsAttribute>();
                if (attribute != null)
                {
                    // With these flags, GetMethods also returns inherited public instance methods.
                    var methods = t.GetMethods(BindingFlags.Instance | BindingFlags.Public);
                    foreach (var methodInfo in methods)
                    {
                        //获取 WidgetAttribute 标记的方法
                        if (methodInfo.GetCustomAttributes<WidgetAttribute>().FirstOrDefault() != null)
                        {
                            //必须有且只有一个参数
                            var parameters = methodInfo.GetParameters();
                            // Methods with zero or several parameters are skipped silently.
                            // WidgetBuilder.AddType relies on there being a parameter to read.
                            if (parameters.Length == 1)
                            {
                                //添加小部件信息
                                WidgetBuilder.AddType(methodInfo);
                                //添加表单元数据
                                DynamicFormBuilder.AddType(parameters.First().ParameterType);
                            }
                        }
                    }

                }
            });
        }
    }
}
