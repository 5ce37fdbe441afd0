/*
 * Carries one value-text pair, where Label returns the same string as Text.
 */
namespace Sysato.AspNetCore.WebConsole.ApplicationServices;

public class DictItemDto
{
    public string Value { get; set; }

    public string Text { get; set; }
    public string Label => Text;
}
