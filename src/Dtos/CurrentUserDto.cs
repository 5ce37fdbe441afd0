/*
 * Carries a user's Name, together with Avator, Access and Permissions values.
 */
namespace Sysato.AspNetCore.WebConsole.Dtos;

public class CurrentUserDto
{
    public string Name { get; set; }
    public string Avator { get; set; }
    public string[] Access { get; set; }
    public string[] Permissions { get; set; }
}
