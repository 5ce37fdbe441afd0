namespace Sysato.AspNetCore.WebConsole.LayoutView
{
    /// <summary>
    /// 常量
    /// </summary>
    public class LayoutViewConstants
    {
        /// <summary>
        /// Feature Key
        /// </summary>
        public const string FeatureKey = "sysato_layoutview";
    }
}
