// Stand-in for the outside library Moonlit (core, domain, utility, dependency injection, app and
// boot parts), which no registry serves. Only the members the web console calls are here.
using System.Collections;
using System.Reflection;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Moonlit
{
    /// <summary>A user input error; its message is meant for the user.</summary>
    public class MoonlitValidationException(string message) : Exception(message);

    /// <summary>A programming or configuration error.</summary>
    public class MoonlitFaultException(string message) : Exception(message);

    [AttributeUsage(AttributeTargets.Class)]
    public class TypeAliasAttribute(string name) : Attribute
    {
        public string Name { get; } = name;
    }

    /// <summary>Finds a type by its registered alias, else by its full name, else gives null.</summary>
    public static class TypeAlias
    {
        private static readonly Dictionary<string, Type> Aliases = new();

        public static void Register(string alias, Type type)
        {
            lock (Aliases) Aliases[alias] = type;
        }

        public static Type GetType(string name)
        {
            lock (Aliases)
            {
                if (Aliases.TryGetValue(name, out var type)) return type;
            }
            return AppDomain.CurrentDomain.GetAssemblies()
                .Select(x => x.GetType(name, false))
                .FirstOrDefault(x => x != null);
        }
    }

    public static class SystemClock
    {
        public static DateTime Now => DateTime.Now;
    }

    public class UploadedFileInfo
    {
        public string Url { get; set; }
    }

    public interface IFileSystem
    {
        Task<UploadedFileInfo> SaveAsync(string catalog, string fileName, byte[] bytes);
    }

    /// <summary>Saves files under a root folder; each url is the base url plus the relative path.</summary>
    public class LocalFileSystem(string rootPath, string baseUrl) : IFileSystem
    {
        public async Task<UploadedFileInfo> SaveAsync(string catalog, string fileName, byte[] bytes)
        {
            var relative = string.IsNullOrEmpty(catalog) ? fileName : catalog.Trim('/', '\\') + "/" + fileName;
            var path = Path.Combine(rootPath, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            await File.WriteAllBytesAsync(path, bytes);
            return new UploadedFileInfo { Url = baseUrl.TrimEnd('/') + "/" + relative.Replace('\\', '/') };
        }
    }

    /// <summary>The JSON envelope of every answer.</summary>
    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    public class AjaxResult
    {
        public const int CodeSuccess = 0;
        public const int CodeBadRequestServerError = 400;
        public const int UnauthorizationError = 401;
        public const int AccessDenied = 403;
        public const int CodeInternalServerError = 500;

        public string TraceId { get; set; }
        public int Code { get; set; }
        public string Message { get; set; }
        public object Data { get; set; }

        public static AjaxResult Create(string traceId, int code, string message, object data = null)
        {
            return new AjaxResult { TraceId = traceId, Code = code, Message = message, Data = data };
        }
    }

    public interface IRemoteAccessor;

    public interface IJsonSerializer;

    public class TextJsonSerializer : IJsonSerializer;

    /// <summary>Collects the features that the app reports to its front end.</summary>
    public class MoonlitBuilder
    {
        public Dictionary<string, App.FeatureData> Features { get; } = new();

        public MoonlitBuilder AddFeature(string key, App.FeatureData data)
        {
            Features[key] = data;
            return this;
        }
    }
}

namespace Moonlit.Utility
{
    public static class StringUtility
    {
        public static bool EqualsIgnoreCase(this string value, string other, bool trim)
        {
            if (trim)
            {
                value = value?.Trim();
                other = other?.Trim();
            }
            return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
        }

        public static string CamelCase(this string value)
        {
            return string.IsNullOrEmpty(value) ? value : char.ToLowerInvariant(value[0]) + value.Substring(1);
        }
    }
}

namespace Moonlit.Domain
{
    /// <summary>A class-based enumeration: its values are the public static fields of its own type.</summary>
    public abstract class Enumeration(int id, string name)
    {
        public int Id { get; } = id;

        public string Name { get; } = name;

        public override string ToString() => Name;

        public static IEnumerable GetAll(Type type)
        {
            return type.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly)
                .Where(x => type.IsAssignableFrom(x.FieldType))
                .Select(x => x.GetValue(null))
                .ToList();
        }

        public static T FromValue<T>(int id) where T : Enumeration
        {
            return GetAll(typeof(T)).Cast<T>().FirstOrDefault(x => x.Id == id)
                   ?? throw new MoonlitValidationException($"{id} 不是有效的 {typeof(T).Name}");
        }
    }

    /// <summary>The enumeration types that the module boot found.</summary>
    public static class EnumerationTypes
    {
        private static readonly HashSet<Type> Types = new();

        public static IEnumerable<Type> EnumTypes
        {
            get { lock (Types) return Types.ToList(); }
        }

        public static void Add(Type type)
        {
            lock (Types) Types.Add(type);
        }
    }
}

namespace Moonlit.DependencyInjection
{
    /// <summary>Marks a class that the module boot registers as transient.</summary>
    public interface ITransientDependency;

    /// <summary>Marks a class that the module boot registers per scope.</summary>
    public interface IScopedDependency;

    /// <summary>Marks a class that the module boot registers as a singleton.</summary>
    public interface ISingletonDependency;
}

namespace Moonlit.App
{
    /// <summary>Data of one feature that the app reports.</summary>
    public class FeatureData;

    public interface IConfigureServicesContext
    {
        void EachType(Action<Type> action);
    }

    /// <summary>Run by the module boot over the app's types.</summary>
    public interface IModuleInstaller
    {
        void Install(IConfigureServicesContext context);
    }
}

namespace Moonlit.AspNetCore.Core
{
    public class AspNetCoreRemoteAccessor : IRemoteAccessor;
}

namespace Moonlit.Boot.Utilities
{
    public static class BootApplicationBuilderUtility
    {
        /// <summary>Serves the controllers of the booted modules.</summary>
        public static IApplicationBuilder UseMoonlitBoot(this IApplicationBuilder app)
        {
            return app.UseEndpoints(endpoints => endpoints.MapControllers());
        }
    }
}
