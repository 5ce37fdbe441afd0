/*
 * Pairs display text with a value for one radio option.
 */
namespace Sysato.AspNetCore.WebConsole.Form;

public class FormRadioItem
{
    public string Text { get; set; }

    public string Value { get; set; }
}
