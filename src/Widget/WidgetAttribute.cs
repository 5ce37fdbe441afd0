using System;

namespace Sysato.AspNetCore.WebConsole.Widget
{
    /// <summary>
    /// 标记小部件方法
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class WidgetAttribute : Attribute
    {
    }
}
