using System;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Designer.CodeEditor
{
    /// <summary>Set-up steps for a <see cref="CodeEditorControl"/>, chained as in <c>new CodeEditorControl().ConfigureStandardBehaviour()...</c>.</summary>
    public static class CodeEditorControlExtensions
    {
        /// <summary>
        /// The editor of a property grid cell: no border, and typing "{" adds the closing "}" and
        /// offers the variables between the braces.
        /// </summary>
        public static CodeEditorControl ConfigureStandardBehaviour(this CodeEditorControl editor)
        {
            editor.HasBorder = false;
            editor.TextInserted += (s, e) =>
            {
                if (e.Text != "{")
                    return;
                editor.Insert("}");
                editor.SelectionStart -= 1;
                editor.ShowAutocomplete();
            };
            return editor;
        }

        /// <summary>Offers the variables of <paramref name="variableSpace"/> in template strings.</summary>
        public static CodeEditorControl ConfigureTokenizer(this CodeEditorControl editor, IVariableSpace variableSpace)
        {
            editor.Tokenizer = new TemplateStringTokenizer(variableSpace);
            return editor;
        }

        /// <summary>Shows the string property of <paramref name="target"/> and writes every edit back to it.</summary>
        public static CodeEditorControl ConfigureTwoWayBinding(this CodeEditorControl editor, object target, string propertyName)
        {
            var property = target.GetType().GetProperty(propertyName) ?? throw new ArgumentException("No property " + propertyName + " on " + target.GetType().Name, nameof(propertyName));
            editor.Text = property.GetValue(target) as string ?? string.Empty;
            editor.TextChanged += (s, e) => property.SetValue(target, editor.Text);
            return editor;
        }
    }
}
