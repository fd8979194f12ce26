/*
 * Builds the editor controls that a reflecting property grid shows for template-string and
 * localized-string properties of user step items, and keeps each code editor's tokenizer pointed
 * at the variables valid for that property. CreateCodeEditorControl writes every text change back
 * to the property by reflection, then narrows the tokenizer in turn by a scope property named in
 * an attribute, by calendar special variables and by grid row variables. The grid and calendar
 * paths register adapter callbacks on the Columns and Target properties. Those callbacks reassign
 * a captured variable space, so each rebuild starts from the state the previous one left.
 */
using Microsoft.Extensions.Logging;
using ElbeRix.Controls;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Connector.UI;
using ElbeRix.Flow.Designer.Canvas;
using ElbeRix.Flow.Designer.CodeEditor;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Flow.Designer.StepConfiguration.User.CalendarView;
using ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Forms;
using ElbeRix.Flow.Engine.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Client;
using Svg;
using System.Collections;

namespace ElbeRix.Flow.Designer.Controls.UserStepProperties
{
    public static class UserStepPropertyGridAdapterHelper
    {
        /// <summary>
        /// Tokenizer settings are applied in a fixed order (scope attribute, then calendar, then
        /// grid), and the last one wins. The control is assigned to e only after the awaited grid
        /// space is built.
        /// </summary>
        public static async ValueTask CreateCodeEditorControl(object owner, ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs e, ReflectingPropertyGridAdapter adapter, Engine.Model.Variables.IVariableSpace variableSpace)
        {            
            var editor = new CodeEditorControl();
            // The editor shows the TemplateString rendering of the stored text and starts empty
            // when parsing yields null.
            var templateString = TemplateString.Parse(e.PropertyInfo.GetValue(e.Owner, null) as string);

            editor.HasBorder = false;
            editor.Text = templateString?.ToString() ?? "";
            editor.Tokenizer = new TemplateStringTokenizer(variableSpace);
            editor.TextChanged += (a, b) =>
            {
                // The raw editor text is stored rather than a parsed TemplateString. The adapter
                // is then notified so that callbacks registered on this property fire.
                e.PropertyInfo.SetValue(e.Owner, editor.Text, null);
                adapter.NotifyPropertyValueChanged(e.PropertyInfo, e.Owner);
            };

            editor.ConfigureStandardBehaviour();

            var scopeAttr = e.PropertyInfo.GetCustomAttributes(true).FirstOrDefault(a => a is VariableStringScopeAttribute) as VariableStringScopeAttribute;

            if (scopeAttr != null)
            {
                // Whenever the scope property changes, a resolvable DesignerVariableUsage narrows
                // the tokenizer to that table variable's subspace. Any other value, including
                // null, restores the full space.
                adapter.RegisterForPropertyChangeNotification(scopeAttr.ScopePropertyName, x =>
                {
                    if (x is DesignerVariableUsage variableUsage && variableSpace.CanResolve(variableUsage))
                    {
                        editor.ConfigureTokenizer(variableSpace.Resolve<TableVariable>(variableUsage).ToVariableSubspace(variableSpace));
                    }
                    else
                    {
                        editor.ConfigureTokenizer(variableSpace);
                    }
                });

                // First throws when the owner has no property with the attribute's name. A value
                // that is not a DesignerVariableUsage counts as no scope.
                var dataSetVariableUsage = owner.GetType().GetProperties().First(p => p.Name == scopeAttr.ScopePropertyName).GetValue(owner) as DesignerVariableUsage;
                var subSpace = (dataSetVariableUsage != null && variableSpace.CanResolve(dataSetVariableUsage)) ? variableSpace.Resolve<TableVariable>(dataSetVariableUsage).ToVariableSubspace(variableSpace) : variableSpace;

                editor.ConfigureTokenizer(subSpace);
            }

            // For non-calendar owners this passes null, which still adds special variables unless
            // the property also carries HasDataSetReference.
            UpdateCalendarVariableSpace(e, adapter, variableSpace, owner as Calendar, space =>
            {
                editor.ConfigureTokenizer(space);
            });

            // A Calendar is passed where a GridInstruction is expected, so without the second test
            // calendars would also get the grid row space on top of their calendar scope.
            if (owner is GridInstruction && !(owner is Calendar))
            {
                await UpdateGridVariableSpace(e, adapter, variableSpace, owner as GridInstruction, space =>
                {
                    editor.ConfigureTokenizer(space);
                });
            }

            e.Control = editor;
            e.Image = ScriptEditorIcons.FlowScriptIcon;
        }

        /// <summary>
        /// The callback reassigns the captured variableSpace parameter, so that value is shared
        /// between successive Columns notifications. The first build below uses the caller's space
        /// as given.
        /// </summary>
        private static async ValueTask UpdateGridVariableSpace(ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs e, ReflectingPropertyGridAdapter adapter, Engine.Model.Variables.IVariableSpace variableSpace, GridInstruction grid, Action<IVariableSpace> variableSpaceAction)
        {
            adapter.RegisterForPropertyChangeNotification("Columns", async _ =>
                            {
                                // A grid row space built by the caller is replaced by its outer space
                                // before rebuilding, so repeated Columns changes do not wrap row spaces
                                // around earlier ones; the caller's own layers stay.
                                if (variableSpace is GridRowVariableSpace gridRowVariableSpace)
                                {
                                    variableSpace = gridRowVariableSpace.Outer;
                                }

                                var tablevariableSpace = await UserStepPropertyEditorBinder.GetGridRowVariableSpace(grid, variableSpace);

                                variableSpaceAction.Invoke(tablevariableSpace);
                            });

            var tvariableSpace = await UserStepPropertyEditorBinder.GetGridRowVariableSpace(grid, variableSpace);

            variableSpaceAction.Invoke(tvariableSpace);
        }

