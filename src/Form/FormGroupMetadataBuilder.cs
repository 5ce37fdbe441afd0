/*
 * Edits one FormGroupMetadata in place, writing to the instance stored in the form's group list.
 */
namespace Sysato.AspNetCore.WebConsole.Form;

public class FormGroupMetadataBuilder
{
    private readonly FormGroupMetadata _metadata;
    private readonly FormMetadataBuilder _formBuilder;

    public FormGroupMetadataBuilder(FormMetadataBuilder formBuilder, FormGroupMetadata metadata)
    {
        _metadata = metadata;
        _formBuilder = formBuilder;
    }

    /// <summary>
    /// Returns itself so that further settings can be chained.
    /// </summary>
    public FormGroupMetadataBuilder Title(string title)
    {
        _metadata.Title = title;
        return this;
    }
}
