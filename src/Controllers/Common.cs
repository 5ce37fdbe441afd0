namespace Sysato.AspNetCore.WebConsole.Controllers
{
    /// <summary>
    /// 数据选项信息
    /// </summary>
    public class DataOptionArgs
    {
        /// <summary>
        /// 数据源选项
        /// </summary>
        public string Args { get; set; }
        /// <summary>
        /// 数据JSON
        /// </summary>
        public string source { get; set; }
    }

    /// <summary>
    /// 返回实体
    /// </summary>
    public class UploadFileResultEntry
    {
        /// <summary>
        ///名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 完整路径
        /// </summary>
        public string Url { get; set; }
    }
}
