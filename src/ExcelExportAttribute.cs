namespace Sysato.AspNetCore.WebConsole;

/// <summary>
/// Export set to false leaves the property out of the export.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class ExcelExportAttribute : Attribute
{
    public bool Export { get; set; } = true;
}
