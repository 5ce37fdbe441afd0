using System.ComponentModel.DataAnnotations;

namespace Sysato.AspNetCore.WebConsole.DynamicForm
{
    /// <summary>
    /// 动态表单单选表格项值
    /// </summary>
    public class FormRadioItem
    {
        /// <summary>
        /// 显示文本
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 返回值
        /// </summary>
        public string Value { get; set; }
    }
}
