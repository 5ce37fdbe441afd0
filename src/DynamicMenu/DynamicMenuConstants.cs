namespace Sysato.AspNetCore.WebConsole.DynamicMenu
{
    /// <summary>
    /// 常量
    /// </summary>
    public class DynamicMenuConstants
    {
        /// <summary>
        /// Feature Key
        /// </summary>
        public const string FeatureKey = "sysato_dynamicmenu";
    }
}