        /// <summary>
        /// Without SpecialVariableAttribute nothing happens. With HasDataSetReference a Calendar is
        /// required, and the space is rebuilt on every Columns or Target change. Otherwise the
        /// special names are chained once and no callbacks are registered.
        /// </summary>
        public static void UpdateCalendarVariableSpace(ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs e, ReflectingPropertyGridAdapter adapter, Engine.Model.Variables.IVariableSpace variableSpace, Calendar calendarItem, Action<IVariableSpace> chainedVariableSpaceAction)
        {
            var specialScopeAttr = e.PropertyInfo.GetCustomAttributes(true).FirstOrDefault(a => a is SpecialVariableAttribute) as SpecialVariableAttribute;
            var hasDataSetReference = e.PropertyInfo.GetCustomAttributes(true).FirstOrDefault(a => a is HasDataSetReferenceAttribute) as HasDataSetReferenceAttribute;

            if (specialScopeAttr == null)
            {
                return;
            }
            
            if (hasDataSetReference != null)
            {
                if (calendarItem == null)
                {
                    return;
                }

                adapter.RegisterForPropertyChangeNotification("Columns", _ =>
                {
                    var gridReferenceVariableSpace = GetGridReferenceVariableSpace(calendarItem, hasDataSetReference.VariableName, specialScopeAttr.VariableNames);
                    // After the first build, variableSpace is the chain made here, so taking Outer
                    // drops that chain's inner layer and the outer space is wrapped again instead
                    // of stacking layers. A caller space that is already chained loses its own
                    // inner layer on the first build.
                    var outerVariableSpace = (variableSpace as ChainedVariableSpace)?.Outer ?? variableSpace;
                    variableSpace = new ChainedVariableSpace(gridReferenceVariableSpace, outerVariableSpace);

                    chainedVariableSpaceAction.Invoke(variableSpace);
                });

                adapter.RegisterForPropertyChangeNotification("Target", _ =>
                {
                    var gridReferenceVariableSpace = GetGridReferenceVariableSpace(calendarItem, hasDataSetReference.VariableName, specialScopeAttr.VariableNames);
                    var outerVariableSpace = (variableSpace as ChainedVariableSpace)?.Outer ?? variableSpace;
                    variableSpace = new ChainedVariableSpace(gridReferenceVariableSpace, outerVariableSpace);

                    chainedVariableSpaceAction.Invoke(variableSpace);
                });

                // The initial build runs after both callbacks are registered and reassigns the
                // same captured variableSpace that they read.
                var referenceVariableSpace = GetGridReferenceVariableSpace(calendarItem, hasDataSetReference.VariableName, specialScopeAttr.VariableNames);
                var outerSpace = (variableSpace as ChainedVariableSpace)?.Outer ?? variableSpace;
                variableSpace = new ChainedVariableSpace(referenceVariableSpace, outerSpace);

                chainedVariableSpaceAction.Invoke(variableSpace);
            }
            else
            {
                var specialScopeVariableSpace = new WorkflowVariableCollection(specialScopeAttr.VariableNames);
                var outerVariableSpace = (variableSpace as ChainedVariableSpace)?.Outer ?? variableSpace;

                var chainedVariableSpace = new ChainedVariableSpace(specialScopeVariableSpace, outerVariableSpace);

                chainedVariableSpaceAction.Invoke(chainedVariableSpace);
            }
        }

        /// <summary>
        /// Builds a flat collection with one SimpleVariable per special name followed by a
        /// TableVariable whose columns are the grid's column names. For names Start and End, table
        /// Rows and columns A and B, the result holds Start, End and Rows(A, B).
        /// </summary>
        private static IVariableSpace GetGridReferenceVariableSpace(GridInstruction grid, string tableVariableName, IEnumerable<string> specialVariableNames)
        {
            var gridColumnNames = UserStepPropertyEditorBinder.GetGridColumnNames(grid);
            var result = new TableVariable(tableVariableName, gridColumnNames);
            var language = new WorkflowVariableCollection(specialVariableNames.Select(n => new SimpleVariable(n)).Concat(new WorkflowVariable[] { result }));

            return language;
        }

        /// <summary>
        /// A property value that is not a DesignerLocalizedString reaches BindTwoWay as null.
        /// </summary>
        public static void CreateLocalizedTemplateStringControl(ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs e, Engine.Model.Variables.IVariableSpace variableSpace, IEnumerable<string> languageCodes, string defaultLanguage)
        {            
            var _value = e.PropertyInfo.GetValue(e.Owner, null) as DesignerLocalizedString;
            var textBox = new ElbeRix.Controls.Localization.LocalizedStringTextBox
            {
                BorderStyle = BorderStyle.None
            };
            
            textBox.BindTwoWay(languageCodes, _value, variableSpace, defaultLanguage, true);
            e.Control = textBox;
        }
    }
}
