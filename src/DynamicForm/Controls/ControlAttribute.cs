using System;

namespace Sysato.AspNetCore.WebConsole.DynamicForm.Controls
{
    /// <summary>
    /// 表单控件
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public abstract class ControlAttribute : Attribute
    {
        /// <summary>
        /// 返回客户端使用的表单类型
        /// </summary>
        public abstract string GetClientType();

        /// <summary>
        /// 返回客户端使用的表单类型自定义参数
        /// </summary>
        public abstract object GetClientParams();
    }
}
