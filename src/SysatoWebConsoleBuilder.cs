/*
 * Holds the service collection being configured and an optional MVC options callback. This gives
 * registration code one object to pass around while it sets up the web console.
 */
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;

namespace Sysato.AspNetCore.WebConsole;

class SysatoWebConsoleBuilder : ISysatoWebConsoleBuilder
{
    public IServiceCollection Services { get; }

    public Action<MvcOptions>? ConfigureMvc { get; set; }

    public SysatoWebConsoleBuilder(IServiceCollection services)
    {
        Services = services;
    }
}
