namespace Sysato.AspNetCore.WebConsole.DynamicForm.Controls
{
    /// <summary>
    /// 时间选择器
    /// </summary>
    /// <seealso cref="ControlAttribute" />
    public class TimeAttribute : ControlAttribute
    {
        /// <summary>
        /// 获取客户端组件名字
        /// </summary>
        /// <returns></returns>
        public override string GetClientType() => "timepicker";

        /// <summary>
        /// 获取客户端组件参数
        /// </summary>
        /// <returns></returns>
        public override object GetClientParams() => new object();
    }
}
