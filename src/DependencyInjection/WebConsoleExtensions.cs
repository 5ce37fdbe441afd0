/*
 * Extension methods that register the web console in the service collection. AddWebConsole
 * registers the app service and theme, JSON settings, and cookie authentication that answers
 * unauthenticated or forbidden requests with JSON instead of redirects. It also registers MVC
 * controllers, including a dynamic controller feature provider. A caller's callback gets an
 * ISysatoWebConsoleBuilder before MVC is added, and AddAuthorization and AddLayoutView extend that
 * builder. Each overload that takes a Type checks that the type implements the required interface
 * before registering it; the generic overloads only forward typeof.
 */
using Sysato.AspNetCore.FeatureProviders.DynamicControllerGeneration;
using Sysato.AspNetCore.Authorization;
using Sysato.AspNetCore.WebConsole.ApplicationServices;
using Sysato.AspNetCore.WebConsole.App;
using Sysato.AspNetCore.WebConsole.Authentication;
using Sysato.AspNetCore.WebConsole.Authorization;
using Sysato.AspNetCore.WebConsole.LayoutView;
using Sysato.AspNetCore.WebConsole.Themes;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.Extensions.DependencyInjection;
using Moonlit;
using Moonlit.AspNetCore.Core;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace Sysato.AspNetCore.WebConsole.DependencyInjection
{
	/// <summary>
	/// webconsole依赖注入
	/// </summary>
	public static class WebConsoleExtensions
	{
		/// <summary>
		/// 添加webconsole
		/// </summary>
		/// <typeparam name="TAppService">The type of the application service.</typeparam>
		/// <param name="sysatoBuilder">The sysato builder.</param>
		/// <param name="theme">主题</param>
		/// <param name="configure">The configure.</param>
		/// <returns></returns>
		public static ISysatoBuilder AddWebConsole<TAppService>(this ISysatoBuilder sysatoBuilder, Theme theme, Action<ISysatoWebConsoleBuilder> configure = null)
			where TAppService : IAppService
		{
			// Forwards to the Type overload, which repeats the interface check that the generic
			// constraint already ensures.
			return AddWebConsole(sysatoBuilder, theme, typeof(TAppService), configure);
		}

		/// <summary>
		/// 添加webconsole
		/// </summary>
		/// <param name="sysatoBuilder">The sysato builder.</param>
		/// <param name="theme">主题</param>
		/// <param name="appServiceType">Type of the application service.</param>
		/// <param name="configure">The configure.</param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException">appServiceType</exception>
		/// <exception cref="MoonlitFaultException"></exception>
		public static ISysatoBuilder AddWebConsole(this ISysatoBuilder sysatoBuilder, Theme theme, Type appServiceType, Action<ISysatoWebConsoleBuilder> configure = null)
		{
			if(appServiceType == null)
			{
				throw new ArgumentNullException(nameof(appServiceType));
			}

			// Checking at startup makes a wrong type fail during configuration instead of at first
			// resolution.
			if(!typeof(IAppService).IsAssignableFrom(appServiceType))
			{
				throw new MoonlitFaultException($"AddLayoutView: {appServiceType.FullName} 必须实现接口 " + nameof(IAppService));
			}

			// Registered by type, so the container builds appServiceType once per request scope
			// and must be able to resolve its constructor arguments.
			sysatoBuilder.Services.AddScoped(typeof(IAppService), appServiceType);
			// The factory runs lazily on first resolution. By then it gets the Theme instance
			// registered on the next line, so the order of these two lines does not matter.
			sysatoBuilder.Services.AddSingleton<IValueFormatterFactory>(ctx => ctx.GetRequiredService<Theme>().CreateValueFormatterFactory());
			sysatoBuilder.Services.AddSingleton<Theme>(theme);
			sysatoBuilder.Services.AddScoped<IRemoteAccessor, AspNetCoreRemoteAccessor>();
			sysatoBuilder.Services.AddSingleton<SysatoContractResolver>();
			// DataOptionController and DataSourceController need this accessor in their
			// constructors.
			sysatoBuilder.Services.AddSingleton<IHttpContextAccessor, HttpContextAccessor>();

			#region login

			// Cookies are both the default authenticate and the default challenge scheme, so
			// unauthenticated and forbidden results go through the cookie events below.
			sysatoBuilder.Services.AddAuthentication(options =>
			{
				options.DefaultAuthenticateScheme = CookieAuthenticationDefaults.AuthenticationScheme;
				options.DefaultChallengeScheme = CookieAuthenticationDefaults.AuthenticationScheme;
			}).AddCookie(options =>
			{
				// Replaces the redirect with a JSON AjaxResult that carries the AccessDenied code
				// and the request's trace identifier.
				options.Events.OnRedirectToAccessDenied = (context) =>
				{
					var msg = JsonConvert.SerializeObject(AjaxResult.Create(context.HttpContext.TraceIdentifier, AjaxResult.AccessDenied, "没有权限访问该资源，请重新登录"));
					context.Response.ContentType = "application/json";
					return context.Response.WriteAsync(msg);
				};
				// Same for unauthenticated requests, with the UnauthorizationError code.
				options.Events.OnRedirectToLogin = (context) =>
				{
					var msg = JsonConvert.SerializeObject(AjaxResult.Create(context.HttpContext.TraceIdentifier, AjaxResult.UnauthorizationError, "请重新登录"));
					context.Response.ContentType = "application/json";
					return context.Response.WriteAsync(msg);
				};
			});

			#endregion login

			var webconsoleBuilder = new SysatoWebConsoleBuilder(sysatoBuilder.MoonlitBuilder, sysatoBuilder.Services);
			// The callback runs before AddControllers, so MVC options it stores in ConfigureMvc
			// are applied. When it sets none, a no-op delegate is used.
			configure?.Invoke(webconsoleBuilder);
			var mvcOptionsConfig = webconsoleBuilder.ConfigureMvc ?? (x => { });
			var mvcBuilder = sysatoBuilder.Services.AddControllers(mvcOptionsConfig)
				.SetCompatibilityVersion(CompatibilityVersion.Version_3_0)
				.ConfigureApplicationPartManager(apm =>
				{
					// Adds a feature provider to the application part manager, so controller
					// discovery also asks it for controllers.
					apm.FeatureProviders.Add(new DynamicControllerFeatureProvider());
				}).AddNewtonsoftJson(opts =>
				{
					// Local handling converts DateTime values to local time when JSON is read and
					// written.
					opts.SerializerSettings.DateTimeZoneHandling = Newtonsoft.Json.DateTimeZoneHandling.Local;
				});
			// Done through the options pattern so the resolver is the container's singleton
			// SysatoContractResolver. It is assigned when MvcNewtonsoftJsonOptions are first
			// built.
			sysatoBuilder.Services.AddOptions<MvcNewtonsoftJsonOptions>()
				.Configure<SysatoContractResolver>((opts, contractResolver) => opts.SerializerSettings.ContractResolver = contractResolver);
			// Runs after all the settings above, so the caller's builder callback can override
			// them.
			webconsoleBuilder.ConfigureMvcBuilder?.Invoke(mvcBuilder);

			sysatoBuilder.Services.Configure<ApiBehaviorOptions>(api =>
			{
				// Applies to [ApiController] controllers such as DataOptionController and
				// DataSourceController: model-validation failures produce the response built below
				// instead of the default one.
				api.InvalidModelStateResponseFactory = InvalidModelStateResponseFactory;
			});

			return sysatoBuilder;
		}

		private static IActionResult InvalidModelStateResponseFactory(ActionContext arg)
		{
			// The first field with errors supplies the main message. Every field with errors is
			// mapped to its first message, with keys camel-cased, so "UserName" becomes
			// "userName".
			var error = arg.ModelState.FirstOrDefault(x => x.Value.Errors.Any());
			var fieldErrors = arg.ModelState.Where(x => x.Value.Errors.Any()).ToDictionary(x => _namingStrategy.GetPropertyName(x.Key, false), x => x.Value.Errors[0].ErrorMessage);
			return new JsonResult(AjaxResult.Create(arg.HttpContext.TraceIdentifier, AjaxResult.CodeBadRequestServerError, error.Value.Errors.FirstOrDefault().ErrorMessage, fieldErrors));
		}

		/// <summary>
		/// Passing false to GetPropertyName marks the key as not explicitly named, so the
		/// camel-case rule is always applied.
		/// </summary>
		static readonly Newtonsoft.Json.Serialization.NamingStrategy _namingStrategy = new Newtonsoft.Json.Serialization.CamelCaseNamingStrategy();

		/// <summary>
		/// 添加授权
		/// </summary>
		/// <typeparam name="TLoginServiceType">The type of the login service type.</typeparam>
		/// <param name="builder">The builder.</param>
		/// <returns></returns>
		public static ISysatoWebConsoleBuilder AddAuthorization<TLoginServiceType>(this ISysatoWebConsoleBuilder builder)
			where TLoginServiceType : ApplicationServices.ILoginAppService
		{
			return AddAuthorization(builder, typeof(TLoginServiceType));
		}

		/// <summary>
		/// Adds the authorization.
		/// </summary>
		/// <param name="builder">The builder.</param>
		/// <param name="loginServiceType">Type of the login service.</param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException">loginServiceType</exception>
		/// <exception cref="MoonlitFaultException"></exception>
		public static ISysatoWebConsoleBuilder AddAuthorization(this ISysatoWebConsoleBuilder builder, Type loginServiceType)
		{
			if(loginServiceType == null)
			{
				throw new ArgumentNullException(nameof(loginServiceType));
			}

			if(!typeof(ApplicationServices.ILoginAppService).IsAssignableFrom(loginServiceType))
			{
				throw new MoonlitFaultException($"AddLayoutView: {loginServiceType.FullName} 必须实现接口 " + nameof(ApplicationServices.ILoginAppService));
			}

			// Adds one policy named "SysatoAuthorize" with a single requirement. It is evaluated
			// only where endpoints name this policy.
			builder.Services.AddAuthorization(options =>
			{
				options.AddPolicy("SysatoAuthorize", policy =>
				{
					policy.Requirements.Add(new ResourceActionAuthorizeRequirement());
				});
			});

			// As a singleton, the handler is created once for the application, so whatever it
			// takes in its constructor lives as long as the application.
			builder.Services.AddSingleton<IAuthorizationHandler, ResourceActionAuthorizeRequirementHandler>();
			// Scoped: one login service instance per request.
			builder.Services.AddScoped(typeof(ApplicationServices.ILoginAppService), loginServiceType);
			return builder;
		}

		/// <summary>
		/// 添加layoutview服务
		/// </summary>
		/// <typeparam name="TLayoutViewServiceType">The type of the layout view service type.</typeparam>
		/// <param name="builder">The builder.</param>
		/// <returns></returns>
		public static ISysatoWebConsoleBuilder AddLayoutView<TLayoutViewServiceType>(this ISysatoWebConsoleBuilder builder)
		{
			return AddLayoutView(builder, typeof(TLayoutViewServiceType));
		}

		/// <summary>
		/// 添加layoutview服务
		/// </summary>
		/// <param name="builder">The builder.</param>
		/// <param name="layoutViewServiceType">Type of the layout view service.</param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException">layoutViewServiceType</exception>
		/// <exception cref="MoonlitFaultException"></exception>
		public static ISysatoWebConsoleBuilder AddLayoutView(this ISysatoWebConsoleBuilder builder, Type layoutViewServiceType)
		{
			if(layoutViewServiceType == null)
			{
				throw new ArgumentNullException(nameof(layoutViewServiceType));
			}

			if(!typeof(ILayoutViewService).IsAssignableFrom(layoutViewServiceType))
			{
				throw new MoonlitFaultException($"AddLayoutView: {layoutViewServiceType.FullName} 必须实现接口 " + nameof(ILayoutViewService));
			}

			// One instance per request scope. Calling this again adds another registration, and a
			// single resolution returns the last one added.
			builder.Services.AddScoped(typeof(ILayoutViewService), layoutViewServiceType);
			// Adds a feature entry under LayoutViewConstants.FeatureKey to the Moonlit builder
			// alongside the service registration.
			builder.MoonlitBuilder.AddFeature(LayoutViewConstants.FeatureKey, new LayoutViewFeatureData());
			return builder;
		}
	}
}
