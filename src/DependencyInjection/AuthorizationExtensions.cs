/*
 * Registers the web console on a service collection. It adds a JSON serializer, the caller's app
 * service, a resource-action authorization policy with its handler, controllers with a global
 * filter and camel-case JSON, and a custom response for invalid model state. The optional
 * configure callback runs on a fresh builder before controllers are added, so the MVC options it
 * supplies take effect before the global filter is appended.
 */
using System;
using System.Linq;
using System.Text.Json;
using Sysato.Api;
using Sysato.AspNetCore.Authorization;
using Sysato.AspNetCore.WebConsole.ApplicationServices;
using Sysato.AspNetCore.WebConsole.Controllers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Moonlit;
using Moonlit.Utility;

namespace Sysato.AspNetCore.WebConsole.DependencyInjection;

public static class AuthorizationExtensions
{
    public static ISysatoBuilder AddWebConsoleApplication<TAppService>(
        this ISysatoBuilder sysatoBuilder, Action<ISysatoWebConsoleBuilder> configure = null)
        where TAppService : class, IAppService
    {
        sysatoBuilder.Services.AddScoped<IJsonSerializer, TextJsonSerializer>();
        sysatoBuilder.Services.AddScoped<IAppService, TAppService>();
        sysatoBuilder.Services.AddWebConsoleAuthorization();

        var builder = new SysatoWebConsoleBuilder(sysatoBuilder.MoonlitBuilder, sysatoBuilder.Services);
        // Runs synchronously, so anything it sets on the builder is already in place when
        // ConfigureMvc is read below.
        configure?.Invoke(builder);

        var configureMvc = builder.ConfigureMvc ?? (x => { });

        sysatoBuilder.Services
            .AddControllers(opts =>
            {
                configureMvc?.Invoke(opts);
                // Added after the caller's options have run, so this filter follows any filters
                // the caller registered.
                opts.Filters.Add<WebConsoleGlobalFilter>();
            })
            .AddJsonOptions(opts =>
            {
                opts.JsonSerializerOptions.PropertyNamingPolicy =
                    JsonNamingPolicy.CamelCase;
            });

        sysatoBuilder.Services.Configure<ApiBehaviorOptions>(api =>
        {
            api.InvalidModelStateResponseFactory = InvalidModelStateResponseFactory;
        });

        return sysatoBuilder;
    }

    private static IActionResult InvalidModelStateResponseFactory(ActionContext arg)
    {
        var firstError = arg.ModelState.FirstOrDefault(x => x.Value.Errors.Any());

        // The first erroneous entry's first message becomes the overall message. Each erroneous
        // field adds its own first message, keyed by the camel-cased field name so the keys match
        // the camel-case JSON output.
        var errorsInModelState = arg.ModelState
            .Where(x => x.Value.Errors.Any())
            .ToDictionary(x => x.Key.CamelCase(), x => x.Value.Errors[0].ErrorMessage);

        return new JsonResult(ApiResultData.Failure(arg.HttpContext.TraceIdentifier,
            ApiResultData.CodeBadRequestServerError,
            firstError.Value.Errors.FirstOrDefault().ErrorMessage, errorsInModelState));
    }

    private static void AddWebConsoleAuthorization(this IServiceCollection builder)
    {
        builder.AddAuthorization(options =>
        {
            options.AddPolicy("ResourceActionAuthorize", policy =>
            {
                policy.Requirements.Add(new ResourceActionAuthorizeRequirement());
            });
        });

        // A singleton handler instance is shared by every request.
        builder.AddSingleton<Microsoft.AspNetCore.Authorization.IAuthorizationHandler,
            ResourceActionAuthorizeRequirementHandler>();
    }
}
