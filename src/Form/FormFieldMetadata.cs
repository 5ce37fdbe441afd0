/*
 * Describes one form field: its key, label, control type and parameters, group, tips and column
 * span.
 */
namespace Sysato.AspNetCore.WebConsole.Form;

public class FormFieldMetadata
{
    public string Field { get; set; }
    public string Label { get; set; }
    public string Type { get; set; }
    public object Params { get; set; }
    public bool Disabled { get; set; }
    public string Group { get; set; }
    public string Tips { get; set; }
    /// <summary>
    /// Row divides a width of 24 among its fields, so the default span of 8 fits three fields in
    /// one row.
    /// </summary>
    public int Span { get; set; } = 8;
}
