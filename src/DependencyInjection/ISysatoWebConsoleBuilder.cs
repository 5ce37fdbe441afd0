/*
 * Exposes the service collection and the Moonlit builder, plus settable callbacks for MVC options
 * and the MVC builder, used when configuring the web console.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using System;
using Moonlit;

namespace Sysato.AspNetCore.WebConsole.DependencyInjection
{
    public interface ISysatoWebConsoleBuilder
    {
        IServiceCollection Services { get; }

        MoonlitBuilder MoonlitBuilder { get; }

        Action<MvcOptions> ConfigureMvc { get; set; }

        Action<IMvcBuilder> ConfigureMvcBuilder { get; set; }
    }
}
