/*
 * Marks a class with the type of form builder to use for it.
 */
namespace Sysato.AspNetCore.WebConsole.Form;

[AttributeUsage(AttributeTargets.Class)]
public class FormMetadataBuilderAttribute : Attribute
{
    public Type BuilderType { get; }

    public FormMetadataBuilderAttribute(Type builderType)
    {
        BuilderType = builderType;
    }
}
