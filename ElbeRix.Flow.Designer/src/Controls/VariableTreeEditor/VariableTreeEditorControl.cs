/*
 * Edits a tree of workflow variables in a TreeViewAdv backed by a TreeModel. Records and tables
 * hold members, and simple values hold none. Bind clears the model and calls AddSiblings, which
 * recursively builds a TagNode per variable, keeps sibling names unique and guards renames. When
 * showNew is set, it also keeps an add-row with a null Tag last at each level. Adding through that
 * row, deleting with the Delete key and dropping into records or tables raise Changed.
 * GetCollection rebuilds variables from the current nodes, and Result does so only after
 * ValidateOutput passes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using ElbeRix.Flow.Designer.CodeEditor;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Designer.Controls.VariableTreeEditor
{
  public class VariableTreeEditorControl : UserControl
  {
    private readonly TreeModel _treeModel;
    private System.ComponentModel.IContainer components;
    private TreeViewAdv treeViewAdv;
    public event EventHandler Changed;
    private bool _showNew = true;

    public VariableTreeEditorControl()
    {
      _treeModel = new TreeModel();
      this.InitializeComponent();

      this.treeViewAdv.Font = new Font("Segoe UI", 8.25F);

      this.treeViewAdv.Model = this._treeModel;
      this.treeViewAdv.ShowPlusMinus = false;
      this.treeViewAdv.AllowDrop = true;
      this.treeViewAdv.SelectionMode = TreeSelectionMode.Multi;
      this.treeViewAdv.FullRowSelect = true;
      // The icon follows the node's Tag type; a node whose Tag is none of the three variable
      // types, such as the add-row, gets the add icon.
      this.treeViewAdv.NodeControls.Add(new FuncNodeIcon<TagNode>(n =>
      {
        return
          n.Tag is RecordVariable
            ? ScriptEditorIcons.RecordIcon
            : (n.Tag is TableVariable
              ? ScriptEditorIcons.TableIcon
              : (n.Tag is SimpleVariable ? ScriptEditorIcons.VariableIcon : ImageManager.GetImage("Images.Icons", "add.png")));
      }));
      var hideableNodeTextBox = new HideableNodeTextBox
      {
        DataPropertyName = "Text", EditEnabled = true, Font = this.treeViewAdv.Font
      };
      this.treeViewAdv.NodeControls.Add(hideableNodeTextBox);
      // The add handler in AddSiblings uses only the type and Name of the variable it receives and
      // builds a fresh one, so these entries act as templates.
      var addVariable = new AddVariableNodeControl(
        new KeyValuePair<string, object>("Record", new RecordVariable("NewRecord", Enumerable.Empty<WorkflowVariable>())),
        new KeyValuePair<string, object>("Table  ", new TableVariable("NewTable", Enumerable.Empty<WorkflowVariable>())),
        new KeyValuePair<string, object>("Value  ", new SimpleVariable("NewValue")));
      this.treeViewAdv.NodeControls.Add(addVariable);
      this.treeViewAdv.NodeMouseDoubleClick += (o, eventArgs) => this.treeViewAdv.SelectedNode = eventArgs.Node;
      this.treeViewAdv.ItemDrag += (s, e) =>
      {
        this.DoDragDrop(e.Item, DragDropEffects.Move);
      };

      // Move is allowed only over record or table nodes, matching where TreeViewAdv_DragDrop
      // inserts; over empty space the effect is left unchanged.
      this.treeViewAdv.DragOver += (s, e) =>
      {
        var node = treeViewAdv.GetNodeAt(treeViewAdv.PointToClient(new Point(e.X, e.Y)));
        if (node == null)
          return;
        var variable = ((node.Tag as TagNode)?.Tag as WorkflowVariable);
        e.Effect = (variable is RecordVariable || variable is TableVariable) ? DragDropEffects.Move : DragDropEffects.None;
      };
      this.treeViewAdv.DragDrop += this.TreeViewAdv_DragDrop;
      this.treeViewAdv.KeyDown += (s, e) =>
      {
        if (e.KeyCode == Keys.Delete)
        {
          // The selection is copied first because removing nodes alters SelectedNodes. Add-rows
          // fail the variable check and are kept, and top-level nodes, whose parent has no Node
          // tag, are removed from the root.
          foreach (var node in treeViewAdv.SelectedNodes.ToList())
          {
            if((node.Tag as TagNode)?.Tag is WorkflowVariable){
            (node.Parent.Tag as Node ?? this._treeModel.Root).Nodes.Remove((Node) node.Tag);
            }
          }

          this.Changed?.Invoke(this, EventArgs.Empty);
        }
      };
    }


    public void Bind(WorkflowVariableCollection variables, bool showNew)
    {
      _treeModel.Root.Nodes.Clear();
      _showNew = showNew;
      this.AddSiblings(this._treeModel.Root, variables);
      // Children inserted later, by adds or drops, are expanded as they appear, since ExpandAll
      // only covers the nodes present now.
      treeViewAdv.Model.NodesInserted += (s, e) =>
      {
        foreach (var i in e.Indices)
        {
          treeViewAdv.FindNode(e.Path).Children[i].IsExpanded = true;
        }
      };
      treeViewAdv.ExpandAll();
    }

    /// <summary>
    /// Throws InvalidOperationException when any variable node has an invalid or reserved name.
    /// </summary>
    public WorkflowVariableCollection Result()
    {
      if (!ValidateOutput())
        throw new InvalidOperationException("Invalid result.");
      return GetCollection();
    }

    public WorkflowVariableCollection GetCollection()
    {
      var results = new List<WorkflowVariable>();

      results.AddRange(treeViewAdv.Root.Children
        .Where(n => (n.Tag as TagNode)?.Tag is WorkflowVariable)
        .SelectMany(n => Result(n.Tag as TagNode)));
      return new WorkflowVariableCollection(results);
    }


    /// <summary>
    /// Builds new record and table objects from the current child nodes, skipping add-rows, so
    /// moves and deletes in the tree are reflected. A simple variable is returned as the same
    /// instance.
    /// </summary>
    private static IEnumerable<WorkflowVariable> Result(TagNode node)
    {
      if ( node.Tag is RecordVariable recordVariable)
        yield return new RecordVariable(recordVariable.Name, node.Nodes.Where(n => (n as TagNode)?.Tag is WorkflowVariable).SelectMany(n => Result(n as TagNode)));
      else if (node.Tag is TableVariable tableVariable)
        yield return new TableVariable(tableVariable.Name, node.Nodes.Where(n => (n as TagNode)?.Tag is WorkflowVariable).SelectMany(n => Result(n as TagNode)));
      else
        yield return node.Tag as SimpleVariable;
    }

    private void AddSiblings(Node node, IEnumerable<WorkflowVariable> variables)
    {
      foreach (var v in variables)
      {
        // Renames the variable object itself when a sibling already shows its name, so the
        // passed-in instance changes too.
        v.Name = node.Nodes.UniqueName(v.Name, n => n.Text);
        var sibling = new TagNode(v.Name, c => !(c is AddVariableNodeControl)) {Tag = v};

        // A rename is accepted only for a valid name not shown by another sibling; otherwise the
        // text reverts to v.Name. If that revert raises TextChanged again, the equality check
        // returns at once.
        sibling.TextChanged += (a, b) =>
        {
          if (sibling.Text.Equals(v.Name))
            return;
          if (WorkflowVariable.IsValidName(sibling.Text)
            && !node.Nodes.Any(n => n != sibling && n.Text.Equals(sibling.Text)))
          {
            v.Name = sibling.Text;
          }
          else
          {
            sibling.Text = v.Name;
          }
        };

        if (v is RecordVariable recordV)
        {
          AddSiblings(sibling, recordV.Members.Values);
        }
        else if (v is TableVariable tableV)
        {
          AddSiblings(sibling, tableV.Members.Values);
        }
        else if (v is SimpleVariable)
        {
          //nothing to do
        }
        else
        {
          throw new NotImplementedException("Unrecognized variable type");
        }

        node.Nodes.Add(sibling);
      }

      // The add-row is the child with a null Tag; finding an existing one keeps repeated calls,
      // such as from the add handler, from adding a second.
      var addRowNode = node.Nodes.OfType<TagNode>().FirstOrDefault(n => n.Tag == null);

      if (addRowNode == null && _showNew)
      {
        addRowNode = new TagNode("", c => c is AddVariableNodeControl);
        addRowNode.AddVariableEvent += (s, e) =>
        {
          // The captured node is the level this add-row belongs to, so the new variable lands
          // among that level's siblings with a name unique against them.
          var name = node.Nodes.UniqueName(e.Name, n => n.Text);
          if (e is RecordVariable)
          {
            AddSiblings(node, new[] {new RecordVariable(name, Enumerable.Empty<WorkflowVariable>())});
          }
          else if (e is TableVariable)
          {
            AddSiblings(node, new[] {new TableVariable(name, Enumerable.Empty<WorkflowVariable>())});
          }
          else if (e is SimpleVariable)
          {
            AddSiblings(node, new[] {new SimpleVariable(name)});
          }

          this.Changed?.Invoke(this, EventArgs.Empty);
        };
        node.Nodes.Add(addRowNode);
      }

      // Removing and re-adding moves the add-row behind the siblings appended above, keeping it
      // last.
      if (addRowNode != null)
      {
        node.Nodes.Remove(addRowNode);
        node.Nodes.Add(addRowNode);
      }
    }

    public bool ValidateOutput()
    {
      // Checks every node at any depth, using the displayed text rather than the variable name;
      // unlike the rename handler, it also rejects reserved keywords.
      return treeViewAdv.AllNodes.Select(n => n.Tag).OfType<TagNode>().Where(t => t.Tag is WorkflowVariable).All(t => WorkflowVariable.IsValidName(t.Text) && !Engine.Scripting.FlowScriptExpression.IsReservedKeyword(t.Text));
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.treeViewAdv = new TreeViewAdv();
      this.SuspendLayout();
      this.treeViewAdv.BackColor = System.Drawing.SystemColors.Window;
      this.treeViewAdv.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.treeViewAdv.ColumnHeaderHeight = 0;
      this.treeViewAdv.Cursor = System.Windows.Forms.Cursors.Default;
      this.treeViewAdv.DefaultToolTipProvider = null;
      this.treeViewAdv.Dock = System.Windows.Forms.DockStyle.Fill;
      this.treeViewAdv.DragDropMarkColor = System.Drawing.Color.Black;
      this.treeViewAdv.FullRowSelectActiveColor = System.Drawing.SystemColors.Highlight;
      this.treeViewAdv.FullRowSelectInactiveColor = System.Drawing.Color.Empty;
      this.treeViewAdv.LineColor = System.Drawing.SystemColors.ControlDark;
      this.treeViewAdv.Location = new System.Drawing.Point(0, 0);
      this.treeViewAdv.Model = null;
      this.treeViewAdv.Name = "treeViewAdv";
      this.treeViewAdv.NodeFilter = null;
      this.treeViewAdv.SelectedNode = null;
      this.treeViewAdv.Size = new System.Drawing.Size(307, 270);
      this.treeViewAdv.TabIndex = 1;
      this.treeViewAdv.Text = "treeViewAdv1";
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.treeViewAdv);
      this.Name = "VariableTreeEditorControl";
      this.Size = new System.Drawing.Size(307, 270);
      this.ResumeLayout(false);
    }

    private static bool IsAncestorOf(TreeNodeAdv ancestor, TreeNodeAdv node)
    {
      for (var p = node.Parent; p != null; p = p.Parent)
        if (p == ancestor)
          return true;
      return false;
    }

    private void TreeViewAdv_DragDrop(object s, DragEventArgs e)
    {
      if (!e.Data.GetDataPresent(typeof(TreeNodeAdv[])))
        return;

      var destinationNode = treeViewAdv.GetNodeAt(treeViewAdv.PointToClient(new Point(e.X, e.Y)));

      var nodes = (e.Data.GetData(typeof(TreeNodeAdv[])) as TreeNodeAdv[]);

      if (nodes == null || destinationNode == null)
        return;
    
      // Dropped nodes are inserted just before the trailing add-row, so it stays last, or at the
      // end when there is no add-row.
      if ((destinationNode.Tag as TagNode)?.Tag is RecordVariable || (destinationNode.Tag as TagNode)?.Tag is TableVariable)
      {
        foreach (var nod in nodes)
        {
          // Skipping the destination itself and any node that holds it avoids removing a node and
          // inserting it into its own children.
          if (nod != destinationNode && !IsAncestorOf(nod, destinationNode))
          {
            (nod.Tag as Node)?.Parent.Nodes.Remove((Node) nod.Tag);
            var destNodes = (destinationNode.Tag as Node).Nodes;
            // Example: a record with three members and an add-row has Count 4, so the node goes to
            // index 3, just before the add-row; with no add-row, index 3 is the end.
            destNodes.Insert(destNodes.Count - (destNodes.OfType<TagNode>().Any(n => n.Tag == null) ? 1 : 0), nod.Tag as Node);
            this.Changed?.Invoke(this, EventArgs.Empty);
          }
        }
      }
    }
  }
}
