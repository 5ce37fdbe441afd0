namespace Sysato.AspNetCore.WebConsole.DynamicForm.Controls;

/// <summary>
/// Type of select list
/// </summary>
public enum SelectListType
{
    /// <summary>
    /// a 'select' HTML control
    /// </summary>
    SelectList,

    /// <summary>
    /// a group of 'radio inputs'.
    /// </summary>
    RadioGroup
}
