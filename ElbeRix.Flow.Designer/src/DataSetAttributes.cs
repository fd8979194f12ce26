using System;
using System.Linq;
using System.Reflection;

namespace ElbeRix.Flow.Designer
{
    /// <summary>The help page (a path under the help site) of a step or dialog.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class HelpKeywordAttribute : Attribute
    {
        public HelpKeywordAttribute(string keyword)
        {
            Keyword = keyword;
        }

        public string Keyword { get; }
    }

    /// <summary>The property names a data set (a table variable) the step reads its rows from.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IsDataSetReferenceAttribute : Attribute
    {
        public IsDataSetReferenceAttribute(bool required)
        {
            Required = required;
        }

        public bool Required { get; }
    }

    /// <summary>The property names a column of the data set held by the property <see cref="DataSetPropertyName"/>.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IsDataSetColumnAttribute : Attribute
    {
        public IsDataSetColumnAttribute(bool required, string sourceParameterName)
        {
            Required = required;
            DataSetPropertyName = sourceParameterName;
        }

        public bool Required { get; }

        public string DataSetPropertyName { get; }
    }

    /// <summary>The property names a column of the grid columns held by the property <see cref="ColumnsPropertyName"/>.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IsGridColumnReferenceAttribute : Attribute
    {
        public IsGridColumnReferenceAttribute(string columnsPropertyName)
        {
            ColumnsPropertyName = columnsPropertyName;
        }

        public string ColumnsPropertyName { get; }
    }

    /// <summary>The property's expression sees the rows of a data set, as the variable <see cref="VariableName"/>.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class HasDataSetReferenceAttribute : Attribute
    {
        public HasDataSetReferenceAttribute(string variableName, string dataSetPropertyName)
        {
            VariableName = variableName;
            DataSetPropertyName = dataSetPropertyName;
        }

        public string VariableName { get; }

        public string DataSetPropertyName { get; }
    }

    /// <summary>The property's expression sees the grid's columns.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class GridColumnsAttribute : Attribute
    {
    }

    /// <summary>The parameter or return value is never null.</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Field)]
    public class NotNullAttribute : Attribute
    {
    }

    public static class DataSetAttributeExtensions
    {
        public static bool IsPropertyDataSetReference(this PropertyInfo property) =>
            property.GetCustomAttributes(true).OfType<IsDataSetReferenceAttribute>().Any();

        public static bool IsGridColumnReference(this PropertyInfo property) => property.GetCustomAttribute<IsGridColumnReferenceAttribute>() != null;

        public static bool IsDataSetColumnReference(this PropertyInfo property) =>
            property.GetCustomAttributes(true).OfType<IsDataSetColumnAttribute>().Any();
    }
}
