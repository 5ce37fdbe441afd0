namespace Sysato.AspNetCore.WebConsole.DynamicForm.Controls
{
    /// <summary>
    /// 密码输入框
    /// </summary>
    /// <seealso cref="ControlAttribute" />
    public class PasswordboxAttribute : ControlAttribute
    {
        /// <summary>
        /// 获取客户端组件名字
        /// </summary>
        /// <returns></returns>
        public override string GetClientType() => "passwordbox";

        /// <summary>
        /// 获取客户端组件参数
        /// </summary>
        /// <returns></returns>
        public override object GetClientParams() => new object();
    }
}
