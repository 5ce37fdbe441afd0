using Sysato.AspNetCore.WebConsole.DynamicForm.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Sysato.AspNetCore.WebConsole.DynamicForm
{
    /// <summary>
    /// 动态表单字段
    /// </summary>
    public class DynamicFormField
    {
        /// <summary>
        /// 字段名
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 显示名
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// 控件类型
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 参数，提供控件的个性化参数
        /// </summary>
        public object Params { get; set; }

        /// <summary>
        /// 说明
        /// </summary>
        public string Tips { get; set; }

        /// <summary>
        /// 设置控件
        /// </summary>
        /// <param name="attr"></param>
        public void SetControl(ControlAttribute attr)
        {
            Type = attr.GetClientType();
            Params = attr.GetClientParams();
        }
    }
}
