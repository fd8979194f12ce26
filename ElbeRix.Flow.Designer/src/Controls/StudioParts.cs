/*
 * Small designer parts that stand on their own. The rule editor works in two steps: Bind fills its
 * three controls from a rule, and Rule builds a new rule from them each time it is read. DragFount
 * keeps its own item list, copies it into the underlying ListBox when the control is created, and
 * draws and drags from that list by index. IconAndBackgroundControl and BrandingThemes load themes
 * asynchronously through BrandingPresenter. The icon control falls back to the default theme when
 * loading fails, while the theme list lets the failure reach its caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Flow.Designer.Rules;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Designer
{
    /// <summary>How long a user step waits before it moves on by itself.</summary>
    public enum AutoForwardDelay
    {
        /// <summary>
        /// Instant has no arm of its own in ToMilliseconds and gets 0 ms.
        /// </summary>
        Instant,
        OneSecond,
        TwoSeconds,
        ThreeSeconds,
        FiveSeconds,
        TenSeconds
    }

    public static class AutoForwardDelayExtensions
    {
        /// <summary>
        /// Any value without an arm, including Instant or a cast such as (AutoForwardDelay)42,
        /// gives 0.
        /// </summary>
        public static double ToMilliseconds(this AutoForwardDelay delay) => delay switch
        {
            AutoForwardDelay.OneSecond => 1000,
            AutoForwardDelay.TwoSeconds => 2000,
            AutoForwardDelay.ThreeSeconds => 3000,
            AutoForwardDelay.FiveSeconds => 5000,
            AutoForwardDelay.TenSeconds => 10000,
            _ => 0
        };
    }
}

namespace ElbeRix.Flow.Designer.Rules
{
    /// <summary>A rule made of a variable, a comparison and a value (written as FlowScript).</summary>
    [Serializable]
    public class SimplifiedRule : FlowRule
    {
        public string VariableName { get; set; }

        public string Operator { get; set; } = "==";

        public string Value { get; set; }

        /// <summary>
        /// The parts are joined with single spaces and Value is inserted as written. Example: Age,
        /// &gt;=, 18 gives "Age &gt;= 18"; a null part adds nothing but the spaces stay.
        /// </summary>
        public override string ToFlowScriptExpression() => VariableName + " " + Operator + " " + Value;

        public override FlowRuleType Type => FlowRuleType.Simplified;
    }

    /// <summary>Edits one simplified rule: the variable, the comparison and the value.</summary>
    public class SimplifiedRuleEditorControl : UserControl
    {
        /// <summary>
        /// The six comparisons, in the order the drop-down lists them.
        /// </summary>
        private static readonly string[] Operators = { "==", "!=", "<", "<=", ">", ">=" };
        /// <summary>
        /// Left editable so a variable name that is not in the list can still be typed; the
        /// comparison box only allows listed items.
        /// </summary>
        private readonly ComboBox variable = new ComboBox { Width = 150 };
        private readonly ComboBox comparison = new ComboBox { Width = 50, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox value = new TextBox { Width = 150 };

        public SimplifiedRuleEditorControl()
        {
            Height = 26;
            comparison.Items.AddRange(Operators);
            var row = new FlowLayoutPanel { Dock = DockStyle.Fill };
            row.Controls.AddRange(new Control[] { variable, comparison, value });
            Controls.Add(row);
        }

        public void Bind(WorkflowVariableCollection variableSpace, SimplifiedRule ruleOrNull)
        {
            variable.Items.Clear();
            // A null variable space counts as zero, so the list stays empty.
            for (var i = 0; i < (variableSpace?.Count ?? 0); i++)
            {
                variable.Items.Add(variableSpace[i].Name);
            }

            // Without a rule the editor shows an empty variable, "==" and an empty value.
            variable.Text = ruleOrNull?.VariableName ?? string.Empty;
            comparison.SelectedItem = ruleOrNull?.Operator ?? "==";
            value.Text = ruleOrNull?.Value ?? string.Empty;
        }

        /// <summary>
        /// A new rule is built from the controls on each read, so the rule passed to Bind is never
        /// changed. When no comparison is selected, "==" is used.
        /// </summary>
        public SimplifiedRule Rule => new SimplifiedRule { VariableName = variable.Text, Operator = (string)comparison.SelectedItem ?? "==", Value = value.Text };
    }
}

namespace ElbeRix.Flow.Designer.Controls
{
    public class DragFountItem
    {
        public Image Image { get; set; }

        public string Text { get; set; }
    }

    public class DragFountItemDragEventArgs : EventArgs
    {
        public DragFountItemDragEventArgs(DragFountItem item, object data)
        {
            Item = item;
            Data = data;
        }

        public DragFountItem Item { get; }

        /// <summary>What is dragged; a handler may replace it.</summary>
        public object Data { get; set; }
    }

    /// <summary>A list of items (image and text) that can be dragged out, e.g. onto the canvas.</summary>
    public class DragFount : ListBox
    {
        /// <summary>
        /// Where the left press happened; null when no drag is pending. It is cleared once a drag
        /// starts, so one press starts only one drag.
        /// </summary>
        private Point? downAt;

        public DragFount()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            ItemHeight = 32;
            BorderStyle = BorderStyle.None;
            Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Hides ListBox.Items. Fill it before the control is created, because OnCreateControl
        /// copies it into the base list only once.
        /// </summary>
        public new List<DragFountItem> Items { get; } = new List<DragFountItem>();

        public event EventHandler<DragFountItemDragEventArgs> ItemDrag;

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // The base list gets the same items in the same order, so its indexes match Items in
            // OnDrawItem and OnMouseMove.
            base.Items.Clear();
            base.Items.AddRange(Items.Cast<object>().ToArray());
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            // The index can be -1, for example when the list is empty, so it is checked before
            // use.
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                var item = Items[e.Index];
                if (item.Image != null)
                {
                    // The image sits 4 px in and is centred vertically: in a 32 px row a 16 px
                    // image starts 8 px down.
                    e.Graphics.DrawImage(item.Image, e.Bounds.Left + 4, e.Bounds.Top + (e.Bounds.Height - item.Image.Height) / 2);
                }

                // The text starts at 36 px, past a 32 px image column after the 4 px inset.
                TextRenderer.DrawText(e.Graphics, item.Text, Font, new Point(e.Bounds.Left + 36, e.Bounds.Top + (e.Bounds.Height - Font.Height) / 2), ForeColor);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            downAt = e.Location;
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var index = IndexFromPoint(e.Location);
            // A drag starts only when the left button is held, a press was recorded, the pointer
            // is over an item, and the pointer has moved at least the system drag width, measured
            // as |dx| + |dy|. Example: with a drag width of 4, moving 2 right and 2 down is
            // enough.
            if (downAt == null || e.Button != MouseButtons.Left || index < 0 || index >= Items.Count
                || Math.Abs(e.X - downAt.Value.X) + Math.Abs(e.Y - downAt.Value.Y) < SystemInformation.DragSize.Width)
            {
                return;
            }

            downAt = null;
            // Data starts as the item itself. DoDragDrop sends whatever Data holds after the
            // ItemDrag handlers have run.
            var args = new DragFountItemDragEventArgs(Items[index], Items[index]);
            ItemDrag?.Invoke(this, args);
            DoDragDrop(args.Data, DragDropEffects.Copy);
        }
    }

    /// <summary>Picks an icon (by name) and a background colour (by index into the active theme's colours).</summary>
    public class IconAndBackgroundControl : UserControl
    {
        private readonly TextBox iconName = new TextBox { Width = 200 };
        private readonly ComboBox colors = new ComboBox { Width = 200, DropDownStyle = ComboBoxStyle.DropDownList };

        public IconAndBackgroundControl()
        {
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            layout.Controls.Add(new Label { Text = "Icon", AutoSize = true }, 0, 0);
            layout.Controls.Add(iconName, 1, 0);
            layout.Controls.Add(new Label { Text = "Background", AutoSize = true }, 0, 1);
            layout.Controls.Add(colors, 1, 1);
            Controls.Add(layout);
            iconName.TextChanged += (s, e) => IconChanged?.Invoke(this, EventArgs.Empty);
            colors.SelectedIndexChanged += (s, e) => BackroundColorIndexChanged?.Invoke();
        }

        public event EventHandler IconChanged;

        public event Action BackroundColorIndexChanged;

        public string IconStringName
        {
            // Empty text reads back as null, and setting null writes empty text, so both come back
            // as null.
            get => string.IsNullOrEmpty(iconName.Text) ? null : iconName.Text;
            set => iconName.Text = value ?? string.Empty;
        }

        /// <summary>-1: no colour chosen.</summary>
        public int BackgroundColorIndex
        {
            get => colors.SelectedIndex;
            // An index at or past the end becomes -1; for example, 5 with three colours gives -1.
            // Call Bind first so the colours are there.
            set => colors.SelectedIndex = value < colors.Items.Count ? value : -1;
        }

        /// <summary>Offers the colours of the active theme and selects the given one.</summary>
        public async Task Bind(int backgroundColorIndex)
        {
            // Takes the first active theme. ContinueWith turns a faulted or cancelled load into
            // null instead of an exception, and null then selects the default theme.
            var theme = await new BrandingPresenter().GetThemes().ContinueWith(t => t.Status == TaskStatus.RanToCompletion ? t.Result?.FirstOrDefault(x => x.IsActive) : null);
            colors.Items.Clear();
            // A theme without colour codes gives an empty list, so any index then becomes -1.
            colors.Items.AddRange(((theme ?? SharedTheme.DefaultTheme).ColorHexCodes ?? new List<string>()).Cast<object>().ToArray());
            // Applied after the refill so the index is checked against the new colour count.
            BackgroundColorIndex = backgroundColorIndex;
        }
    }
}

namespace ElbeRix.Flow.Designer.Controls.Branding
{
    /// <summary>The server's themes; double-clicking one asks for it to be edited.</summary>
    public class BrandingThemes : UserControl
    {
        private readonly BrandingPresenter presenter = new BrandingPresenter();
        /// <summary>
        /// The items are SharedTheme objects and the list shows their Name.
        /// </summary>
        private readonly ListBox list = new ListBox { Dock = DockStyle.Fill, DisplayMember = nameof(SharedTheme.Name) };

        public BrandingThemes()
        {
            Controls.Add(list);
            list.DoubleClick += (s, e) =>
            {
                // Double-clicking with nothing selected does nothing.
                if (list.SelectedItem is SharedTheme theme)
                {
                    OnThemeEdit?.Invoke(theme);
                }
            };
        }

        public event Action<SharedTheme> OnThemeEdit;

        public async Task ReloadThemes()
        {
            // A null result counts as no themes. A failing load is not caught here: await passes
            // the exception to the caller.
            var themes = await presenter.GetThemes() ?? new List<SharedTheme>();
            list.Items.Clear();
            list.Items.AddRange(themes.Cast<object>().ToArray());
        }
    }
}

namespace ElbeRix.Flow.Designer.Controls.ApplicationPackage.GridView
{
    /// <summary>A read-only grid of an application package's items of one kind, each row's item in its Tag.</summary>
    public class AppPackageGridView<T> : DataGridView
    {
        public AppPackageGridView()
        {
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            ReadOnly = true;
            RowHeadersVisible = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            BackgroundColor = Color.White;
        }

        /// <summary>
        /// Rows whose Tag is not a T are skipped.
        /// </summary>
        public IEnumerable<T> SelectedItems => SelectedRows.Cast<DataGridViewRow>().Select(r => r.Tag).OfType<T>();

        /// <summary>
        /// The column's header text is the same as its name.
        /// </summary>
        protected DataGridViewColumn CreateColumn(string name) => new DataGridViewTextBoxColumn { Name = name, HeaderText = name };
    }
}

namespace ElbeRix.Flow.Designer.StepConfiguration
{
    public class ActionMenuButton
    {
        public Image Icon { get; set; }

        /// <summary>Where the button is drawn on the canvas (canvas coordinates).</summary>
        public RectangleF HitArea { get; set; }

        public bool Enabled { get; set; } = true;

        public event EventHandler Clicked;

        /// <summary>
        /// Raises Clicked without checking Enabled.
        /// </summary>
        public void Click() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>The buttons of a step's action menu, built afresh each time the menu opens.</summary>
    public abstract class ActionMenuConfiguration
    {
        protected abstract IEnumerable<ActionMenuButton> MenuButtons();

        /// <summary>
        /// Calls MenuButtons on every read, so each read can give new button objects.
        /// </summary>
        public IEnumerable<ActionMenuButton> Buttons => MenuButtons();
    }
}
