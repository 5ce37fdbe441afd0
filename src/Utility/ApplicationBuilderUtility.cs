/*
 * Adds the web console to the pipeline by applying the Sysato setup first and then the Moonlit
 * boot setup.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Sysato.AspNetCore.Utility;
using Moonlit.Boot.Utilities;

namespace Sysato.AspNetCore.WebConsole.Utility;

public static class ApplicationBuilderUtility
{
    public static void UseWebConsole(this IApplicationBuilder applicationBuilder)
    {
        applicationBuilder.UseSysato();
        applicationBuilder.UseMoonlitBoot();
    }
}
