/*
 * Marks a form property to be shown as a date-and-time picker with empty parameters.
 * DynamicFormBuilder also picks it for DateTime or DateTime? properties without a Date data type.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Sysato.AspNetCore.WebConsole.DynamicForm.Controls
{
    /// <summary>
    /// </summary>
    public class DateTimeAttribute : ControlAttribute
    {
        /// <summary>
        /// 返回客户端使用的表单类型
        /// </summary>
        /// <returns></returns>
        public override string GetClientType()
        {
            return "datetimepicker";
        }

        /// <summary>
        /// 返回客户端使用的表单类型自定义参数
        /// </summary>
        /// <returns></returns>
        public override object GetClientParams()
        {
            return new object();
        }
    }
}
