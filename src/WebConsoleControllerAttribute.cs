using Microsoft.AspNetCore.Mvc;

namespace Sysato.AspNetCore.WebConsole
{
    /// <summary>
    /// webconsole 控制器路由, 默认为 api/sysato/[controller]
    /// </summary>
    public class WebConsoleControllerAttribute : RouteAttribute
    {
        /// <summary>
        /// 使用默认路由 api/sysato/[controller]
        /// </summary>
        public WebConsoleControllerAttribute() : this("api/sysato/[controller]")
        {
        }

        /// <summary>
        /// 使用指定路由
        /// </summary>
        public WebConsoleControllerAttribute(string template) : base(template)
        {
        }
    }
}
