/*
 * Lets startup code contribute dynamic menu entries through a delegate, and registers the dynamic
 * menu feature.
 */
using System;
using Sysato.AspNetCore.WebConsole.DynamicMenu;
using Microsoft.Extensions.DependencyInjection;

namespace Sysato.AspNetCore.WebConsole
{
    /// <summary>
    ///     服务注册扩展
    /// </summary>
    public static class ServiceDependencyUtility
    {
        /// <summary>
        /// 添加动态菜单功能
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="build"></param>
        /// <returns></returns>
        public static DependencyInjection.ISysatoWebConsoleBuilder AddDynamicMenu(this DependencyInjection.ISysatoWebConsoleBuilder builder, Action<BuildDynamicMenuDataContext> build)
        {
            var staticDynamicMenuDataBuilder = new StaticDynamicMenuDataBuilder(build);
            // Each call adds another singleton registration. The controller receives them all as
            // an IEnumerable, so after several calls each delegate runs on every menu request.
            builder.Services.AddSingleton(typeof(IDynamicMenuBuilder), staticDynamicMenuDataBuilder);

            builder.MoonlitBuilder.AddFeature(DynamicMenuConstants.FeatureKey, new DynamicMenuFeatureData());
            return builder;
        }
    }
}
