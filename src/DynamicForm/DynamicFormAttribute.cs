using System;

namespace Sysato.AspNetCore.WebConsole.DynamicForm
{
    /// <summary>
    /// 表单元数据生成器才需要的接口定义
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DynamicFormAttribute : System.Attribute
    {
        /// <summary>
        /// 动态表单名称
        /// </summary>
        public string Name { get; set; }
    }
}
