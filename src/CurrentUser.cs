/*
 * Carries the signed-in user's id, user name and role between callers.
 */
namespace Sysato.AspNetCore.WebConsole;

public class CurrentUser
{
    public CurrentUser()
    {
    }

    public CurrentUser(long id, string userName, string role)
    {
        Id = id;
        UserName = userName;
        Role = role;
    }

    public string Role { get; set; }

    /// <summary>
    /// Id has no setter, so the parameterless constructor leaves it at zero.
    /// </summary>
    public long Id { get; }

    public string UserName { get; set; }
}
