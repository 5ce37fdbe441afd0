/*
 * Exposes the service collection and a settable MVC options callback. AddWebConsoleApplication
 * reads the callback when adding controllers and treats null as a no-op.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;

namespace Sysato.AspNetCore.WebConsole;

public interface ISysatoWebConsoleBuilder
{
    IServiceCollection Services { get; }

    Action<MvcOptions> ConfigureMvc { get; set; }
}
