// Stand-in for the outside library Sysato (its setup, module boot, API envelope, passport, data
// sources, select options, JSON readers and value formatters), which no registry serves. Only the
// members the web console calls are here.
using System.Reflection;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.Extensions.DependencyInjection;
using Moonlit;
using Moonlit.App;
using Moonlit.DependencyInjection;
using Moonlit.Domain;
using Sysato.AspNetCore.FeatureProviders.DynamicControllerGeneration;

namespace Sysato
{
    public interface ISysatoBuilder
    {
        IServiceCollection Services { get; }

        MoonlitBuilder MoonlitBuilder { get; }
    }

    public static class SysatoServiceCollectionExtensions
    {
        /// <summary>
        /// Boots the modules of the given assemblies: registers the types marked as dependencies under
        /// themselves and their interfaces, records the type aliases and enumeration types, and runs
        /// every module installer. It also routes the controllers served by the dynamic controller
        /// feature provider.
        /// </summary>
        public static ISysatoBuilder AddSysato(this IServiceCollection services, params Assembly[] assemblies)
        {
            var types = assemblies.SelectMany(x => x.GetTypes())
                .Where(x => x.IsClass && !x.IsGenericTypeDefinition)
                .ToList();

            foreach (var type in types)
            {
                foreach (var alias in type.GetCustomAttributes<TypeAliasAttribute>(false))
                {
                    TypeAlias.Register(alias.Name, type);
                }

                if (type.IsSubclassOf(typeof(Enumeration)))
                {
                    EnumerationTypes.Add(type);
                }

                if (!type.IsAbstract && GetLifetime(type) is { } lifetime)
                {
                    services.Add(new ServiceDescriptor(type, type, lifetime));
                    foreach (var contract in type.GetInterfaces().Where(x => x.Namespace != typeof(ITransientDependency).Namespace && x != typeof(IDisposable)))
                    {
                        services.Add(new ServiceDescriptor(contract, type, lifetime));
                    }
                }
            }

            var context = new ConfigureServicesContext(types);
            foreach (var type in types.Where(x => !x.IsAbstract && typeof(IModuleInstaller).IsAssignableFrom(x)))
            {
                ((IModuleInstaller)Activator.CreateInstance(type)).Install(context);
            }

            services.AddOptions<MvcOptions>().Configure<ApplicationPartManager>((options, partManager) =>
                options.Conventions.Add(new DynamicControllerRouteConvention(partManager)));

            return new SysatoBuilder(services, new MoonlitBuilder());
        }

        private static ServiceLifetime? GetLifetime(Type type)
        {
            if (typeof(ISingletonDependency).IsAssignableFrom(type)) return ServiceLifetime.Singleton;
            if (typeof(IScopedDependency).IsAssignableFrom(type)) return ServiceLifetime.Scoped;
            if (typeof(ITransientDependency).IsAssignableFrom(type)) return ServiceLifetime.Transient;
            return null;
        }

        private class SysatoBuilder(IServiceCollection services, MoonlitBuilder moonlitBuilder) : ISysatoBuilder
        {
            public IServiceCollection Services { get; } = services;

            public MoonlitBuilder MoonlitBuilder { get; } = moonlitBuilder;
        }

        private class ConfigureServicesContext(List<Type> types) : IConfigureServicesContext
        {
            public void EachType(Action<Type> action) => types.ForEach(action);
        }
    }
}

namespace Sysato.Api
{
    public class ApiResultData : AjaxResult
    {
        public static ApiResultData Success(string traceId, object data)
        {
            return new ApiResultData { TraceId = traceId, Code = CodeSuccess, Data = data };
        }

        public static ApiResultData Failure(string traceId, int code, string message, object data = null)
        {
            return new ApiResultData { TraceId = traceId, Code = code, Message = message, Data = data };
        }

        public JsonResult AsJson() => new(this);
    }

    public static class HttpRequestExtensions
    {
        /// <summary>True for the requests of the front end, which send X-Requested-With: XMLHttpRequest.</summary>
        public static bool IsAjax(this HttpRequest request)
        {
            return request.Headers.XRequestedWith == "XMLHttpRequest";
        }
    }
}

namespace Sysato.Passport
{
    /// <summary>What a signed-in user may do, until it expires.</summary>
    public class AuthorizeToken
    {
        public string UserName { get; set; }

        public string[] Privileges { get; set; }

        public DateTime ExpiredTime { get; set; }
    }
}

namespace Sysato.DynamicControllerGeneration
{
    /// <summary>The route of a method of a class that is served as a generated controller.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RouteAttribute(string template) : Attribute
    {
        public string Template { get; } = template;
    }
}

namespace Sysato.DataSource
{
    public class DataSourceResult
    {
        public object Items { get; set; }

        public long Timestamp { get; set; }
    }

    public interface IDataSourceProvider
    {
        DataSourceResult GetDataSource();
    }

    public abstract class DataSourceProvider : IDataSourceProvider
    {
        public abstract DataSourceResult GetDataSource();
    }
}

namespace Sysato.SelectOptions
{
    public class DataOptionDto(object value, string text)
    {
        public object Value { get; } = value;

        public string Text { get; } = text;
    }

    public interface IDataOptionProvider
    {
        List<DataOptionDto> GetData(string args);
    }

    public class TreeNodeItem(string value, string label, List<TreeNodeItem> children = null)
    {
        public string Value { get; } = value;

        public string Label { get; } = label;

        public List<TreeNodeItem> Children { get; } = children;
    }

    public interface ICascaderProvider
    {
        IEnumerable<TreeNodeItem> GetSelectList(string args);
    }
}

namespace Sysato.JsonReaders
{
    /// <summary>Turns a value read from JSON into the member's value, or null when it does not fit.</summary>
    public interface IJsonReader
    {
        object GetValue(object value);
    }
}

namespace Sysato.ValueFormatters
{
    /// <summary>Turns a member's value into the value written to JSON.</summary>
    public interface IValueFormatter
    {
        object Format(object value);
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class FormatAttribute(string formatName) : Attribute
    {
        public string FormatName { get; } = formatName;
    }

    public class DateTimeValueFormatter(string format) : IValueFormatter
    {
        public object Format(object value) => ((DateTime)value).ToString(format);
    }

    public class BooleanValueFormatter : IValueFormatter
    {
        public object Format(object value) => Convert.ToBoolean(value);
    }

    public class EnumValueFormatter : IValueFormatter
    {
        public object Format(object value) => value.ToString();
    }
}
