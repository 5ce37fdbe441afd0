/*
 * Names a form section and holds its display title.
 */
namespace Sysato.AspNetCore.WebConsole.Form;

public class FormGroupMetadata
{
    public string Title { get; set; }
    public string Name { get; set; }
}
