/*
 * Holds the identity that a successful login yields. Success fills every field except
 * PermissionList, which stays null unless a caller sets it.
 */
namespace Sysato.AspNetCore.WebConsole.Authorization;

public sealed class LoginResult
{
    public string UserName { get; set; }
    public string Role { get; set; }
    public string UserSn { get; set; }

    public static LoginResult Success(long userId, string userName, string role, string userSn, string userType)
    {
        return new LoginResult
        {
            Role = role,
            UserName = userName,
            UserSn = userSn,
            UserId = userId,
            UserType = userType
        };
    }

    public string UserType { get; set; }

    public long UserId { get; set; }

    public string[] PermissionList { get; set; }
}
