/*
 * Adapts a configuration delegate into an IDynamicMenuBuilder. The delegate given to
 * AddDynamicMenu is stored once and then invoked with each request's new context.
 */
using System;

namespace Sysato.AspNetCore.WebConsole.DynamicMenu
{
    /// <summary>
    ///     静态菜单
    /// </summary>
    internal class StaticDynamicMenuDataBuilder : IDynamicMenuBuilder
    {
        private readonly Action<BuildDynamicMenuDataContext> _build;

        /// <summary>
        /// </summary>
        /// <param name="build"></param>
        public StaticDynamicMenuDataBuilder(Action<BuildDynamicMenuDataContext> build)
        {
            _build = build;
        }

        /// <summary>
        /// 构造动态菜单
        /// </summary>
        /// <returns></returns>
        public void BuildDynamicMenu(BuildDynamicMenuDataContext context)
        {
           // Any exception thrown by the delegate propagates to the menu request.
           _build(context);
        }
    }
}
