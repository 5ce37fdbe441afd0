using Moonlit.App;

namespace Sysato.AspNetCore.WebConsole.LayoutView
{
    /// <summary>
    ///     布局视图功能
    /// </summary>
    public class LayoutViewFeatureData :FeatureData
    {
        /// <summary>
        /// </summary>
        public LayoutViewFeatureData()
        {
        }
    }
}
