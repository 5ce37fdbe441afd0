using System;

namespace Sysato.AspNetCore.WebConsole.DynamicForm
{
    /// <summary>
    /// 表单元数据生成器才需要的接口定义
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class FormMetadataBuilderAttribute : System.Attribute
    {
        /// <summary>
        /// 类型
        /// </summary>
        public System.Type BuilderType { get; }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="builderType"></param>
        public FormMetadataBuilderAttribute(System.Type builderType)
        {
            BuilderType = builderType;
        }
    }
}
