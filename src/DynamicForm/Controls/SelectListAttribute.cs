namespace Sysato.AspNetCore.WebConsole.DynamicForm.Controls
{
    /// <summary>
    /// 下拉框
    /// </summary>
    /// <seealso cref="ControlAttribute" />
    public class SelectListAttribute : ControlAttribute
    {
        /// <summary>
        /// 选项数据源
        /// </summary>
        public string Options { get; }
        /// <summary>
        /// 数据源参数
        /// </summary>
        public string Args { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectListAttribute"/> class.
        /// </summary>
        /// <param name="options">The options.</param>
        public SelectListAttribute(string options)
        {
            Options = options;
        }

        /// <summary>
        /// 获取客户端组件名字
        /// </summary>
        /// <returns></returns>
        public override string GetClientType() =>"selectlist";

        /// <summary>
        /// 获取客户端组件参数
        /// </summary>
        /// <returns></returns>
        public override object GetClientParams()
        {
            var options = Options;
            if(!string.IsNullOrWhiteSpace(Args))
            {
                options += ":" + Args;
            }

            return new { options };
        }
    }
}
