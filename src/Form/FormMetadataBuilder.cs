/*
 * Builds a form layout from a type's readable properties, then lets callers regroup, relabel,
 * reorder or remove fields. Create makes one single-field row per property, in reflection order
 * and under the key GetPropertyName gives. After that, Field, Group, Insert, Remove and the row
 * helpers edit the shared FormMetadata in place. Build returns that same instance rather than a
 * copy, so later edits still show in it.
 */
using System.Reflection;
using Moonlit.Utility;
using System.ComponentModel.DataAnnotations;

namespace Sysato.AspNetCore.WebConsole.Form;

//将常用和复杂字段生成表单，常用如：面板，下拉框
public class FormMetadataBuilder
{
    private FormMetadata _metadata;

    public FormMetadataBuilder(FormMetadata metadata)
    {
        _metadata = metadata;
    }

    public static FormMetadataBuilder<T> Create<T>()
    {
        // The generic builder is filled by the same InitBuilder, so both factories produce the
        // same layout.
        var builder = new FormMetadataBuilder<T>(new FormMetadata());
        InitBuilder(typeof(T), builder);

        return builder;
    }

    public static FormMetadataBuilder Create(Type t)
    {
        var builder = new FormMetadataBuilder(new FormMetadata());
        InitBuilder(t, builder);

        return builder;
    }

    /// <summary>
    /// Unlike Field, this adds a row even when the field already exists, and index must lie between
    /// 0 and the row count.
    /// </summary>
    public FormMetadataBuilder Insert(int index, string propertyName)
    {
        _metadata.Fields.Insert(index,
            new List<FormFieldMetadata>() { new FormFieldMetadata() { Field = propertyName } });
        return this;
    }

    private static void InitBuilder(Type t, FormMetadataBuilder formMetadataBuilder)
    {
        // Readable public instance properties are used, including inherited ones, and each one
        // gets its own row.
        var properties = t.GetProperties().Where(x => x.CanRead).ToList();
        // The basic group is added before any field, so it is always first in Groups.
        formMetadataBuilder.Group("basic", (FormGroupMetadataBuilder g) => { g.Title("基础信息"); });

        foreach (var property in properties)
        {
            var displayAttr = property.GetCustomAttribute<DisplayAttribute>();

            // Keys pass through GetPropertyName, so they match the keys that the lambda-based
            // overloads compute.
            var propertyName = formMetadataBuilder.GetPropertyName(property.Name);
            formMetadataBuilder.Field(propertyName, (FormFieldMetadataBuilder f) =>
            {
                // Without a Display attribute, the label stays as the field key that Field set.
                if (displayAttr != null)
                {
                    f.Label(displayAttr.GetName());
                }

                // Properties without a public setter become text fields and skip the type checks
                // below.
                if (property.GetSetMethod()?.IsPublic != true)
                {
                    f.Text();
                    return;
                }

                if (property.PropertyType == typeof(bool) || property.PropertyType == typeof(bool?))
                {
                    f.Checkbox(true);
                }

                // A DateTime property gets a date picker only when its DataType names Date;
                // otherwise its Type stays null.
                if (property.PropertyType == typeof(DateTime) || property.PropertyType == typeof(DateTime?))
                {
                    var dataTypeAttribute = property.GetCustomAttribute<DataTypeAttribute>();

                    if (dataTypeAttribute?.GetDataTypeName() == "Date")
                    {
                        f.DatePicker();
                    }
                }
            });
        }
    }

    protected string GetPropertyName(string propertyName)
    {
        return propertyName.CamelCase();
    }

    public FormMetadataBuilder Group(string name, Action<FormGroupMetadataBuilder>? build = null)
    {
        // Groups are matched by name, so calling Group twice with one name edits the same entry.
        var groupMetadata = _metadata.Groups.FirstOrDefault(x => x.Name == name);
        if (groupMetadata == null)
        {
            groupMetadata = new FormGroupMetadata() { Name = name };
            _metadata.Groups.Add(groupMetadata);
        }

        var groupBuilder = new FormGroupMetadataBuilder(this, groupMetadata);
        if (build != null)
        {
            build(groupBuilder);
        }

        return this;
    }

    public FormMetadataBuilder Field(string fieldName, Action<FormFieldMetadataBuilder> build)
    {
        // The search spans all rows, so calling Field again for a known key edits that field
        // wherever it sits.
        var fieldMetadata = _metadata.Fields.SelectMany(x => x).FirstOrDefault(x => x.Field == fieldName);
        if (fieldMetadata == null)
        {
            fieldMetadata = new FormFieldMetadata() { Field = fieldName, Label = fieldName };
            _metadata.Fields.Add(new List<FormFieldMetadata>() { fieldMetadata });
        }

        var fieldBuilder = new FormFieldMetadataBuilder(this, fieldMetadata);
        // Unlike Group, build is invoked without a null check.
        build(fieldBuilder);

        return this;
    }

    public void Remove(FormFieldMetadata metadata)
    {
        // Matching is by reference, and looping over a copy lets empty rows be removed during the
        // loop.
        foreach (var fieldMetadata in _metadata.Fields.ToList())
        {
            if (fieldMetadata.Any(x => x == metadata))
            {
                fieldMetadata.Remove(metadata);
                if (fieldMetadata.Count == 0)
                {
                    _metadata.Fields.Remove(fieldMetadata);
                }
            }
        }
    }

    /// <summary>
    /// Returns the zero-based row that holds the field, or -1 when no row does; rows [a],[b,c] give
    /// 1 for c.
    /// </summary>
    public int GetRowIndex(string field)
    {
        var rowIndex = 0;
        foreach (var fieldMetadata in _metadata.Fields.ToList())
        {
            if (fieldMetadata.FirstOrDefault(x => x.Field == field) != null)
            {
                return rowIndex;
            }

            rowIndex++;
        }

        return -1;
    }

    public FormFieldMetadata Remove(string field)
    {
        foreach (var fieldMetadata in _metadata.Fields.ToList())
        {
            // Only the first match is removed and returned; the method returns null when the key
            // is absent.
            var result = fieldMetadata.FirstOrDefault(x => x.Field == field);
            if (result != null)
            {
                fieldMetadata.Remove(result);
                if (fieldMetadata.Count == 0)
                {
                    _metadata.Fields.Remove(fieldMetadata);
                }

                return result;
            }
        }

        return null;
    }

    public FormMetadata Build()
    {
        return _metadata;
    }

    /// <summary>
    /// Empty input is ignored, so this never adds an empty row.
    /// </summary>
    protected void AddFields(IEnumerable<FormFieldMetadata> formFieldMetadatas)
    {
        var list = formFieldMetadatas.ToList();
        if (list.Any())
        {
            _metadata.Fields.Add(list);
        }
    }

    protected void InsertFields(int rowIndex, IEnumerable<FormFieldMetadata> formFieldMetadatas)
    {
        var list = formFieldMetadatas.ToList();
        if (list.Any())
        {
            _metadata.Fields.Insert(rowIndex, list);
        }
    }
}
