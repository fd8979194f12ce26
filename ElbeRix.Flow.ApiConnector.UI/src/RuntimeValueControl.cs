/*
 * A drop-down tree for choosing where a runtime value comes from: no value, a single-row or
 * custom-record entry, or a variable path taken from the variable space. Bind rebuilds the tree
 * each time. AddChildNodes walks records recursively and sorts tables into two field lists,
 * depending on whether their column keys match the required columns. Bind then selects a node
 * according to the mode in the RuntimeConfiguration it was given. Selecting a node writes the
 * mode, and sometimes a mapping expression, back into that same configuration object and raises
 * VariableReferenceChanged. A selection is only valid after Bind has supplied the configuration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Designer.CodeEditor;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Util;
using ElbeRix.Resource.Properties;

namespace ElbeRix.Flow.ApiConnector.UI {
  public class RuntimeValueControl : UserControl {
    private readonly ComboTreeBox comboTreeBox;
    /// <summary>
    /// Holds tables whose member keys differ from requiredColumns. These nodes count as accepting
    /// table input, and selecting one maps to NodeSingleTableParameter mode.
    /// </summary>
    private readonly List<ComboTreeNode> tablesWithNoMatchingColumns = new List<ComboTreeNode>();
    private readonly List<ComboTreeNode> tablesWithMatchingColumns = new List<ComboTreeNode>();
    /// <summary>
    /// These tag strings mark the special nodes. Selection logic identifies them by comparing
    /// Tag.ToString() against them.
    /// </summary>
    private const string NULLNODE_TAG = "NULLNODE";
    private const string SINGLEROWINPUTNODE_TAG = "SINGLEROWSELECTNODE";
    private const string CUSTOMRECORDNODE_TAG = "CUSTOMRECORDNODE";
    private IVariableSpace variableSpace;
    private readonly Pen sectionSeparatorPen;

    /// <summary>
    /// Created once in the constructor and re-added on every Bind, so SetEmpty and NoValue mode can
    /// select this same instance by reference.
    /// </summary>
    private ComboTreeNode EmptyNode { get; set; }
    private IEnumerable<string> requiredColumns;
    /// <summary>
    /// Set during AddChildNodes when a node's usage equals the one passed to Bind. It stays null
    /// when nothing matches, and that null then becomes the selection in the table modes.
    /// </summary>
    private ComboTreeNode nodeToSelect;
    private RuntimeConfiguration runtimeConfiguration;
    private IContainer components;

    public RuntimeValueControl() {
      InitializeComponent();
      comboTreeBox = new ComboTreeBox();
      // Marks every wheel event over the box as handled, which suppresses its default wheel
      // processing.
      comboTreeBox.MouseWheel += (s, e) => ((HandledMouseEventArgs)e).Handled = true;
      Controls.Add(comboTreeBox);
      comboTreeBox.Dock = DockStyle.Fill;
      comboTreeBox.ShowPath = true;
      comboTreeBox.PathSeparator = ".";
      comboTreeBox.NullValue = "None";
      comboTreeBox.Font = new Font("Segoe UI", comboTreeBox.Font.Size);

      // The order of these images fixes the ImageIndex values used below: 0 variable, 1 record, 2
      // table, 3 error, 4 no-variable, 5 one-row table.
      comboTreeBox.Images = new ImageList();
      comboTreeBox.Images.Images.Add(ScriptEditorIcons.VariableIcon);
      comboTreeBox.Images.Images.Add(ScriptEditorIcons.RecordIcon);
      comboTreeBox.Images.Images.Add(ScriptEditorIcons.TableIcon);
      comboTreeBox.Images.Images.Add(NcResources.error);
      comboTreeBox.Images.Images.Add(NcResources.novariable);
      comboTreeBox.Images.Images.Add(ScriptEditorIcons.TableWithOneRowIcon);
      comboTreeBox.SelectedNodeChanged += comboTreeBox_SelectedNodeChanged;
      // Used as an underline to mark the end of a section: under the single-row node and under the
      // last table with matching columns.
      sectionSeparatorPen = new Pen(new HatchBrush(HatchStyle.DashedHorizontal, Color.Black, Color.White), 2f);

      EmptyNode = new ComboTreeNode(comboTreeBox.NullValue) {
                                                              Tag = NULLNODE_TAG,
                                                              ImageIndex = 4
                                                            };
    }

    public bool AllWhite {
      get { return comboTreeBox.AllWhite; }
      set { comboTreeBox.AllWhite = value; }
    }

    public IEnumerable<WorkflowVariable.VariableType> TargetTypes { get; private set; }

    /// <summary>
    /// Special nodes have string tags rather than a VariableUsage, so selecting one makes this
    /// false.
    /// </summary>
    private bool IsTargetTypeSelected {
      get
      {
        var variableUsage = comboTreeBox.SelectedNode.With(n => n.Tag as VariableUsage);
       return variableUsage != null && TargetTypes.Contains(variableUsage.ExpectedType);
      } 
    }

    /// <summary>
    /// Only this overload sets requiredColumns; the other overload keeps whatever value was stored
    /// by the last call here.
    /// </summary>
    public void Bind(IVariableSpace variableSpace, VariableUsage variableUsageOrNull, RuntimeConfiguration runtimeConfiguration, 
      WorkflowVariable.VariableType targetType, IEnumerable<string> requiredColumns = null) {
      this.requiredColumns = requiredColumns;
      Bind(variableSpace, variableUsageOrNull, runtimeConfiguration, new[] {targetType}, true);
    }

    public void Bind(IVariableSpace variableSpace, VariableUsage variableUsageOrNull, 
      RuntimeConfiguration runtimeConfiguration, IEnumerable<WorkflowVariable.VariableType> targetTypes, bool fireEvents) {
      this.runtimeConfiguration = runtimeConfiguration;
      comboTreeBox.Nodes.Clear(fireEvents);
      tablesWithMatchingColumns.Clear();
      tablesWithNoMatchingColumns.Clear();
      this.variableSpace = variableSpace;
      // Taken as a snapshot, so the repeated Count, Any and Contains calls all see the same
      // sequence.
      TargetTypes = targetTypes.ToArray();
      nodeToSelect = null;
      comboTreeBox.Nodes.Add(EmptyNode, false);
      var singleRowInputNode = new ComboTreeNode("Single row") {
                                                                 Tag = SINGLEROWINPUTNODE_TAG,
                                                                 ImageIndex = 5,
                                                                 Underline = sectionSeparatorPen
                                                               };
      // When Record is the sole target, the second node becomes "Custom record", and selecting it
      // maps to CustomRecord mode instead of NodeParameter.
      if (TargetTypes.Count() == 1 && TargetTypes.Any(t => t == WorkflowVariable.VariableType.Record)) {
        singleRowInputNode.Text = "Custom record";
        singleRowInputNode.Tag = CUSTOMRECORDNODE_TAG;
        singleRowInputNode.ImageIndex = 1;
      }

      comboTreeBox.Nodes.Add(singleRowInputNode, false);
      // Starts the recursion at the root with an empty path and a fresh processed-record list.
      AddChildNodes(comboTreeBox.Nodes, variableSpace, Enumerable.Empty<string>(), variableUsageOrNull, new List<RecordVariable>());

      // Both table modes select the node matched during recursion, which may be null. CustomRecord
      // and NodeParameter select the second node. Any other mode falls to Nodes[0], which is
      // EmptyNode because it was added first.
      if (runtimeConfiguration.Mode == RuntimeMode.SingleTable) {
        comboTreeBox.SelectedNode = nodeToSelect;
      }
      else if (runtimeConfiguration.Mode == RuntimeMode.NodeSingleTableParameter) {
        comboTreeBox.SelectedNode = nodeToSelect;
      }
      else if (runtimeConfiguration.Mode == RuntimeMode.CustomRecord) {
        comboTreeBox.SelectedNode = singleRowInputNode;
      }
      else if (runtimeConfiguration.Mode == RuntimeMode.NodeParameter) {
        comboTreeBox.SelectedNode = singleRowInputNode;
      }
      else if (runtimeConfiguration.Mode == RuntimeMode.NoValue) {
        comboTreeBox.SelectedNode = EmptyNode;
      }
      else {
        comboTreeBox.SelectedNode = comboTreeBox.Nodes[0];
      }
    }

    /// <summary>
    /// Tables never go straight into the collection: they go into the field lists and are added at
    /// the root with their full path as text. For example, table Items inside record Order shows at
    /// the root as "Order.Items".
    /// </summary>
    private void AddChildNodes(ComboTreeNodeCollection collection, IEnumerable<WorkflowVariable> variables, IEnumerable<string> parentPath, 
      VariableUsage variableUsageToSelectOrNull, List<RecordVariable> processedRecords) {
      var current = parentPath.ToList();
      foreach (var variable in variables) {
        // The processed-record list is shared across the whole traversal, so a record instance
        // reachable by two paths is expanded only once.
        if(processedRecords.Contains(variable)) continue;
        var variableUsage = new VariableUsage(variable.Type, current.And(variable.Name));
        // Tables are only listed when Table is a target type. Variables that are neither tables
        // nor records get no node here.
        if (variable is TableVariable && TargetTypes.Contains(WorkflowVariable.VariableType.Table)) {
          var node = new ComboTreeNode(string.Join(".", variableUsage.Path)) {
            ImageIndex = 2,
            ExpandedImageIndex = 2,
            Tag = variableUsage
          };
          // SequenceEqual checks both names and order: required [a, b] matches keys [a, b] but not
          // [b, a]. A null requiredColumns puts every table in the matching list.
          if(requiredColumns == null || variable.AsTable().Members.Select(v => v.Key).SequenceEqual(requiredColumns)) {
            tablesWithMatchingColumns.Add(node);
          } else {
            tablesWithNoMatchingColumns.Add(node);
          }
          if(variableUsageToSelectOrNull != null && variableUsageToSelectOrNull.Equals(variableUsage)) {
            nodeToSelect = node;
          }
        } else if (variable is RecordVariable) {
          if(TargetTypes.Contains(WorkflowVariable.VariableType.Record) || HasDescendantsOfType(variable as RecordVariable, TargetTypes, new List<RecordVariable>())) {
            var record = variable as RecordVariable;
            // Records without members produce no node.
            if(record.Members.Keys.Any()) {
              var node = new ComboTreeNode(string.Join(".", variableUsage.Path)) {
                                                                                   ImageIndex = 1,
                                                                                   ExpandedImageIndex = 1,
                                                                                   Tag = variableUsage
                                                                                 };
              // The record's children are built first, with this record's path as their parent
              // path.
              AddChildNodes(node.Nodes, record.Members.Values, variableUsage.Path, variableUsageToSelectOrNull, processedRecords);
              processedRecords.Add(record);
              // If only a descendant matches the target types, the record node is built but not
              // added. Its nested tables still reach the root lists through the fields.
              if (TargetTypes.Contains(WorkflowVariable.VariableType.Record)) {
                collection.Add(node, false);
              }
              if(variableUsageToSelectOrNull != null && variableUsageToSelectOrNull.Equals(variableUsage)) {
                nodeToSelect = node;
              }
            }
          }
        }
      }
      // The table lists are fields filled across the recursion; only the top-level call adds the
      // tables, to the root collection.
      if (current.Count > 0) return;
      // Matching tables come first. The underline on the last one separates them from the
      // non-matching tables added after it.
      foreach (var comboTreeNode in tablesWithMatchingColumns) {
        collection.Add(comboTreeNode, false);
      }
      if(tablesWithMatchingColumns.Any()) {
        tablesWithMatchingColumns.ForEach(t => t.Underline = null);
        tablesWithMatchingColumns.Last().Underline = sectionSeparatorPen;
      }
      foreach (var comboTreeNode in tablesWithNoMatchingColumns) {
        collection.Add(comboTreeNode, false);
      }
    }

    /// <summary>
    /// Depth-first search that returns true as soon as any member's type is in types, or any
    /// not-yet-visited nested record has such a member. The visited list stops repeated or cyclic
    /// records from being searched again.
    /// </summary>
    private bool HasDescendantsOfType(RecordVariable record, IEnumerable<WorkflowVariable.VariableType> types, List<RecordVariable> processedRecords) {
      processedRecords.Add(record);
      return record.Members.Values.Any(v => {
        if(!types.Contains(v.Type)) {
          var variable = v as RecordVariable;
          return variable != null && (!processedRecords.Contains(v) && HasDescendantsOfType(variable, types, processedRecords));
        }
        return true;
      });
    }

    public IVariableSpace VariableSpace {
      get { return variableSpace; }
    }

    public event EventHandler VariableReferenceChanged;

    /// <summary>
    /// Returns null when a special node, a non-target variable or nothing is selected.
    /// </summary>
    public VariableUsage VariableUsage {
      get {
        var variableUsage = comboTreeBox.SelectedNode.With(n => n.Tag as VariableUsage);
        if(!IsTargetTypeSelected) {
          return null;
        }
        return variableUsage;
      }
    }

    /// <summary>
    /// Returns true for the single-row or custom-record node, or for a table whose columns did not
    /// match. Matching tables and plain variables give false.
    /// </summary>
    public bool AcceptsTableInput {
      get {
        if (comboTreeBox.SelectedNode?.Tag?.ToString() == SINGLEROWINPUTNODE_TAG 
          || comboTreeBox.SelectedNode?.Tag?.ToString() == CUSTOMRECORDNODE_TAG) {
          return true;
        }

        return tablesWithNoMatchingColumns.Contains(comboTreeBox.SelectedNode);
      }
    }

    public void SetEmpty() {
      comboTreeBox.SelectedNode = EmptyNode;
    }

    /// <summary>
    /// Translates the selection back into the shared configuration. The mapping expression wraps
    /// the path joined by VariableUsage.PathSeparator in braces, so path [Order, Items] becomes
    /// "{Order" + separator + "Items}".
    /// </summary>
    private void comboTreeBox_SelectedNodeChanged(object sender, EventArgs e) {
      switch(comboTreeBox.SelectedNode?.Tag?.ToString()) {
        case SINGLEROWINPUTNODE_TAG:
          runtimeConfiguration.Mode = RuntimeMode.NodeParameter;
          break;
        case CUSTOMRECORDNODE_TAG:
          runtimeConfiguration.Mode = RuntimeMode.CustomRecord;
          break;
        default:
          if (tablesWithNoMatchingColumns.Contains(comboTreeBox.SelectedNode)) {
            runtimeConfiguration.Mode = RuntimeMode.NodeSingleTableParameter;
            runtimeConfiguration.MappingExpression = "{" + string.Join(VariableUsage.PathSeparator.ToString(), VariableUsage.Path) + "}";
          }
          else {
            if (comboTreeBox.SelectedNode?.Tag?.ToString() == NULLNODE_TAG) {
              runtimeConfiguration.Mode = RuntimeMode.NoValue;
            }
            else if(VariableUsage != null) {
              runtimeConfiguration.Mode = RuntimeMode.SingleTable;
              runtimeConfiguration.MappingExpression = "{" + string.Join(VariableUsage.PathSeparator.ToString(), VariableUsage?.Path) + "}";
            }
          }
          break;
      }

      VariableReferenceChanged?.Invoke(this, new EventArgs());
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer-style layout: a small, font-scaled control that the docked combo box fills.
    /// </summary>
    private void InitializeComponent() {
      SuspendLayout();
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      Margin = new Padding(2);
      Name = "RuntimeValueControl";
      Size = new Size(75, 26);
      ResumeLayout(false);
    }
  }
}
