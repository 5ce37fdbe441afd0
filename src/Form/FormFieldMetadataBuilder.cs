/*
 * Sets the control type and parameters of one FormFieldMetadata. Each method writes straight into
 * the instance that the form builder already stores.
 */
namespace Sysato.AspNetCore.WebConsole.Form;

public class FormFieldMetadataBuilder
{
    private readonly FormMetadataBuilder _formMetadataBuilder;
    private readonly FormFieldMetadata _metadata;

    public FormFieldMetadataBuilder(FormMetadataBuilder formMetadataBuilder, FormFieldMetadata metadata)
    {
        _formMetadataBuilder = formMetadataBuilder;
        _metadata = metadata;
    }

    /// <summary>
    /// This method returns void, so it ends a call chain.
    /// </summary>
    public void Label(string label)
    {
        _metadata.Label = label;
    }

    public FormFieldMetadataBuilder Checkbox(object trueValue)
    {
        _metadata.Type = "checkbox";
        // Params becomes an anonymous object whose TrueValue is the given value.
        _metadata.Params = new
        {
            TrueValue = trueValue
        };
        return this;
    }

    public FormFieldMetadataBuilder Text()
    {
        _metadata.Type = "text";
        // Text and DatePicker replace Params with an empty object, which drops any earlier
        // settings.
        _metadata.Params = new
        {
        };
        return this;
    }

    public FormFieldMetadataBuilder DatePicker()
    {
        _metadata.Type = "datepicker";
        _metadata.Params = new
        {
        };
        return this;
    }
}
