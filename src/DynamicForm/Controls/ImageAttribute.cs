namespace Sysato.AspNetCore.WebConsole.DynamicForm.Controls
{
    /// <summary>
    /// </summary>
    public class ImageAttribute : ControlAttribute
    {
        /// <summary>
        /// </summary>
        /// <param name="category"></param>
        public ImageAttribute(string category)
        {
            Category = category;
        }


        /// <summary>
        /// 图片最大数量，若不限制则为0，若为1则为单选
        /// </summary>
        public int Max { get; set; } = 1;

        /// <summary>
        /// 图片类别
        /// </summary>
        public string Category { get; }

        /// <summary>
        /// 返回客户端使用的表单类型
        /// </summary>
        /// <returns></returns>
        public override string GetClientType()
        {
            return "image";
        }

        /// <summary>
        /// 返回客户端使用的表单类型自定义参数
        /// </summary>
        /// <returns></returns>
        public override object GetClientParams()
        {
            return new { category = Category, multi = Max != 1, max = Max };
        }
    }
}
