using Sysato.AspNetCore.WebConsole.Widget;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace Sysato.AspNetCore.WebConsole.Controllers
{
    /// <summary>
    /// 图表部件控制器
    /// </summary>
    /// <seealso cref="ControllerBase" />
    [WebConsoleController("api/sysato")]
    public class WidgetController : ControllerBase
    {
        private readonly IServiceProvider _serviceProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="WidgetController" /> class.
        /// </summary>
        /// <param name="serviceProvider">构造函数注入容器.</param>
        public WidgetController(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        /// <summary>
        /// widget
        /// </summary>
        /// <returns></returns>
        [Route("widget")]
        public List<WidgetInfoDto> GetWidget()
        {
            return WidgetBuilder.CreateAll();
        }
    }
}
