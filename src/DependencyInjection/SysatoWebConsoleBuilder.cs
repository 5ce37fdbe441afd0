/*
 * Holds the web console's registration state. The Moonlit builder and the service collection are
 * fixed at construction, while the two MVC callbacks can be set afterwards by callers.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.DependencyInjection;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;
using System;
using Moonlit;

namespace Sysato.AspNetCore.WebConsole.DependencyInjection
{
    internal class SysatoWebConsoleBuilder : ISysatoWebConsoleBuilder
    {
        public IServiceCollection Services { get; }

        public MoonlitBuilder MoonlitBuilder { get; }

        /// <summary>
        /// Both callbacks stay null until assigned, and nothing in this class invokes them.
        /// </summary>
        public Action<MvcOptions> ConfigureMvc { get; set; }

        public Action<IMvcBuilder> ConfigureMvcBuilder { get; set; }

        public SysatoWebConsoleBuilder(MoonlitBuilder moonlitBuilder, IServiceCollection services)
        {
            MoonlitBuilder = moonlitBuilder;
            Services = services;
        }


    }
}
