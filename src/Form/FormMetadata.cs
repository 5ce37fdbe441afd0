/*
 * Holds the form groups and the field layout as rows of fields.
 */
namespace Sysato.AspNetCore.WebConsole.Form;

public class FormMetadata
{
    public List<FormGroupMetadata> Groups { get; set; } = new();
    public List<List<FormFieldMetadata>> Fields { get; set; } = new();
}
