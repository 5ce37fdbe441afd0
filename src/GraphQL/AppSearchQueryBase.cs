/*
 * Base for the root GraphQL query type. Its constructor adds annotated methods from TSearch, names
 * the type "Query", and then adds a get-by-id field and a fetch field for every auto graph type
 * exported by the assemblies of modules implementing IGraphQLModule. Discovery and field creation
 * happen once, inside the constructor, so the modules must already be known to SysatoApplication
 * when it runs. A failure on any type stops construction with an exception naming both the graph
 * type and its model type.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using GraphQL;
using GraphQL.Types;
using Moonlit;
using Moonlit.AspNetCore.GraphQL;
using Moonlit.DependencyInjection;
using Moonlit.Domain;
using Moonlit.Utility;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Sysato.AspNetCore.WebConsole.GraphQL
{
    /// <summary>
    ///     模块搜索的基类
    /// </summary>
    public abstract class AppSearchQueryBase<TSearch> : AutoObjectGraphType<object>, ISingletonDependency, IDisposable
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly ILoggerFactory _loggerFactory;

        /// <summary>
        ///     初始化
        /// </summary>
        public AppSearchQueryBase(IHttpContextAccessor httpContextAccessor,
            ObjectGraphTypeBuilder objectGraphTypeBuilder,
            ILoggerFactory loggerFactory) : base(objectGraphTypeBuilder)
        {
            _httpContextAccessor = httpContextAccessor;
            _loggerFactory = loggerFactory;


            // TSearch supplies extra annotated query methods on top of the generated fields.
            objectGraphTypeBuilder.AddAnnotationMethods(this, typeof(TSearch), httpContextAccessor);
            Name = "Query";

            //所有的 IGraphQLModule 下的类型
            var allQueryTypes = Sysato.SysatoApplication.Instance
                .GetModules<IGraphQLModule>()
                .SelectMany(x => x.GetType().Assembly.GetExportedTypes())
                .Where(classes => classes.GetGenericType(typeof(AutoObjectGraphType<>))  != null)
                .Where(graphObjectType =>
                {
                    // Graph types over object have no model type, so they are left out. If there
                    // is no type argument, FirstOrDefault gives null, which also passes this
                    // check.
                    var typeArgType = graphObjectType.GetGenericType(typeof(ObjectGraphType<>)).GetGenericArguments().FirstOrDefault();
                    return typeArgType != typeof(object);
                })
                .ToList();

            //  创建 AddMethodGet
            foreach (var autoGraphType in allQueryTypes)
            {
                var typeArgType = autoGraphType.GetGenericType(typeof(ObjectGraphType<>)).GetGenericArguments()[0];

                try
                {
                    // Each get field takes a long argument named "Id".
                    AddMethodGet(autoGraphType, typeArgType, typeof(long), "Id");
                }
                catch (Exception)
                {
                    // The caught exception is not attached, so only the two type names reach the
                    // caller.
                    throw new MoonlitFaultException(
                        "Cannot create Gql MethodGet for type " + autoGraphType.FullName + " <---> " + typeArgType.FullName);
                }
            }

            //  创建 AddManyMethod
            foreach (var autoGraphType in allQueryTypes)
            {
                var typeArgType = autoGraphType.GetGenericType(typeof(ObjectGraphType<>)).GetGenericArguments()[0];

                try
                {
                    // Runs in a second loop, so every get field is added before any fetch field.
                    AddMethodFetch(autoGraphType, typeArgType);
                }
                catch (Exception)
                {
                    throw new MoonlitFaultException(
                        "Cannot create Gql MethodFetch for type " + autoGraphType.FullName + " <---> " +
                        typeArgType.FullName);
                }
            }
        }

        #region IDisposable 释放资源

        /// <summary>
        ///     释放类所使用的资源
        /// </summary>
        public void Dispose()
        {
        }

        #endregion IDisposable 释放资源
    }
}
