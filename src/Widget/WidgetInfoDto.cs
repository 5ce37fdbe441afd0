using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Sysato.AspNetCore.WebConsole.Widget
{
    /// <summary>
    /// 小部件信息
    /// </summary>
    public class WidgetInfoDto
    {
        /// <summary>
        /// 小部件作用于路径
        /// </summary>
        public string Url { get; set; }
        /// <summary>
        /// 小部件名称
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// 表单名
        /// </summary>
        public string FormName { get; set; }

        /// <summary>
        /// 小部件标题
        /// </summary>
        public string Title { get; set; }
    }
}
