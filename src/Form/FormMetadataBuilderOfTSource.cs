/*
 * Adds expression-based overloads to the form builder, so callers pick fields with property
 * lambdas instead of strings. Each lambda is reduced to its member name, passed through
 * GetPropertyName as InitBuilder does, and then handed to the string-based methods.
 */
using System.Linq.Expressions;

namespace Sysato.AspNetCore.WebConsole.Form;

//将常用和复杂字段生成表单，常用如：面板，下拉框
public class FormMetadataBuilder<TSource> : FormMetadataBuilder
{
    public FormMetadataBuilder<TSource> Field(Expression<Func<TSource, object>> p, Action<FormFieldMetadataBuilder> build)
    {
        var propertyName = GetField(p.Body);
        propertyName = GetPropertyName(propertyName);
        Field(propertyName, build);
        return this;
    }

    /// <summary>
    /// This hides the base Insert only so that it can return the generic builder for chaining.
    /// </summary>
    public new FormMetadataBuilder<TSource> Insert(int index, string propertyName)
    {
        base.Insert(index, propertyName);
        return this;
    }

    /// <summary>
    /// The new row goes where the first found field used to be: rows [a],[b],[c] with Row(true, b,
    /// c) become [a],[b,c], each with a span of 12.
    /// </summary>
    public FormMetadataBuilder<TSource> Row(bool averageWidth, params Expression<Func<TSource, object>>[] props)
    {
        var fieldMetadatas = new List<FormFieldMetadata>();

        var rowIndex = -1;
        foreach (var p in props)
        {
            var propertyName = GetField(p.Body);
            propertyName = GetPropertyName(propertyName);

            if (rowIndex < 0)
            {
                rowIndex = GetRowIndex(propertyName);
            }
            else if (GetRowIndex(propertyName) is var index && index >= 0 && index < rowIndex && Build().Fields[index].Count == 1)
            {
                // Removing this field empties a row above the first one, so the new row moves up.
                rowIndex--;
            }
            // Fields that are not found are skipped, so the row holds only existing fields.
            var fieldMetadata = Remove(propertyName);
            if (fieldMetadata != null)
            {
                fieldMetadatas.Add(fieldMetadata);
            }
        }

        if (fieldMetadatas.Any())
        {
            if (rowIndex >= 0)
            {
                InsertFields(rowIndex, fieldMetadatas);
            }
            else
            {
                AddFields(fieldMetadatas);
            }

            if (averageWidth)
            {
                foreach (var x in fieldMetadatas)
                {
                    // Integer division drops any remainder, so five fields get a span of 4 each.
                    x.Span = 24 / fieldMetadatas.Count;
                }
            }
        }

        return this;
    }

    public int GetRowIndex(Expression expression)
    {
        var field = GetField(expression);
        field = GetPropertyName(field);
        return GetRowIndex(field);
    }

    protected static string? GetField(Expression expression)
    {
        // Convert nodes appear when a value-type property is boxed to object, as in x => x.Age, so
        // they are unwrapped.
        if (expression is UnaryExpression unaryExpression)
        {
            return GetField(unaryExpression.Operand);
        }

        if (expression is MemberExpression memberExpression)
        {
            return memberExpression.Member.Name;
        }

        // Any expression other than a member access yields null.
        return null;
    }

    public FormMetadataBuilder(FormMetadata metadata) : base(metadata)
    {
    }
}
