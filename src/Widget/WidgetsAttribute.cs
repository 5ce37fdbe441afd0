using System;

namespace Sysato.AspNetCore.WebConsole.Widget
{
    /// <summary>
    /// 表单元数据生成器才需要的接口定义
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class WidgetsAttribute : System.Attribute
    {
    }
}
