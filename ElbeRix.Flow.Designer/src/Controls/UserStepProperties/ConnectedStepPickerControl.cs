/*
 * Shows a drop-down tree of connected steps, each with its image, and hands the picked step to a
 * callback. Bind rebuilds the nodes and image list, preselects the step whose ArrowId matches the
 * given selection, and only then stores the callback that Combo_SelectedNodeChanged invokes on
 * each selection change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Designer.Controls.UserStepProperties
{
  public class ConnectedStepInfo
  {
    public ConnectedStepInfo(string arrowId, string stepName, Lazy<Bitmap> stepImage)
    {
      ArrowId = arrowId;
      StepName = stepName;
      Image = stepImage;
    }

    public string ArrowId { get; }
    public string StepName { get; }
    public Lazy<Bitmap> Image { get; }

    public override string ToString()
    {
      return StepName;
    }
  }

  public class ConnectedStepPickerControl : UserControl 
  {
    private System.ComponentModel.IContainer components;
    private ComboTreeBox combo;
    /// <summary>
    /// Starts as a no-op so a selection change before the first Bind has something to call.
    /// </summary>
    private Action<IMaybe<ConnectedStepInfo>> _selectionChanged = _ => { };

    public ConnectedStepPickerControl()
    {
      InitializeComponent();

      combo.SelectedNodeChanged += this.Combo_SelectedNodeChanged;

    }

    public void Bind(IReadOnlyCollection<ConnectedStepInfo> steps, IMaybe<ConnectedStepInfo> selection, Action<IMaybe<ConnectedStepInfo>> selectionChanged)
    {
      combo.Nodes.Clear();
      combo.Images = new ImageList();
      // Images and nodes come from the same sequence, so node i's ImageIndex points at step i's
      // bitmap; reading Value here loads every lazy image at bind time.
      combo.Images.Images.AddRange(steps.Select(s => s.Image.Value).ToArray());
      combo.Nodes.AddRange(steps.Select((s, i) => new ComboTreeNode(s.StepName) { ImageIndex = i, Tag = s }).ToArray());
      // Matches by ArrowId rather than by reference; if nothing matches, SelectedNode is set to
      // null.
      if(selection.TryGetValue(out var selectedStep))
        combo.SelectedNode = combo.Nodes.FirstOrDefault(n => (n.Tag as ConnectedStepInfo)?.ArrowId == selectedStep.ArrowId);

      _selectionChanged = selectionChanged;
    }
    
    private void Combo_SelectedNodeChanged(object sender, EventArgs e)
    {
      // Passes an empty value when no node is selected or its Tag is not a ConnectedStepInfo.
      _selectionChanged(Actually.IfNotNull(combo.SelectedNode?.Tag as ConnectedStepInfo));
    }

 
     protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      
      base.Dispose(disposing);
    }

#region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.combo = new ComboTreeBox();
      this.SuspendLayout();

      this.combo.AllWhite = true;
      this.combo.Dock = DockStyle.Fill;
      this.combo.DroppedDown = false;
      this.combo.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
      this.combo.Location = new Point(0, 0);
      this.combo.Name = "combo";
      this.combo.NullValue = "None";
      this.combo.SelectedNode = null;
      this.combo.Size = new Size(76, 24);
      this.combo.TabIndex = 0;

      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.combo);
      this.Name = "ConnectedStepPickerControl";
      this.Size = new Size(76, 24);
      this.ResumeLayout(false);
    }
    

#endregion
  }
}
