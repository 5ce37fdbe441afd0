namespace Sysato.AspNetCore.WebConsole.Message
{
    /// <summary>
    /// 消息服务
    /// </summary>
    public interface IMessageService
    {
    }
}
