// Stand-in for the outside library Sysato.AspNetCore (token store, sign-in helpers, the resource
// action authorization, generated controllers, data-source DTO and the formatting JSON converter),
// which no registry serves. Only the members the web console calls are here.
using System.Reflection;
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Mvc.Controllers;
using Moonlit;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sysato.JsonReaders;
using Sysato.Passport;
using Sysato.ValueFormatters;

namespace Sysato.AspNetCore
{
    /// <summary>Keeps the authorization token of each signed-in session, by session id.</summary>
    public interface IAuthorizeTokenStore
    {
        AuthorizeToken Get(string sid);

        void Set(string sid, AuthorizeToken authorizeToken);
    }
}

namespace Sysato.AspNetCore.Utility
{
    public static class AuthorizeTokenStoreUtility
    {
        /// <summary>The privileges of the principal's token, keyed by its Sid claim; none once it has expired.</summary>
        public static string[] GetAccess(this IAuthorizeTokenStore store, ClaimsPrincipal principal)
        {
            var sid = principal.FindFirst(ClaimTypes.Sid)?.Value;
            var token = sid == null ? null : store.Get(sid);
            return token == null || token.ExpiredTime < SystemClock.Now ? [] : token.Privileges;
        }

        public static void SetAccess(this IAuthorizeTokenStore store, ClaimsPrincipal principal, AuthorizeToken token)
        {
            store.Set(principal.FindFirst(ClaimTypes.Sid).Value, token);
        }
    }

    public static class SysatoApplicationBuilderUtility
    {
        /// <summary>Routes the request, then signs in the user and checks the authorization.</summary>
        public static IApplicationBuilder UseSysato(this IApplicationBuilder app)
        {
            return app.UseRouting().UseAuthentication().UseAuthorization();
        }
    }
}

namespace Sysato.AspNetCore.Authorization
{
    public class ResourceActionAuthorizeRequirement : IAuthorizationRequirement;

    /// <summary>Succeeds when the user's access holds the action's "controller/action" name, in lower case.</summary>
    public class ResourceActionAuthorizeRequirementHandler(IAuthorizeTokenStore authorizeTokenStore)
        : AuthorizationHandler<ResourceActionAuthorizeRequirement>
    {
        protected override Task HandleRequirementAsync(AuthorizationHandlerContext context, ResourceActionAuthorizeRequirement requirement)
        {
            var action = (context.Resource as HttpContext)?.GetEndpoint()?.Metadata.GetMetadata<ControllerActionDescriptor>();
            if (action != null && context.User.Identity?.IsAuthenticated == true)
            {
                var name = (action.ControllerName + "/" + action.ActionName).ToLowerInvariant();
                if (Utility.AuthorizeTokenStoreUtility.GetAccess(authorizeTokenStore, context.User).Contains(name))
                {
                    context.Succeed(requirement);
                }
            }
            return Task.CompletedTask;
        }
    }
}

namespace Sysato.AspNetCore.DataSource
{
    public class DataSourceDto
    {
        public string Id { get; set; }

        public object Items { get; set; }

        public long Timestamp { get; set; }
    }
}

namespace Sysato.AspNetCore.FeatureProviders.DynamicControllerGeneration
{
    public interface IDynamicControllerBuilder
    {
        /// <summary>Serves T as a controller under url.</summary>
        IDynamicControllerBuilder For<T>(string url = null);
    }

    /// <summary>Adds the types handed to it to the controllers.</summary>
    public class DynamicControllerFeatureProvider : IApplicationFeatureProvider<ControllerFeature>, IDynamicControllerBuilder
    {
        internal Dictionary<Type, string> Urls { get; } = new();

        public IDynamicControllerBuilder For<T>(string url = null)
        {
            Urls[typeof(T)] = url ?? "";
            return this;
        }

        public void PopulateFeature(IEnumerable<ApplicationPart> parts, ControllerFeature feature)
        {
            foreach (var type in Urls.Keys.Where(x => !feature.Controllers.Contains(x.GetTypeInfo())))
            {
                feature.Controllers.Add(type.GetTypeInfo());
            }
        }
    }

    /// <summary>
    /// Routes each action of a generated controller by the Sysato RouteAttribute on its method, or on
    /// the interface method it implements, under the controller's url.
    /// </summary>
    public class DynamicControllerRouteConvention(ApplicationPartManager partManager) : IApplicationModelConvention
    {
        public void Apply(ApplicationModel application)
        {
            var urls = partManager.FeatureProviders.OfType<DynamicControllerFeatureProvider>().SelectMany(x => x.Urls).ToList();
            foreach (var controller in application.Controllers)
            {
                var url = urls.FirstOrDefault(x => x.Key == controller.ControllerType.AsType()).Value;
                if (url == null) continue;

                foreach (var action in controller.Actions)
                {
                    var route = GetRoute(controller.ControllerType, action.ActionMethod);
                    if (route == null) continue;

                    action.Selectors[0].AttributeRouteModel = new AttributeRouteModel
                    {
                        Template = AttributeRouteModel.CombineTemplates(url, route.Template)
                    };
                }
            }
        }

        private static Sysato.DynamicControllerGeneration.RouteAttribute GetRoute(Type type, MethodInfo method)
        {
            return method.GetCustomAttribute<Sysato.DynamicControllerGeneration.RouteAttribute>()
                ?? type.GetInterfaces()
                    .Select(x => type.GetInterfaceMap(x))
                    .SelectMany(map => map.TargetMethods.Zip(map.InterfaceMethods))
                    .Where(x => x.First == method)
                    .Select(x => x.Second.GetCustomAttribute<Sysato.DynamicControllerGeneration.RouteAttribute>())
                    .FirstOrDefault(x => x != null);
        }
    }
}

namespace Sysato.AspNetCore.Json
{
    /// <summary>Writes a member through its value formatter, and reads it through its JSON reader where it has one.</summary>
    public class FormatJsonConverter : JsonConverter
    {
        private readonly IValueFormatter _valueFormatter;
        private readonly IJsonReader _jsonReader;

        public FormatJsonConverter(IValueFormatter valueFormatter, IJsonReader jsonReader, IServiceProvider serviceProvider, string memberName)
        {
            _valueFormatter = valueFormatter;
            _jsonReader = jsonReader;
        }

        public override bool CanConvert(Type objectType) => true;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value == null ? null : _valueFormatter.Format(value));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var token = JToken.Load(reader);
            if (_jsonReader != null)
            {
                return _jsonReader.GetValue((token as JValue)?.Value);
            }
            return token.ToObject(objectType, serializer);
        }
    }
}
