using Moonlit.App;

namespace Sysato.AspNetCore.WebConsole.DynamicMenu
{
    /// <summary>
    ///     动态菜单功能
    /// </summary>
    public class DynamicMenuFeatureData : FeatureData
    {
        /// <summary>
        /// </summary>
        public DynamicMenuFeatureData()
        {
        }
    }
}
