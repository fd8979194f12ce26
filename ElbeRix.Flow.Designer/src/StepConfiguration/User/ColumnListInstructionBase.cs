/*
 * Holds the designer configuration for an input step that collects rows in a grid, together with
 * the nested kinds of grid column: text, checkbox, value list and computed. Computed and
 * value-list columns carry template strings whose symbols may name other columns.
 * GetWriteOrderOrThrow uses GetDependencies to order the columns so that each one comes after the
 * columns it references, and it throws when no such order exists. CheckExpressions validates the
 * same templates against the caller's variables plus a row table named "_" whose members are the
 * column names. Text search looks at the prompt first, then each column, then the base
 * instruction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Search;
using System.ComponentModel;
using ElbeRix.Flow.Designer.Languages;
using ElbeRix.Flow.Designer.Search;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    [Serializable]
    public abstract class ColumnListInstructionBase : InputInstructionBase, IMultilanguageStringOwner
    {
        public ColumnListInstructionBase()
        {
        }

        [UnlocalizedCategory("Appearance")]
        public DesignerLocalizedString Prompt { get; set; }

        [FriendlyName("Columns")]
        [UnlocalizedCategory("Data")]
        public List<GridColumnDefinition> ColumnDefinitions { get; set; }

        /// <summary>
        /// Returns column indexes in an order where every column follows the columns its template
        /// names. Empty ColumnDefinitions gives an empty order, and null makes the first Select
        /// throw.
        /// </summary>
        public IEnumerable<int> GetWriteOrderOrThrow()
        {
            // Each entry keeps its original index, because columns are removed from this list as
            // they are placed. Dependencies is a deferred query over ColumnDefinitions, so it is
            // re-run each time it is enumerated.
            List<(int Index, GridColumnDefinition Column, IEnumerable<int> Dependencies)> columnDependencies = ColumnDefinitions.Select((GridColumnDefinition c, int i) => (Index: i, Column: c, Dependencies: GetDependencies(i))).ToList();
            List<int> writeOrder = new List<int>();
            // Each pass places the first remaining column whose dependencies are all placed, then
            // starts over. Example: A(0) text, B(1) computed from C, C(2) computed from A. Pass 1
            // places A, giving [0]. Pass 2 skips B and places C, giving [0,2]. Pass 3 places B,
            // giving [0,2,1].
            while (true)
            {
                bool foundIndependentColumn = false;
                foreach (var item in columnDependencies)
                {
                    // A column whose template names itself lists its own index, which can never be
                    // in writeOrder first, so a self-reference is reported as circular.
                    if (item.Dependencies.Any() && !item.Dependencies.All((int i) => writeOrder.Contains(i)))
                    {
                        continue;
                    }
                    writeOrder.Add(item.Index);
                    // Removing from the list inside foreach works only because the break follows
                    // at once; continuing the enumeration after the removal would throw.
                    columnDependencies.Remove(item);
                    foundIndependentColumn = true;
                    break;
                }
                if (columnDependencies.Any())
                {
                    // If columns remain but none could be placed in a full pass, the rest form or
                    // depend on a cycle.
                    if (!foundIndependentColumn)
                    {
                        // The message lists every unplaced column, including columns that only
                        // depend on a cycle. Aggregate is safe here because the list is known to
                        // be non-empty.
                        throw new Exception("Circular reference in Data Grid columns: cannot find order of evaluation for columns " + columnDependencies.Select(((int Index, GridColumnDefinition Column, IEnumerable<int> Dependencies) c) => c.Column.Name).Aggregate((string sum, string next) => sum + ", " + next));
                    }
                    continue;
                }
                break;
            }
            return writeOrder;
        }
        
        /// <summary>
        /// Maps the symbols in a column's template to the indexes of columns with those names.
        /// Symbols that match no column, such as workflow variables, are dropped. If two columns
        /// share a name, both indexes are returned. Text and checkbox columns yield no
        /// dependencies.
        /// </summary>
        private IEnumerable<int> GetDependencies(int colIndex)
        {
            GridColumnDefinition column = ColumnDefinitions[colIndex];
            IEnumerable<string> dependencies = Enumerable.Empty<string>();
            if (column is ComputedGridColumnDefinition)
            {
                // The symbol list is materialized once, so the deferred index query below does not
                // re-parse the template.
                dependencies = TemplateString.Parse(((ComputedGridColumnDefinition)column).ValueTemplate).AllSymbols.ToList();
            }
            else if (column is ValueListGridColumnDefinition)
            {
                dependencies = TemplateString.Parse(((ValueListGridColumnDefinition)column).KeyValueListTemplate).AllSymbols.ToList();
            }
            return from c in ColumnDefinitions.Select((GridColumnDefinition c, int i) => new { Index = i, Column = c })
                where dependencies.Contains(c.Column.Name)
                select c.Index;
        }

        /// <summary>
        /// Prompt is yielded even when it is null, and column titles follow in list order.
        /// </summary>
        public IEnumerable<DesignerLocalizedString> AllMultilanguageStrings
        {
            get
            {
                yield return Prompt;
                if (ColumnDefinitions == null)
                {
                    yield break;
                }
                foreach (ColumnListInstructionBase.GridColumnDefinition definition in ColumnDefinitions)
                {
                    yield return definition.Title;
                }
            }
        }

        /// <summary>
        /// Only Prompt is prepared here. An existing prompt gets the language set applied, and a
        /// missing one is created. Column titles are not touched.
        /// </summary>
        public void InitializeAllMultilanguageStrings(IEnumerable<string> languages)
        {
            if (Prompt != null)
            {
                Prompt.SetLanguages(languages);
            }
            else
            {
                Prompt = new DesignerLocalizedString(languages);
            }
        }

        public async Task CheckExpressions(WorkflowVariableCollection variableSpace)
        {
            // Inside column templates, "_" is the current row table, and its members are the
            // column names (see CreateRowVariableSpace).
            string tableVariableName = "_";
            WorkflowVariableCollection rowVariableSpace = CreateRowVariableSpace(tableVariableName, variableSpace);

            // Checking stops at the first column that fails, and later columns are not checked.
            foreach (ColumnListInstructionBase.GridColumnDefinition column in ColumnDefinitions)
            {
                try
                {
                    if (column is ComputedGridColumnDefinition)
                    {
                        var template = TemplateString.Parse((column as ComputedGridColumnDefinition).ValueTemplate);
                        // A computed column must produce a string when evaluated with "_" declared
                        // as a table usage.
                        await template.CheckExpressionsForStringOutput(rowVariableSpace, new VariableUsage(WorkflowVariable.VariableType.Table, tableVariableName));
                    }
                    else if (column is ValueListGridColumnDefinition)
                    {
                        string template;
                        // A value-list column with no template is skipped, while a computed column
                        // is parsed even if its template is null.
                        if ((template = (column as ValueListGridColumnDefinition).KeyValueListTemplate) != null)
                        {
                            TemplateString kvTemplate = TemplateString.Parse(template);
                            // The key/value template has to pass three checks: it is a single
                            // expression, it returns a table, and that table has both 'key' and
                            // 'value' members. Each failure gives the same message.
                            if (!kvTemplate.IsSingleExpression)
                            {
                                throw new Exception("The key/value template of a grid column must return a table with columns 'key' and 'value'");
                            }
                            FlowScriptExpression expr = kvTemplate.GetSingleExpression();
                            await expr.Check(rowVariableSpace, new VariableUsage(WorkflowVariable.VariableType.Table, tableVariableName)).ConfigureAwait(false);
                            if (expr.ReturnVariable.Type != WorkflowVariable.VariableType.Table)
                            {
                                throw new Exception("The key/value template of a grid column must return a table with columns 'key' and 'value'");
                            }
                            TableVariable tableVar = expr.ReturnVariable as TableVariable;
                            if (!tableVar.Members.ContainsKey("key") || !tableVar.Members.ContainsKey("value"))
                            {
                                throw new Exception("The key/value template of a grid column must return a table with columns 'key' and 'value'");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only the inner message is kept, prefixed with the column name. The original
                    // exception type and stack trace are not carried over.
                    throw new Exception("Error in column '" + column.Name + "': " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Builds a collection layered on the caller's variables with one extra table variable
        /// whose members are the column names, so templates can refer to sibling columns of the
        /// row.
        /// </summary>
        private WorkflowVariableCollection CreateRowVariableSpace(string localName, WorkflowVariableCollection variableSpace)
        {
            IEnumerable<string> columnNames = ColumnDefinitions.Select((GridColumnDefinition c) => c.Name);
            return new WorkflowVariableCollection(variableSpace) { new TableVariable(localName, columnNames) };
        }

        /// <summary>
        /// The first match wins, in this order: prompt, then columns in list order, then the base
        /// instruction's fields.
        /// </summary>
        public override bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
        {
            if (DesignerWorkflowSearch.TryMatchString(Prompt, searchTerm, out matchingText))
            {
                return true;
            }
            if (ColumnDefinitions != null)
            {
                foreach (ColumnListInstructionBase.GridColumnDefinition columnDef in ColumnDefinitions)
                {
                    if (columnDef.SearchForText(searchTerm, out matchingText))
                    {
                        return true;
                    }
                }
            }
            return base.SearchForText(searchTerm, out matchingText);
        }

        /// <summary>
        /// XmlInclude lets XmlSerializer read and write the four concrete column types through this
        /// abstract base. A new column type must be listed here to round-trip.
        /// </summary>
        [Serializable]
        [XmlInclude(typeof(TextGridColumnDefinition))]
        [XmlInclude(typeof(ValueListGridColumnDefinition))]
        [XmlInclude(typeof(ComputedGridColumnDefinition))]
        [XmlInclude(typeof(CheckboxGridColumnDefinition))]
        public abstract class GridColumnDefinition
        {
            [UnlocalizedCategory("\tVariable")]
            [FriendlyName("\tOutput Name")]
            public string Name { get; set; }

            [UnlocalizedCategory("Appearance")]
            [FriendlyName("\tTitle")]
            public DesignerLocalizedString Title { get; set; }

            public override string ToString()
            {
                return Name;
            }

            /// <summary>
            /// Name is matched through WorkflowSearch with an extra flag, and Title through the
            /// designer's localized-string matcher.
            /// </summary>
            public virtual bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
            {
                if (WorkflowSearch.TryMatchString(Name, searchTerm, true, out matchingText))
                {
                    return true;
                }
                if (DesignerWorkflowSearch.TryMatchString(Title, searchTerm, out matchingText))
                {
                    return true;
                }
                // The out value is reset explicitly so that a failed search never leaves a value
                // from an earlier attempt.
                matchingText = null;
                return false;
            }

            protected GridColumnDefinition()
            {
            }
        }

        [Serializable]
        public class TextGridColumnDefinition : GridColumnDefinition
        {
            [UnlocalizedCategory("Appearance")]
            [FriendlyName("Editable")]
            public bool IsEditable { get; set; }

            [UnlocalizedCategory("Appearance")]
            [FriendlyName("Hidden")]
            public bool Hidden { get; set; }

            [UnlocalizedCategory("Appearance")]
            [FriendlyName("Mandatory")]
            public bool Mandatory { get; set; }

            [UnlocalizedCategory("Appearance")]
            [FriendlyName("Default Value")]
            [EditAsTemplateString]
            public string DefaultValue { get; set; }

            [UnlocalizedCategory("Appearance")]
            [FriendlyName("Value Type")]
            public TextColumnValueType ValueType { get; set; }
            
            [UnlocalizedCategory("Appearance")]
            [FriendlyName("Format string")]
            public string FormatString { get; set; }

            [UnlocalizedCategory("Behaviour")]
            [FriendlyName("Force Uppercase")]
            public bool ForceUppercase { get; set; }

            /// <summary>
            /// Searches the default value and the format string before the shared name and title.
            /// </summary>
            public override bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
            {
                if (WorkflowSearch.TryMatchString(DefaultValue, searchTerm, out matchingText))
                {
                    return true;
                }
                if (WorkflowSearch.TryMatchString(FormatString, searchTerm, out matchingText))
                {
                    return true;
                }
                return base.SearchForText(searchTerm, out matchingText);
            }
        }

        /// <summary>
        /// Shared by text and computed columns to describe the kind of value shown.
        /// </summary>
        public enum TextColumnValueType
        {
            Text,
            Number,
            Currency,
            DateTime
        }

        [Serializable]
        public class CheckboxGridColumnDefinition : GridColumnDefinition
        {
            [UnlocalizedCategory("Appearance")]
            [FriendlyName("CheckedByDefault")]
            public bool CheckedByDefault { get; set; }
        }

        [Serializable]
        public class ValueListGridColumnDefinition : GridColumnDefinition
        {
            /// <summary>
            /// Parsed by CheckExpressions, which requires a single expression returning a table
            /// with 'key' and 'value' members. Its symbols also feed GetDependencies.
            /// </summary>
            [UnlocalizedCategory("Appearance")]
            [FriendlyName("Template")]
            [EditAsTemplateString]
            public string KeyValueListTemplate { get; set; }

            [UnlocalizedCategory("Appearance")]
            [FriendlyName("Mandatory")]
            public bool Mandatory { get; set; }

            /// <summary>
            /// Hidden from the property grid, but as a public property it is still written by
            /// XmlSerializer.
            /// </summary>
            [Browsable(false)] 
            public List<string> RowDependencies { get; set; }

            [Browsable(false)]
            public List<string> VariableDependencies { get; set; }

            public override bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
            {
                if (WorkflowSearch.TryMatchString(KeyValueListTemplate, searchTerm, out matchingText))
                {
                    return true;
                }
                return base.SearchForText(searchTerm, out matchingText);
            }
        }

        [Serializable]
        public class ComputedGridColumnDefinition : GridColumnDefinition
        {
            [UnlocalizedCategory("Appearance")]
            [FriendlyName("Template")]
            [EditAsTemplateString]
            public string ValueTemplate { get; set; }

            [UnlocalizedCategory("Appearance")]
            [FriendlyName("Hidden")]
            public bool Hidden { get; set; }

            [UnlocalizedCategory("Appearance")]
            [FriendlyName("Value Type")]
            public TextColumnValueType ValueType { get; set; }
            
            [UnlocalizedCategory("Appearance")]
            [FriendlyName("Format string")]
            public string FormatString { get; set; }

            /// <summary>
            /// Searches the template and the format string before the shared name and title.
            /// </summary>
            public override bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
            {
                if (WorkflowSearch.TryMatchString(ValueTemplate, searchTerm, out matchingText))
                {
                    return true;
                }

                if (WorkflowSearch.TryMatchString(FormatString, searchTerm, out matchingText))
                {
                    return true;
                }
                return base.SearchForText(searchTerm, out matchingText);
            }
        }
    }
}
