namespace Sysato.AspNetCore.WebConsole.DynamicForm.Controls
{
    /// <summary>
    /// 文本框
    /// </summary>
    /// <seealso cref="ControlAttribute" />
    public class TextboxAttribute : ControlAttribute
    {
        /// <summary>
        /// 获取客户端组件名字
        /// </summary>
        /// <returns></returns>
        public override string GetClientType() => "textbox";

        /// <summary>
        /// 获取客户端组件参数
        /// </summary>
        /// <returns></returns>
        public override object GetClientParams() => new object();
    }
}
