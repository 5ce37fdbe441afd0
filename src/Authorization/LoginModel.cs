/*
 * Carries the user name and password that a login request sends.
 */
namespace Sysato.AspNetCore.WebConsole.Authorization
{
    /// <summary>
    /// 登录参数
    /// </summary>
    public class LoginModel
    {
        public string UserName { get; set; }

        public string Password { get; set; }
    }
}
