namespace Sysato.AspNetCore.WebConsole.DynamicForm.Controls
{
    /// <summary>
    /// 多行文本框
    /// </summary>
    /// <seealso cref="ControlAttribute" />
    public class TextAreaAttribute : ControlAttribute
    {
        /// <summary>
        /// 行数
        /// </summary>
        public int Rows { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextAreaAttribute"/> class.
        /// </summary>
        /// <param name="rows">The rows.</param>
        public TextAreaAttribute(int rows)
        {
            Rows = rows;
        }

        /// <summary>
        /// 获取客户端组件名字
        /// </summary>
        /// <returns></returns>
        public override string GetClientType() => "textarea";

        /// <summary>
        /// 获取客户端组件参数
        /// </summary>
        /// <returns></returns>
        public override object GetClientParams() => new { rows = Rows };
    }
}
