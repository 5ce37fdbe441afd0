using System.Reflection;
using Sysato.AspNetCore.WebConsole.DynamicForm;

namespace Sysato.AspNetCore.WebConsole.Widget
{
    /// <summary>
    /// 小部件信息
    /// </summary>
    public class WidgetInfo
    {
        /// <summary>
        /// 方法信息
        /// </summary>
        public MethodInfo MethodInfo { get; set; }

        /// <summary>
        /// 小部件参数类型
        /// </summary>
        public System.Type WidgetParameterType { get; set; }
    }
}
