using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using System;

namespace Sysato.AspNetCore.WebConsole.DependencyInjection
{
    public interface ISysatoWebConsoleBuilder
    {
        IServiceCollection Services { get; }

        Action<MvcOptions> ConfigureMvc { get; set; }

        Action<IMvcBuilder> ConfigureMvcBuilder { get; set; }
    }
}
