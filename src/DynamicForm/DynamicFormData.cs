using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Sysato.AspNetCore.WebConsole.DynamicForm
{
    /// <summary>
    /// 动态表单输出类型
    /// </summary>
    public class DynamicFormData
    {
        /// <summary>
        /// 表单名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 表单字段集合
        /// </summary>
        public List<DynamicFormField> Fields { get; set; } = new List<DynamicFormField>();
    }
}
