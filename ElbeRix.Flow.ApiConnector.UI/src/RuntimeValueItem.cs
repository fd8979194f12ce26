/*
 * Shows one API connector input parameter as a property grid row and builds its editor on first
 * request. Record parameters get a RuntimeValueControl offering only record variables with the
 * same structure, table parameters get one bound to the whole variable space, and other types get
 * an ApiConnectorTypeOrScriptControl. When a table reference changes, each RuntimeValueItem under
 * SubAdapter receives a new variable space and scope and refreshes its editor and children.
 * ReadOnly and IsValid read and write the same parameter and control.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Controls.TextBoxControls;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.ApiConnector.UI
{
 internal class RuntimeValueItem : PropertyGridItem
 {
  private VariableUsage scope;
  private readonly InputParameterDescription inputParameter;
  private IVariableSpace variableSpace;
  private Control control;
  private bool readOnly;

  public RuntimeValueItem(InputParameterDescription inputParameter, IVariableSpace variableSpace, RuntimeValueItem parentMappingItem, VariableUsage scope)
  {
   this.inputParameter = inputParameter;
   this.variableSpace = variableSpace;
   this.scope = scope;
  }

  /// <summary>
  /// Read only inside CreateControl, so it must be set before the control is first created to
  /// affect the table editor.
  /// </summary>
  public bool ColumnNamesMustMatch { get; set; }

  public override Control CreateControl()
  {
   // The editor is cached, so later calls return the same instance.
   if (control != null)
    return control;

   if (inputParameter.Type == WorkflowVariable.VariableType.Record)
   {
    var mapping = ToWorkflowVariable(inputParameter).AsComplex();
    // A record variable qualifies only if its complex contents equal those of the parameter's own
    // record shape.
    var templates = new WorkflowVariableCollection(variableSpace.Where(r => r.IsRecord() && WorkflowVariable.AreComplexContentsEqual(mapping, r.AsComplex())));
    var ctrl = new RuntimeValueControl { AllWhite = true };
    ctrl.VariableReferenceChanged += (s, e) => SubAdapter.CanExpand = ctrl.AcceptsTableInput;
    // A mapping such as "{Customer}" is passed as the record "Customer", and only when the mode is
    // RuntimeValueMapping.
    ctrl.Bind(
     templates,
     string.IsNullOrEmpty(inputParameter.RuntimeValue.MappingExpression) || inputParameter.RuntimeValue.Mode != RuntimeMode.RuntimeValueMapping
      ? null
      : VariableUsage.Record(inputParameter.RuntimeValue.MappingExpression.Trim('{', '}')),
     inputParameter.RuntimeValue, WorkflowVariable.VariableType.Record);

    control = ctrl;
   }
   else if (inputParameter.Type == WorkflowVariable.VariableType.Table)
   {
    var ctrl = new RuntimeValueControl { AllWhite = true };
    ctrl.VariableReferenceChanged += (s, e) =>
     {
      try
      {
       inputParameter.RaiseRuntimeValueChanged(variableSpace);

       if (SubAdapter != null)
       {
        foreach (var i in SubAdapter.AllItems.OfType<RuntimeValueItem>())
        {
         i.scope = scope;
         // Without a table reference the children keep the parent's variable space; otherwise they
         // see the members of the resolved table.
         i.variableSpace = ctrl.VariableUsage == null ? variableSpace : new WorkflowVariableCollection(ctrl.VariableUsage.ResolveVariable(variableSpace).AsTable().Members.Values);
         // This tests the parent's scope, so an iterator mapping cannot remain on a child when
         // there is no scope.
         if (scope == null && i.inputParameter.RuntimeValue.Mode == RuntimeMode.IteratorValueMapping)
          i.inputParameter.RuntimeValue.Mode = RuntimeMode.Null;
         // Only a table value mapping hands its scope to the children.
         if (inputParameter.RuntimeValue.Mode != RuntimeMode.TableValueMapping)
          i.scope = null;
         i.UpdateControl();
        }
        SubAdapter.CanExpand = ctrl.AcceptsTableInput;
       }
      }
      catch (Exception ex)
      {
       // Any failure while resolving or refreshing shows the message and empties the control.
       MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
       ctrl.SetEmpty();
      }
     };

    ctrl.Bind(variableSpace,
              string.IsNullOrEmpty(inputParameter.RuntimeValue.MappingExpression) ? null : VariableUsage.Table(inputParameter.RuntimeValue.MappingExpression.Trim('{', '}')),
              inputParameter.RuntimeValue, WorkflowVariable.VariableType.Table,
              ColumnNamesMustMatch ? inputParameter.ComplexContents.Where(c => c.Type == WorkflowVariable.VariableType.String).Select(c => c.Identifier) : null);
    if (SubAdapter != null)
     SubAdapter.CanExpand = ctrl.AcceptsTableInput;

    control = ctrl;
   }
   else
   {
    var ctrl = new ApiConnectorTypeOrScriptControl();
    ctrl.Bind(inputParameter, variableSpace, scope);
    control = ctrl;
   }

   control.Enabled = !ReadOnly;
   return control;
  }

  /// <summary>
  /// Does nothing to this item's editor until CreateControl has run, but still recurses into child
  /// items.
  /// </summary>
  private void UpdateControl()
  {
   if (control is ApiConnectorTypeOrScriptControl ctrl)
    ctrl.RebindVariableSpace(variableSpace);
   if (control is VariableStringTextBox text)
    text.VariableSpace = variableSpace;
   Children.OfType<RuntimeValueItem>().ToList().ForEach(c => c.UpdateControl());
  }

  public override bool ReadOnly
  {
   get { return readOnly; }
   set
   {
    readOnly = value;
    if (control != null)
     control.Enabled = !value;
   }
  }

  public override Image Image
  {
   get { return null; }
  }

  public override string Name
  {
   // A blank or whitespace display name falls back to the identifier.
   get { return string.IsNullOrWhiteSpace(inputParameter.DisplayName) ? inputParameter.Identifier : inputParameter.DisplayName; }
  }

  public override bool ShowName
  {
   get { return true; }
  }

  public override bool IsValid
  {
   get
   {
    // The pattern is checked only for constant values; a null value is tested as an empty string.
    if (!string.IsNullOrWhiteSpace(inputParameter.ValidationPattern) && inputParameter.RuntimeValue.Mode == RuntimeMode.Constant)
    {
     if (!Regex.IsMatch(inputParameter.RuntimeValue.Value?.ToString() ?? string.Empty, inputParameter.ValidationPattern))
      return false;
    }

    // A mandatory parameter left in Null mode is invalid.
    if (inputParameter.IsMandatory && inputParameter.RuntimeValue.Mode == RuntimeMode.Null)
     return false;

    return true;
   }
  }

  private static WorkflowVariable ToWorkflowVariable(InputParameterDescription inputParameter)
  {
   return inputParameter.GetAsWorkflowVariable();
  }
 }
}
