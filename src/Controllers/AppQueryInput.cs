/*
 * Names one target record for a query by its id and type.
 */
using System.ComponentModel.DataAnnotations;

namespace Sysato.AspNetCore.WebConsole.Controllers;

public class AppQueryInput
{
    public long TargetId { get; set; }
    public string TargetType { get; set; }
}
