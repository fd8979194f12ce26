/*
 * A WinForms editor row for one connector input parameter that lets the user choose how its
 * runtime value is supplied: a variable mapping, an iterator member, a constant, not set, or a
 * connector configuration reference. Bind must run first; it stores the InputParameterDescription,
 * builds the editors that depend on the parameter's type and scope, extends the split button's
 * menu, and shows the editor that matches RuntimeValue.Mode. Menu clicks switch RuntimeValue.Mode
 * and swap the editor in typeControlPanel through ShowControl, which also sets the button image
 * and focus. Edits flow back into RuntimeValue through UpdateValue or VariableReferenceChanged.
 * When focus leaves, a read-only label shows a text summary of the stored value.
 */
using ElbeRix.Controls;
using ElbeRix.Controls.TypeControls;
using ElbeRix.Controls.TypeControls.SimpleTypes;
using ElbeRix.Controls.Variable;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Connector.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Resource.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Flow.ApiConnector.UI
{
    /// <summary>
    /// Two panels fill the same area and take turns being visible: panelWhileNotActive holds the
    /// summary label, and panelWhileActive holds the split button and the current editor. Entering
    /// the control or clicking the label shows the active panel, and leaving it refreshes the label
    /// and swaps back.
    /// </summary>
    public class ApiConnectorTypeOrScriptControl : UserControl
    {
        /// <summary>
        /// These are shared by all instances and loaded once by the static constructor. Each mode
        /// uses its image both for its menu item and for the split button face.
        /// </summary>
        private static readonly Image variableImage;
        private static readonly Image iteratorImage;
        private static readonly Image constantImage;
        private static readonly Image notSetImage;
        private static readonly Image referenceImage;

        /// <summary>
        /// The ITypeControl currently hosted in typeControlPanel, or null after ShowControl(null);
        /// FocusVisibleControl and SetTypeButtonImage read it.
        /// </summary>
        private ITypeControl visibleControl;
        private readonly TypeControl typeControl;
        private readonly EmptyOrDefaultControl emptyControl;
        /// <summary>
        /// Created in Bind, so it stays null until Bind has run; RebindVariableSpace depends on it.
        /// </summary>
        private VariableBrowserWrapper browserControl;
        /// <summary>
        /// Set only when Bind gets a non-null scope for a List parameter and the scope's members
        /// resolve; otherwise it stays null, which the Iterator restore path checks for.
        /// </summary>
        private VariableBrowserWrapper iteratorBrowserControl;
        /// <summary>
        /// Null unless the parameter can be a configuration reference; showing it while null just
        /// clears visibleControl.
        /// </summary>
        private ConnectorConfigReferenceControl referenceControl;
        /// <summary>
        /// Created only for types carrying FlagsAttribute, and when present it replaces typeControl
        /// as the constant editor.
        /// </summary>
        private FlaggedEnumControl flaggedEnumControl;

        private IContainer components;
        private wyDay.Controls.SplitButton typeButton;
        private Panel typeControlPanel;
        private Panel panelWhileNotActive;
        private Panel panelWhileActive;
        private Label labelCurrentValue;

        static ApiConnectorTypeOrScriptControl()
        {
            variableImage = NcResources.Letter_V;
            iteratorImage = NcResources.Letter_I;
            constantImage = NcResources.Letter_C;
            notSetImage = NcResources.Letter_N;
            referenceImage = NcResources.Letter_R;
        }

        /// <summary>
        /// Builds the split button menu in the order Variable, Constant, Not set. Bind later
        /// inserts Iterator at position 1 and appends the reference item, so the positions Bind
        /// uses depend on this order. The click handlers dereference InputParameter, which only
        /// Bind sets.
        /// </summary>
        public ApiConnectorTypeOrScriptControl()
        {
            this.InitializeComponent();

            this.typeControl = new TypeControl()
            {
                BorderStyle = System.Windows.Forms.BorderStyle.None
            };

            // Starts disabled, so it stands for the not-set state instead of taking input.
            this.emptyControl = new EmptyOrDefaultControl()
            {
                BorderStyle = System.Windows.Forms.BorderStyle.None,
                Enabled = false
            };

            this.typeButton.SplitMenuStrip = new ContextMenuStrip();

            ToolStripMenuItem variableMenuItem =
                new ToolStripMenuItem()
                {
                    Image = variableImage,
                    Text = "Variable"
                };
            variableMenuItem.Click += variableItem_Click;

            this.typeButton.SplitMenuStrip.Items.Add(variableMenuItem);

            ToolStripMenuItem constantMenuItem =
                new ToolStripMenuItem()
                {
                    Image = constantImage,
                    Text = "Constant"
                };
            constantMenuItem.Click += constantItem_Click;
            this.typeButton.SplitMenuStrip.Items.Add(constantMenuItem);

            ToolStripMenuItem emptyMenuItem =
                new ToolStripMenuItem()
                {
                    Image = notSetImage,
                    Text = "Not set"
                };
            emptyMenuItem.Click += emptyItem_Click;
            this.typeButton.SplitMenuStrip.Items.Add(emptyMenuItem);

            // Tabbing onto the split button passes focus on to the hosted editor.
            this.typeButton.Enter += this.typeButton_Enter;
        }

        private void typeButton_Enter(object sender, EventArgs e)
        {
            this.FocusVisibleControl();
        }


        /// <summary>
        /// Each menu handler first records the new mode on the runtime value and then swaps the
        /// editor; the stored value and mapping expression are left as they were.
        /// </summary>
        private void variableItem_Click(object sender, EventArgs e)
        {
            this.InputParameter.RuntimeValue.Mode = RuntimeMode.Mapping;
            this.ShowControl(this.browserControl);
        }

        private void iteratorItem_Click(object sender, EventArgs e)
        {
            this.InputParameter.RuntimeValue.Mode = RuntimeMode.Iterator;
            this.ShowControl(this.iteratorBrowserControl);
        }

        /// <summary>
        /// Flag enums are edited with the checklist popup rather than with the single-value type
        /// control.
        /// </summary>
        private void constantItem_Click(object sender, EventArgs e)
        {
            this.InputParameter.RuntimeValue.Mode = RuntimeMode.Constant;

            if (this.flaggedEnumControl != null)
            {
                this.ShowControl(this.flaggedEnumControl);
                return;
            }

            this.ShowControl(this.typeControl);
        }
        private void emptyItem_Click(object sender, EventArgs e)
        {
            this.InputParameter.RuntimeValue.Mode = RuntimeMode.NotSet;
            this.ShowControl(this.emptyControl);
        }

        private void refItem_Click(object sender, EventArgs e)
        {
            this.InputParameter.RuntimeValue.Mode = RuntimeMode.ConnectorConfigReference;
            this.ShowControl(this.referenceControl);
        }

        /// <summary>
        /// Throws ArgumentNullException for a null parameter. If DotNetType is still null after the
        /// name is reassigned to itself, object is used, so the later type checks and control
        /// binding always have a type.
        /// </summary>
        public void Bind(InputParameterDescription inputParameter, IVariableSpace variableSpace, VariableUsage scope)
        {
            this.InputParameter = inputParameter ?? throw new ArgumentNullException(nameof(inputParameter));

            if (this.InputParameter.DotNetType == null)
            {
                this.InputParameter.DotNetTypeName = this.InputParameter.DotNetTypeName;
            }

            if (this.InputParameter.DotNetType == null)
            {
                this.InputParameter.DotNetType = typeof(object);
            }

            this.Scope = scope;

            // Any type carrying FlagsAttribute gets the checklist editor, which the Constant paths
            // then prefer.
            if (Attribute.GetCustomAttribute(this.InputParameter.DotNetType, typeof(FlagsAttribute)) != null)
            {
                this.flaggedEnumControl = new FlaggedEnumControl(inputParameter);
            }

            // Wired to VariableReferenceChanged, so choosing a variable writes the mapping
            // expression straight into the runtime value.
            this.browserControl = new VariableBrowserWrapper(variableSpace, this.InputParameter, this.VariableReferenceChanged);


            // Iterator mode is offered only for list parameters inside a scope.
            if (scope != null && this.InputParameter.Type == WorkflowVariable.VariableType.List)
            {
                // The scope variable is resolved in the variable space, and its complex members
                // become the choices for the iterator browser. Any failure is swallowed, leaving
                // no Iterator menu item and iteratorBrowserControl null, so a saved Iterator mode
                // later falls back to the empty control.
                try
                {
                    WorkflowVariableCollection scopeCollection = new WorkflowVariableCollection(scope.ResolveVariable(variableSpace).AsComplex().Members.Keys);
                    this.iteratorBrowserControl = new VariableBrowserWrapper(scopeCollection, this.InputParameter, this.VariableReferenceChanged);

                    ToolStripMenuItem iteratorMenuItem =
                        new ToolStripMenuItem()
                        {
                            Image = iteratorImage,
                            Text = "Iterator"
                        };
                    iteratorMenuItem.Click += iteratorItem_Click;

                    // Position 1 puts Iterator directly after Variable and ahead of Constant.
                    this.typeButton.SplitMenuStrip.Items.Insert(1, iteratorMenuItem);
                }
                catch
                {
                }
            }

            if (this.InputParameter.CanBeConfigurationReference)
            {
                this.referenceControl = new ConnectorConfigReferenceControl();

                ToolStripMenuItem refMenuItem =
                    new ToolStripMenuItem()
                    {
                        Image = referenceImage,
                        Text = "Reference to connector configuration"
                    };
                refMenuItem.Click += refItem_Click;
                this.typeButton.SplitMenuStrip.Items.Add(refMenuItem);
            }
            
            this.BindTypeAndEmptyControl();
            // The subscription rebinds the type and empty editors whenever the parameter's allowed
            // values change.
            this.InputParameter.AllowedValuesChanged += BindTypeAndEmptyControl;

            // Fills the summary label from the stored mode before any editor is chosen.
            this.UpdateDisplayedText();
            // When the bound type control renders as a plain string box but the parameter's type
            // is not string, the Constant item is removed. The decrement keeps the loop on the
            // item that slides into the freed slot. In every string-box case, password masking
            // follows IsProtected.
            if (this.typeControl?.Instance?.Controls[0] is StringControl stringControl)
            {
                if (inputParameter.DotNetType != typeof(string))
                {
                    for (int i = 0; i < this.typeButton.SplitMenuStrip.Items.Count; i++)
                    {
                        if (this.typeButton.SplitMenuStrip.Items[i].Text == "Constant")
                        {
                            this.typeButton.SplitMenuStrip.Items.RemoveAt(i--);
                        }
                    }
                }

                stringControl.IsPassword = inputParameter.IsProtected;
            }

            // Hides whatever item sits at position 2 after the earlier insertions and removals.
            // With Variable, Constant, Not set, that is Not set; with Iterator inserted at 1, it
            // is Constant.
            if (this.InputParameter.DotNetType.IsEnum)
            {
                this.typeButton.SplitMenuStrip.Items[2].Visible = false; 
            }

            // Restores the editor for the saved mode and silently loads the saved value or mapping
            // expression into it.
            switch (this.InputParameter.RuntimeValue.Mode)
            {
                case RuntimeMode.NotSet:
                    this.ShowControl(this.emptyControl);
                    break;

                case RuntimeMode.Constant:
                    // If the saved constant cannot be loaded into the type control, the empty
                    // control is shown instead, while Mode stays Constant.
                    try
                    {
                        if (this.flaggedEnumControl != null)
                        {
                            this.ShowControl(this.flaggedEnumControl);
                        }
                        else
                        {
                            this.typeControl.SetValue(this.InputParameter.RuntimeValue.Value, true);
                            this.ShowControl(this.typeControl);
                        }
                    }
                    catch
                    {
                        this.ShowControl(this.emptyControl);
                    }
                    break;

                // Both browsers are loaded with the saved expression. Without a scope or an
                // iterator browser, the empty control is shown instead.
                case RuntimeMode.Iterator:
                    if (this.Scope != null && this.iteratorBrowserControl != null)
                    {
                        if (!string.IsNullOrEmpty(this.InputParameter.RuntimeValue.MappingExpression))
                        {
                            this.browserControl.SetValue(this.InputParameter.RuntimeValue.MappingExpression, true);
                            this.iteratorBrowserControl.SetValue(this.InputParameter.RuntimeValue.MappingExpression, true);
                        }

                        this.ShowControl(this.iteratorBrowserControl);
                    }
                    else
                    {
                        this.ShowControl(this.emptyControl);
                    }
                    break;

                case RuntimeMode.Mapping:
                    if (!string.IsNullOrEmpty(this.InputParameter.RuntimeValue.MappingExpression))
                    {
                        this.browserControl.SetValue(this.InputParameter.RuntimeValue.MappingExpression, true);
                    }
                    this.ShowControl(this.browserControl);
                    break;

                // Shows nothing when referenceControl is null, since ShowControl(null) only clears
                // visibleControl.
                case RuntimeMode.ConnectorConfigReference:
                    this.ShowControl(this.referenceControl);
                    break;

                default:
                    this.ShowControl(this.emptyControl);
                    break;
            }
        }

        /// <summary>
        /// Set in Bind; UpdateDisplayedText uses it to prefix iterator expressions and to flag an
        /// iterator that has no scope.
        /// </summary>
        private VariableUsage Scope { get; set; }

        /// <summary>
        /// Builds the dropdown list from the parameter's AllowedValues when that list is non-empty,
        /// and replaces it with the enum's member names for enum types. A non-empty list binds the
        /// type control as an Enum chooser whose keys and labels are the same strings, so duplicate
        /// strings make ToDictionary throw ArgumentException. Otherwise the control is bound to the
        /// parameter type with nullable types unwrapped, so int? binds as int.
        /// </summary>
        private void BindTypeAndEmptyControl()
        {
            List<string> allowedValues = new List<string>();
            if (this.InputParameter.AllowedValues?.Length > 0)
            {
                allowedValues = new List<string>(this.InputParameter.AllowedValues ?? Enumerable.Empty<string>());
            }

            if (this.InputParameter.DotNetType.IsEnum)
            {
                allowedValues = new List<string>(Enum.GetNames(this.InputParameter.DotNetType));
            }

            if(allowedValues.Count > 0)
            {
                this.typeControl.Bind(typeof(Enum),
                                      allowedValues.ToDictionary(kv => (object)kv, kv => kv),
                                      this.UpdateValue,
                                      this.InputParameter.AllowLeadingZero);
            }
            else
            {
                var paramType = this.InputParameter.DotNetType;
                if (paramType.IsGenericType && paramType.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    paramType = Nullable.GetUnderlyingType(paramType);
                }

                this.typeControl.Bind(paramType,
                    allowedValues.ToDictionary(kv => (object)kv, kv => kv),
                    this.UpdateValue,
                    this.InputParameter.AllowLeadingZero);
            }
            
            // The empty control gets the original, possibly nullable, type with the same list.
            this.emptyControl.Bind(this.InputParameter.DotNetType, allowedValues, this.UpdateValue);
        }

        /// <summary>
        /// Acts only for a VariableBrowserControl that has a selection. The usage is wrapped in
        /// braces, so Customer.Name becomes {Customer.Name}, the form that
        /// VariableBrowserWrapper.SetValue strips off again.
        /// </summary>
        private void VariableReferenceChanged(object sender, EventArgs eventArgs)
        {
            if (sender is VariableBrowserControl vbc && vbc.VariableUsage != null)
            {
                this.InputParameter.RuntimeValue.MappingExpression = "{" + vbc.VariableUsage?.ToString() + "}";
            }
        }

        /// <summary>
        /// Only the main browser is rebound; the iterator browser keeps the members it was built
        /// with. Bind must have run first.
        /// </summary>
        public void RebindVariableSpace(IVariableSpace variableSpace)
        {
            this.browserControl.ReassignVariableSpace(variableSpace);
        }

        /// <summary>
        /// Callback from the type and empty controls. Nothing is stored in NotSet mode or for the
        /// EmptyOrDefaultValue marker, and null clears the value. A value of another type is
        /// converted to the parameter type: nullable targets to their underlying type, enums by
        /// case-insensitive name, and everything else through Convert.ChangeType.
        /// </summary>
        private void UpdateValue(object value, bool isScriptValue)
        {
            if (this.InputParameter.RuntimeValue.Mode == RuntimeMode.NotSet || value is EmptyOrDefaultValue)
            {
                return;
            }

            if (value == null)
            {
                this.InputParameter.RuntimeValue.Value = null;
            }
            else
            {
                if (value.GetType() != this.InputParameter.DotNetType)
                {
                    if (this.InputParameter.DotNetType.IsGenericType && this.InputParameter.DotNetType.GetGenericTypeDefinition() == typeof(Nullable<>))
                    {

                        object nullableVal = Convert.ChangeType(value, Nullable.GetUnderlyingType(this.InputParameter.DotNetType));
                        this.InputParameter.RuntimeValue.Value = nullableVal;
                    }
                    else if (this.InputParameter.DotNetType.IsEnum)
                    {
                        // For example, "read" parses to a member named Read if the enum has one,
                        // while an unknown name throws.
                        this.InputParameter.RuntimeValue.Value = Enum.Parse(this.InputParameter.DotNetType, value.ToString(), true);
                    }
                    else
                    {

                        object changedTypeValue = Convert.ChangeType(value, this.InputParameter.DotNetType);
                        // The conversion still runs first, so an unconvertible value throws even
                        // here. Its result is then replaced by the raw value, so "007" for an int
                        // parameter is stored as "007", not 7.
                        if (this.InputParameter.AllowLeadingZero)
                        {
                            changedTypeValue = value;
                        }
                        this.InputParameter.RuntimeValue.Value = changedTypeValue;

                    }
                }
                else
                {
                    this.InputParameter.RuntimeValue.Value = value;
                }
            }
        }

        /// <summary>
        /// Replaces the single editor in typeControlPanel, makes it fill the panel, and removes the
        /// border of a lone child. A null control only clears visibleControl and leaves the panel's
        /// current content in place.
        /// </summary>
        private void ShowControl(ITypeControl control)
        {
            if (control == null)
            {
                this.visibleControl = null;
                return;
            }

            this.visibleControl = control;
            this.typeControlPanel.Controls.Clear();
            this.typeControlPanel.Controls.Add(this.visibleControl.Instance);
            this.visibleControl.Instance.Dock = DockStyle.Fill;

            // A lone child is centered vertically through top padding: a panel height of 40 and a
            // child height of 26 give (40 - 26) / 2 = 7.
            if (this.visibleControl.Instance.Controls.Count == 1)
            {
                Control childCtrl = this.visibleControl.Instance.Controls[0];

                // Reflection lets any child type that has a BorderStyle property lose its border.
                var borderProp = childCtrl.GetType().GetProperty("BorderStyle");
                if (borderProp != null)
                {
                    borderProp.SetValue(childCtrl, BorderStyle.None);
                }

                this.typeControlPanel.Padding = new Padding(3, (this.typeControlPanel.Height - childCtrl.Height) / 2, 0, 0);
            }
            else if (control != this.flaggedEnumControl)
            {
                // The flag-enum panel has two children and keeps whatever padding was set before.
                this.typeControlPanel.Padding = new Padding(3);
            }

            // The image is updated before focus moves to the new editor.
            this.SetTypeButtonImage();

            this.FocusVisibleControl();
            
        }

        /// <summary>
        /// The iterator browser is tested first because it is also a VariableBrowserWrapper and
        /// would otherwise get the variable image. Later checks do not return, so the last matching
        /// type wins, and with a null visibleControl nothing matches and the image stays as it was.
        /// </summary>
        private void SetTypeButtonImage()
        {
            if (this.visibleControl == this.iteratorBrowserControl)
            {
                this.typeButton.Image = ApiConnectorTypeOrScriptControl.iteratorImage;
                return;
            }
            if (this.visibleControl is VariableBrowserWrapper)
            {
                this.typeButton.Image = ApiConnectorTypeOrScriptControl.variableImage;
            }
            if (this.visibleControl is ScriptControl)
            {
                this.typeButton.Image = ApiConnectorTypeOrScriptControl.variableImage;
            }
            if (this.visibleControl is TypeControl)
            {
                this.typeButton.Image = ApiConnectorTypeOrScriptControl.constantImage;
            }
            if (this.visibleControl is FlaggedEnumControl)
            {
                this.typeButton.Image = ApiConnectorTypeOrScriptControl.constantImage;
            }
            if (this.visibleControl is EmptyOrDefaultControl)
            {
                this.typeButton.Image = ApiConnectorTypeOrScriptControl.notSetImage;
            }
            if (this.visibleControl is ConnectorConfigReferenceControl)
            {
                this.typeButton.Image = ApiConnectorTypeOrScriptControl.referenceImage;
            }
        }

        private void FocusVisibleControl()
        {
            if (this.visibleControl != null)
            {
                this.visibleControl.SetFocus();
            }
        }

        /// <summary>
        /// Bound to the Leave event of both the active panel and the whole control; it refreshes
        /// the summary before showing it.
        /// </summary>
        private void panelWhileActive_Leave(object sender, EventArgs e)
        {
            this.panelWhileActive.Visible = false;
            this.UpdateDisplayedText();
            this.panelWhileNotActive.Visible = true;
        }

        /// <summary>
        /// Resets the label to regular black text first, so styles from an earlier mode do not
        /// carry over. It then returns with the label unchanged if no parameter is bound yet, for
        /// example when focus leaves before Bind.
        /// </summary>
        private void UpdateDisplayedText()
        {
            Font originalFont = this.labelCurrentValue.Font;
            this.labelCurrentValue.Font = new Font(originalFont.FontFamily, originalFont.Size, FontStyle.Regular);
            this.labelCurrentValue.ForeColor = Color.Black;

            if (this.InputParameter == null || this.InputParameter.RuntimeValue == null)
            {
                return;
            }

            switch (this.InputParameter.RuntimeValue.Mode)
            {
                case RuntimeMode.Mapping:
                    this.labelCurrentValue.Text = this.InputParameter.RuntimeValue.MappingExpression ?? string.Empty;
                    break;

                // Joins the scope and the member expression. If the scope prints as Orders and the
                // expression is {Item.Id}, Trim('{') drops the leading brace and the label reads
                // {Orders.Item.Id}. Without a scope, the mode is reported in red as invalid.
                case RuntimeMode.Iterator:
                    if (this.Scope == null)
                    {
                        this.labelCurrentValue.ForeColor = Color.Red;
                        this.labelCurrentValue.Text = "Invalid iterator for mapping";
                    }
                    else
                    {
                        this.labelCurrentValue.Text = "{" + this.Scope.ToString() + "." + this.InputParameter.RuntimeValue.MappingExpression?.Trim('{');
                    }
                    break;

                case RuntimeMode.NotSet:
                    this.labelCurrentValue.Text = "Not set";
                    this.labelCurrentValue.Font = new Font(originalFont.FontFamily, originalFont.Size, FontStyle.Italic);
                    break;

                // Protected values show 5 to 24 bullets with a fresh random length on each
                // refresh, so the label does not reveal the value's length.
                case RuntimeMode.Constant:
                    this.labelCurrentValue.Text = this.InputParameter.IsProtected
                        ? "".PadLeft(new Random().Next(5, 25), '•')
                        : this.InputParameter.RuntimeValue.Value?.ToString() ?? string.Empty;
                    break;

                case RuntimeMode.ConnectorConfigReference:
                    this.labelCurrentValue.Font = new Font(originalFont.FontFamily, originalFont.Size, FontStyle.Italic | FontStyle.Bold);
                    this.labelCurrentValue.Text = "Specified in connector configuration";
                    break;
            }
        }

        /// <summary>
        /// Bound to the label's Click and Enter events and to the control's Enter event. The
        /// control takes focus before the editor, so the hosted editor ends up with it.
        /// </summary>
        private void textBoxContainerCurrentValue_Enter(object sender, EventArgs e)
        {
            this.panelWhileActive.Visible = true;
            this.panelWhileNotActive.Visible = false;
            this.Focus();
            this.FocusVisibleControl();
        }

        /// <summary>
        /// Set only by Bind and null before then.
        /// </summary>
        private InputParameterDescription InputParameter { get; set; }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ApiConnectorTypeOrScriptControl));
            this.typeControlPanel = new System.Windows.Forms.Panel();
            this.typeButton = new wyDay.Controls.SplitButton();
            this.panelWhileNotActive = new System.Windows.Forms.Panel();
            this.labelCurrentValue = new System.Windows.Forms.Label();
            this.panelWhileActive = new System.Windows.Forms.Panel();
            this.panelWhileNotActive.SuspendLayout();
            this.panelWhileActive.SuspendLayout();
            this.SuspendLayout();
            // 
            // typeControlPanel
            // 
            this.typeControlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.typeControlPanel.Location = new System.Drawing.Point(80, 0);
            this.typeControlPanel.Margin = new System.Windows.Forms.Padding(0);
            this.typeControlPanel.Name = "typeControlPanel";
            this.typeControlPanel.Padding = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.typeControlPanel.Size = new System.Drawing.Size(668, 40);
            this.typeControlPanel.TabIndex = 2;
            // 
            // typeButton
            // 
            this.typeButton.AutoSize = true;
            this.typeButton.BackColor = System.Drawing.Color.White;
            this.typeButton.Dock = System.Windows.Forms.DockStyle.Left;
            this.typeButton.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.typeButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.MediumTurquoise;
            this.typeButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.PaleTurquoise;
            this.typeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.typeButton.Image = ((System.Drawing.Image)(resources.GetObject("typeButton.Image")));
            this.typeButton.Location = new System.Drawing.Point(0, 0);
            this.typeButton.Margin = new System.Windows.Forms.Padding(6);
            this.typeButton.Name = "typeButton";
            this.typeButton.Size = new System.Drawing.Size(80, 40);
            this.typeButton.TabIndex = 1;
            this.typeButton.UseVisualStyleBackColor = false;
            // 
            // panelWhileNotActive
            // 
            this.panelWhileNotActive.BackColor = System.Drawing.Color.White;
            this.panelWhileNotActive.Controls.Add(this.labelCurrentValue);
            this.panelWhileNotActive.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelWhileNotActive.Location = new System.Drawing.Point(0, 0);
            this.panelWhileNotActive.Margin = new System.Windows.Forms.Padding(0);
            this.panelWhileNotActive.Name = "panelWhileNotActive";
            this.panelWhileNotActive.Size = new System.Drawing.Size(748, 40);
            this.panelWhileNotActive.TabIndex = 3;
            // 
            // labelCurrentValue
            // 
            this.labelCurrentValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelCurrentValue.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.labelCurrentValue.Location = new System.Drawing.Point(0, 0);
            this.labelCurrentValue.Name = "labelCurrentValue";
            this.labelCurrentValue.Size = new System.Drawing.Size(748, 40);
            this.labelCurrentValue.TabIndex = 1;
            this.labelCurrentValue.Text = "label1";
            this.labelCurrentValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelCurrentValue.Click += new System.EventHandler(this.textBoxContainerCurrentValue_Enter);
            this.labelCurrentValue.Enter += new System.EventHandler(this.textBoxContainerCurrentValue_Enter);
            // 
            // panelWhileActive
            // 
            this.panelWhileActive.Controls.Add(this.typeControlPanel);
            this.panelWhileActive.Controls.Add(this.typeButton);
            this.panelWhileActive.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelWhileActive.Location = new System.Drawing.Point(0, 0);
            this.panelWhileActive.Margin = new System.Windows.Forms.Padding(0);
            this.panelWhileActive.Name = "panelWhileActive";
            this.panelWhileActive.Size = new System.Drawing.Size(748, 40);
            this.panelWhileActive.TabIndex = 1;
            this.panelWhileActive.Visible = false;
            this.panelWhileActive.Leave += new System.EventHandler(this.panelWhileActive_Leave);
            // 
            // ApiConnectorTypeOrScriptControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelWhileActive);
            this.Controls.Add(this.panelWhileNotActive);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ApiConnectorTypeOrScriptControl";
            this.Size = new System.Drawing.Size(748, 40);
            this.Enter += new System.EventHandler(this.textBoxContainerCurrentValue_Enter);
            this.Leave += new System.EventHandler(this.panelWhileActive_Leave);
            this.panelWhileNotActive.ResumeLayout(false);
            this.panelWhileActive.ResumeLayout(false);
            this.panelWhileActive.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Stands in as the editor for reference mode, where there is nothing to edit. Each read of
        /// Instance builds a new Label.
        /// </summary>
        private class ConnectorConfigReferenceControl : ITypeControl
        {
            public void SetValue(object currentValue, bool silent)
            {
            }

            public void SetFocus()
            {
            }

            public Control Instance
            {
                get
                {
                    return new Label()
                    {
                        Dock = DockStyle.Fill,
                        Text = "Specified in connector configuration",
                        Font = new Font("Segoe UI", 8.25F, FontStyle.Bold | FontStyle.Italic)
                    };
                }
            }
        }

        /// <summary>
        /// Adapts a VariableBrowserControl to ITypeControl, restricted to the parameter's variable
        /// type. It keeps the variable space so later SetValue calls can rebind against it.
        /// </summary>
        private class VariableBrowserWrapper : ITypeControl
        {
            private readonly VariableBrowserControl browserControl;
            private readonly WorkflowVariable.VariableType variableType;

            private IVariableSpace variableSpace;

            public VariableBrowserWrapper(IVariableSpace variableSpace, InputParameterDescription inputParameter, EventHandler variableReferenceChanged)
            {
                this.variableSpace = variableSpace;

                this.browserControl = new VariableBrowserControl();
                this.browserControl.Bind(variableSpace, null, false, inputParameter.Type);
                this.variableType = inputParameter.Type;

                this.browserControl.VariableReferenceChanged += variableReferenceChanged;
            }

            /// <summary>
            /// Rebinding passes the current VariableUsage, so the selection survives the change of
            /// space.
            /// </summary>
            public void ReassignVariableSpace(IVariableSpace variableSpace)
            {
                this.variableSpace = variableSpace;
                this.browserControl.Bind(this.variableSpace, this.browserControl.VariableUsage, false, this.variableType);
            }

            /// <summary>
            /// Strips all leading and trailing braces before parsing, so {Customer.Name} becomes
            /// Customer.Name. A null value would throw on ToString.
            /// </summary>
            public void SetValue(object currentValue, bool silent)
            {
                this.browserControl.Bind(this.variableSpace, VariableUsage.Parse(currentValue.ToString().Trim('{', '}'), this.variableType), false, this.variableType);
            }

            public void SetFocus()
            {
                this.browserControl.Focus();
            }

            public Control Instance
            {
                get { return this.browserControl; }
            }
        }

        /// <summary>
        /// Constant editor for flag enums: a panel shows the current value as text, next to an EDIT
        /// button that opens a checklist popup. It reads and writes RuntimeValue directly instead
        /// of going through UpdateValue.
        /// </summary>
        private class FlaggedEnumControl : ITypeControl
        {
            private readonly InputParameterDescription inputParameterDescription;
            private readonly Panel panel;
            private readonly Label label;

            public FlaggedEnumControl(InputParameterDescription inputParameterDescription)
            {
                this.inputParameterDescription = inputParameterDescription;

                this.panel = new Panel()
                {
                    BackColor = Color.White,
                    Height = 26
                };

                this.label = new Label()
                {
                    Font = new Font("Segoe UI", 6.75F, FontStyle.Bold, GraphicsUnit.Point, 0),
                    ForeColor = Color.Gray,
                    Dock = DockStyle.Fill,
                    AutoSize = false,
                    TextAlign = ContentAlignment.MiddleLeft,
                    Text = this.inputParameterDescription.RuntimeValue.Value?.ToString() ?? string.Empty
                };

                TextOnlyButton editTextButton = this.GetTextOnlyButton();

                this.panel.Controls.Add(this.label);
                this.panel.Controls.Add(editTextButton);

                editTextButton.Click += this.OnEditButtonClick;
            }

            /// <summary>
            /// Builds a fresh popup on each click. The current values come from the stored value's
            /// text split on commas, so "Read, Write" yields Read and Write, which start checked.
            /// </summary>
            private void OnEditButtonClick(object sender, EventArgs args)
            {
                CheckedListBox checkedList = new CheckedListBox()
                {
                    Margin = Padding.Empty,
                    CheckOnClick = true,
                    Dock = DockStyle.Fill
                };

                string[] currentValues = new string[] { };
                if (this.inputParameterDescription.RuntimeValue.Value != null)
                {
                    currentValues = this.inputParameterDescription.RuntimeValue.Value.ToString().Split(',').Select(s => s.Trim()).ToArray();
                }

                foreach (var item in Enum.GetNames(this.inputParameterDescription.DotNetType))
                {
                    checkedList.Items.Add(item, currentValues.Contains(item));
                }

                Form form = new Form()
                {
                    FormBorderStyle = FormBorderStyle.FixedSingle,
                    StartPosition = FormStartPosition.Manual,
                    ShowInTaskbar = false,
                    ControlBox = false,
                    ShowIcon = false,
                    Width = this.panel.Width,
                    Height = 150,
                    BackColor = Color.White,
                    Margin = Padding.Empty
                };

                Panel bottomPanel = new Panel()
                {
                    Dock = DockStyle.Bottom,
                    BackColor = Color.White,
                    Height = 23,
                    Margin = Padding.Empty
                };


                TextOnlyButton closeTextButton = this.GetTextOnlyButton("CLOSE");
                closeTextButton.Click += (object s, EventArgs e) => form.Close();

                bottomPanel.Controls.Add(closeTextButton);

                // The height fits the list plus the 23-pixel bottom bar and a 20-pixel margin,
                // capped at 200; a preferred list height of 100 gives 143.
                int formHeight = checkedList.PreferredHeight + bottomPanel.Height + 20;
                form.Height = Math.Min(formHeight, 200);

                // Places the popup 20 pixels to the left of the panel's screen position, directly
                // below it.
                form.SetDesktopLocation(this.panel.PointToScreen(this.panel.Location).X - 20, this.panel.PointToScreen(this.panel.Location).Y + this.panel.Height);
                // Clicking elsewhere closes the popup, and closing by any route commits the
                // checks.
                form.Deactivate += (object o, EventArgs eventArgs) => form.Close();
                form.FormClosed += (object o, FormClosedEventArgs eventArgs) =>
                {
                    // Checked names are joined with commas, as in Read,Write, and parsed into one
                    // combined value. With nothing checked, the zero value is parsed from "0", and
                    // null is stored if that parse throws.
                    if (checkedList.CheckedItems.Count > 0)
                    {
                        this.inputParameterDescription.RuntimeValue.Value = Enum.Parse(
                            this.inputParameterDescription.DotNetType,
                            string.Join(",", checkedList.CheckedItems.OfType<string>()));
                    }
                    else
                    {
                        try
                        {
                            object zeroEnumValue = Enum.Parse(this.inputParameterDescription.DotNetType, "0");
                            this.inputParameterDescription.RuntimeValue.Value = zeroEnumValue;
                        }
                        catch
                        {
                            this.inputParameterDescription.RuntimeValue.Value = null;
                        }
                    }

                    // Keeps the panel label in step with the committed value.
                    this.label.Text = this.inputParameterDescription.RuntimeValue.Value?.ToString();
                };

                form.Controls.Add(checkedList);
                form.Controls.Add(bottomPanel);

                form.Show();
            }

            /// <summary>
            /// Shared factory for the EDIT and CLOSE buttons, each 40 by 23 pixels and docked
            /// right.
            /// </summary>
            private TextOnlyButton GetTextOnlyButton(string text = "EDIT")
            {
                return new TextOnlyButton()
                {
                    ActiveForeColor = Color.FromArgb(0, 0, 64),
                    DisabledForeColor = Color.LightGray,
                    DrawLines = false,
                    Font = new Font("Segoe UI", 6.75F, FontStyle.Bold, GraphicsUnit.Point, 0),
                    ForeColor = Color.Gray,
                    HoverForeColor = Color.FromArgb(0, 192, 192),
                    SelectedTab = false,
                    Size = new Size(40, 23),
                    Text = text,
                    Dock = DockStyle.Right,
                };
            }

            /// <summary>
            /// The displayed value is read from the parameter in the constructor and changed only
            /// through the popup, so these members have nothing to do.
            /// </summary>
            public void SetValue(object currentValue, bool silent)
            {
            }

            public void SetFocus()
            {
            }

            public Control Instance
            {
                get { return this.panel; }
            }
        }
    }
}
