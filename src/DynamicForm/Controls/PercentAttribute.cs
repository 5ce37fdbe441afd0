namespace Sysato.AspNetCore.WebConsole.DynamicForm.Controls
{
    /// <summary>
    /// 百分比
    /// </summary>
    /// <seealso cref="ControlAttribute" />
    public class PercentAttribute : ControlAttribute
    {
        /// <summary>
        /// 获取客户端组件名字
        /// </summary>
        /// <returns></returns>
        public override string GetClientType() => "percent";

        /// <summary>
        /// 获取客户端组件参数
        /// </summary>
        /// <returns></returns>
        public override object GetClientParams() => new object();
    }
}
