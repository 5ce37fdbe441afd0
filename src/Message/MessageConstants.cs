namespace Sysato.AspNetCore.WebConsole.Message
{
    /// <summary>
    /// 常量
    /// </summary>
    public class MessageConstants
    {
        /// <summary>
        /// Feature Key
        /// </summary>
        public const string FeatureKey = "sysato_message";
    }
}
