/*
 * Provides the debug client's controls for the runtime UI items, one class per item kind, each
 * built on a top-down auto-sized panel. Input controls copy the item's initial value into a
 * Windows Forms control, write every change straight back to the item and then call
 * updateInputAcceptable. Controls that implement IWantASeparatePrompt do not draw the item's
 * prompt but expose it through Prompt. PromptControl renders a prompt string as a bold label, and
 * display-only controls show text, links or lists without changing the item.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Engine.Runtime.UI;
using GridItem = ElbeRix.Flow.Engine.Runtime.UI.GridItem;

namespace ElbeRix.Flow.Designer.DebugClient.UI.Controls
{
    /// <summary>A tester control laid out top-down, as wide as its content.</summary>
    public abstract class TesterControlBase : UserControl
    {
        /// <summary>
        /// WrapContents false keeps every child in one column; with AutoSize, the panel and the
        /// control grow to fit the widest child.
        /// </summary>
        private readonly FlowLayoutPanel panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, WrapContents = false, Dock = DockStyle.Fill };

        protected TesterControlBase()
        {
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(panel);
        }

        protected T Add<T>(T control) where T : Control
        {
            panel.Controls.Add(control);
            return control;
        }

        /// <summary>
        /// A MaximumSize of width 600 and height 0 wraps long text at 600 pixels and leaves the
        /// height unlimited. The font is the control's own font in the given style.
        /// </summary>
        protected Label AddLabel(string text, FontStyle style = FontStyle.Regular)
            => Add(new Label { Text = text, AutoSize = true, MaximumSize = new Size(600, 0), Font = new Font(Font, style) });
    }

    public class PromptControl : TesterControlBase
    {
        public PromptControl Bind(string prompt)
        {
            // Each call adds one more label; returning this allows the call to be chained onto
            // construction.
            AddLabel(prompt, FontStyle.Bold);
            return this;
        }
    }

    public class StaticTextTesterControl : TesterControlBase
    {
        public StaticTextTesterControl(StaticTextItem item) => AddLabel(item.Text);
    }

    public class HeaderTesterControl : TesterControlBase
    {
        public HeaderTesterControl(HeaderItem item) => AddLabel(item.Text, FontStyle.Bold);
    }

    public class LabeledStaticTextTesterControl : TesterControlBase
    {
        public LabeledStaticTextTesterControl(RecordFieldItem item)
        {
            AddLabel(item.Label, FontStyle.Bold);
            AddLabel(item.Text, item.UseLargeFont ? FontStyle.Bold : FontStyle.Regular);
        }
    }

    public class LinkTesterControl : TesterControlBase
    {
        public LinkTesterControl(LinkItem item)
        {
            var link = Add(new LinkLabel { Text = item.LargeText, AutoSize = true });
            // Opens the item's Uri with Process.Start when the link is clicked.
            link.LinkClicked += (s, e) => Process.Start(item.Uri);
            AddLabel(item.SmallText);
        }
    }

    public class ImageViewerTesterControl : TesterControlBase
    {
        public ImageViewerTesterControl(ImageViewerItem item)
        {
            var link = Add(new LinkLabel { Text = item.Uri, AutoSize = true });
            link.LinkClicked += (s, e) => Process.Start(item.Uri);
        }
    }

    public class ListPresentationItemTesterControl : TesterControlBase, IWantASeparatePrompt
    {
        private readonly ListPresentationItem item;

        public ListPresentationItemTesterControl(ListPresentationItem item)
        {
            this.item = item;
            var list = Add(new ListBox { Width = 300, Height = 120 });
            // Each row shows as "large - small", or just the large text when the small text is
            // empty; for example, "Order" and "open" give "Order - open".
            list.Items.AddRange(item.Rows.Select(r => (object)(r.LargeText + (string.IsNullOrEmpty(r.SmallText) ? "" : " - " + r.SmallText))).ToArray());
        }

        public string Prompt => item.Prompt;
    }

    /// <summary>An input whose text is the item's value (signature, camera and location inputs take the text a device would give).</summary>
    public class TextValueTesterControl : TesterControlBase, IWantASeparatePrompt
    {
        private readonly TextValueItem item;

        public TextValueTesterControl(TextValueItem item, Action updateInputAcceptable)
        {
            this.item = item;
            var textBox = Add(new TextBox { Width = 211, Text = item.Value });
            // Every keystroke writes the whole text into item.Value.
            textBox.TextChanged += (s, e) =>
            {
                item.Value = textBox.Text;
                updateInputAcceptable();
            };
        }

        public string Prompt => item.Prompt;
    }

    public class SignatureInputTesterControl : TextValueTesterControl
    {
        /// <summary>
        /// Passes a no-op callback, so signature edits update the item but trigger no acceptability
        /// refresh.
        /// </summary>
        public SignatureInputTesterControl(SignatureItem item) : base(item, () => { }) { }
    }

    public class CameraInputTesterControl : TextValueTesterControl
    {
        public CameraInputTesterControl(CameraInputItem item, Action updateInputAcceptable) : base(item, updateInputAcceptable) { }
    }

    public class LocationInputTesterControl : TextValueTesterControl
    {
        public LocationInputTesterControl(LocationInputItem item, Action updateInputAcceptable) : base(item, updateInputAcceptable) { }
    }

    public class NumericInputTesterControl : TesterControlBase, IWantASeparatePrompt
    {
        private readonly NumericInputItem item;

        public NumericInputTesterControl(NumericInputItem item, Action updateInputAcceptable)
        {
            this.item = item;
            var textBox = Add(new TextBox { Width = 150, Text = item.Value });
            var error = AddLabel("Not a number!");
            error.ForeColor = Color.Red;
            // The label follows item.IsOutputAcceptable, at the start and after every edit, rather
            // than parsing the text here.
            error.Visible = !item.IsOutputAcceptable;
            textBox.TextChanged += (s, e) =>
            {
                item.Value = textBox.Text;
                error.Visible = !item.IsOutputAcceptable;
                updateInputAcceptable();
            };
        }

        public string Prompt => item.Prompt;
    }

    public class MenuSelectionTesterControl : TesterControlBase, IWantASeparatePrompt
    {
        private readonly MenuSelectionItem item;

        public MenuSelectionTesterControl(MenuSelectionItem item, Action updateInputAcceptable)
        {
            this.item = item;
            var combo = Add(new ComboBox { Width = 211, DropDownStyle = ComboBoxStyle.DropDownList });
            combo.Items.AddRange(item.Options.Select(o => (object)o.Key).ToArray());
            // Combo positions follow the order of item.Options, so an index maps straight to an
            // option; no match gives -1 and leaves nothing selected. This is set before the
            // handler is attached, so it writes nothing back.
            combo.SelectedIndex = item.Options.ToList().FindIndex(o => o.Value == item.Value);
            combo.SelectedIndexChanged += (s, e) =>
            {
                // An empty selection stores null.
                item.Value = combo.SelectedIndex < 0 ? null : item.Options[combo.SelectedIndex].Value;
                updateInputAcceptable();
            };
        }

        public string Prompt => item.Prompt;
    }

    public class ListSelectionTesterControl : TesterControlBase, IWantASeparatePrompt
    {
        private readonly ListSelectionItem item;

        public ListSelectionTesterControl(ListSelectionItem item, Action updateInputAcceptable)
        {
            this.item = item;
            var list = Add(new ListBox { Width = 300, Height = 120, SelectionMode = item.MultiSelect ? SelectionMode.MultiExtended : SelectionMode.One });
            list.Items.AddRange(item.Rows.Select(r => (object)(r.LargeText + (string.IsNullOrEmpty(r.SmallText) ? "" : " - " + r.SmallText))).ToArray());
            // List positions follow the order of item.Rows. Rows that are already selected are
            // selected in the list before the handler exists, so nothing is written back yet.
            foreach (var row in item.Rows.Where(r => r.IsSelected))
            {
                list.SetSelected(item.Rows.ToList().IndexOf(row), true);
            }

            list.SelectedIndexChanged += (s, e) =>
            {
                // Any change pushes every row's selection to the item, not only the row that
                // changed.
                for (var i = 0; i < item.Rows.Count; i++)
                {
                    item.Select(i, list.GetSelected(i));
                }

                updateInputAcceptable();
            };
        }

        public string Prompt => item.Prompt;
    }

    public class CheckBoxTesterControl : TesterControlBase
    {
        public CheckBoxTesterControl(CheckBoxItem item, Action updateInputAcceptable)
        {
            var checkBox = Add(new CheckBox { Text = item.Prompt, Checked = item.Value, AutoSize = true });
            checkBox.CheckedChanged += (s, e) =>
            {
                item.Value = checkBox.Checked;
                updateInputAcceptable();
            };
        }
    }

    public class BinaryOptionTesterControl : TesterControlBase
    {
        public BinaryOptionTesterControl(BinaryOptionInputItem item, Action updateInputAcceptable)
        {
            // Both radio buttons share the panel, so checking one unchecks the other. Neither
            // starts checked when item.Value matches neither option.
            foreach (var (text, value) in new[] { (item.Option1Text, item.Option1Value), (item.Option2Text, item.Option2Value) })
            {
                var option = Add(new RadioButton { Text = text, Checked = item.Value == value, AutoSize = true });
                option.CheckedChanged += (s, e) =>
                {
                    // Unchecking also raises CheckedChanged; acting only on the newly checked
                    // button avoids a second write.
                    if (option.Checked)
                    {
                        item.Value = value;
                        updateInputAcceptable();
                    }
                };
            }
        }
    }

    public class DatePickerTesterControl : TesterControlBase, IWantASeparatePrompt
    {
        private readonly DatePickerItem item;

        public DatePickerTesterControl(DatePickerItem item, Action updateInputAcceptable)
        {
            this.item = item;
            var picker = Add(new DateTimePicker { Width = 150, ShowCheckBox = item.AllowEmpty, Format = DateTimePickerFormat.Short });
            picker.Value = item.Value ?? DateTime.Today;
            // Without AllowEmpty the picker starts checked; with it, the picker starts unchecked
            // only when the item has no value.
            picker.Checked = item.Value.HasValue || !item.AllowEmpty;
            // Normalises the item at once: with no value and AllowEmpty false, item.Value becomes
            // today, and the time of day is dropped. This happens before the handler exists and
            // does not call updateInputAcceptable.
            item.Value = picker.Checked ? picker.Value.Date : null;
            picker.ValueChanged += (s, e) =>
            {
                item.Value = picker.Checked ? picker.Value.Date : null;
                updateInputAcceptable();
            };
        }

        public string Prompt => item.Prompt;
    }

    public class FileGalleryTesterControl : TesterControlBase, IWantASeparatePrompt
    {
        private readonly FileGalleryItem item;

        public FileGalleryTesterControl(FileGalleryItem item, Action updateInputAcceptable)
        {
            this.item = item;
            // Each file gets a control whose remove callback drops the file from item.Files and
            // the control from its parent panel, then refreshes acceptability.
            foreach (var file in item.Files.ToList())
            {
                Add(new FileGalleryItemTesterControl(file, true, control =>
                {
                    item.Files.Remove(file);
                    control.Parent.Controls.Remove(control);
                    updateInputAcceptable();
                }));
            }
        }

        public string Prompt => item.Prompt;
    }

    public class SubTaskListTesterControl : TesterControlBase
    {
        public SubTaskListTesterControl(SubTaskListItem item, DebugExecutionHandlers executionHandlers, Action updateInputAcceptable)
        {
            foreach (var subTask in item.SubTasks)
            {
                var button = Add(new Button { Text = subTask.Title, AutoSize = true });
                // Runs the sub-workflow only when a handler is set, passing null as the second
                // argument. Acceptability is refreshed afterwards in either case.
                button.Click += async (s, e) =>
                {
                    if (executionHandlers.RunSubworkflow != null)
                    {
                        await executionHandlers.RunSubworkflow(subTask, null);
                    }

                    updateInputAcceptable();
                };
            }
        }
    }
}

namespace ElbeRix.Flow.Designer.DebugClient.UI.Controls.CalendarView
{
    public class CalendarItemTesterControl : TesterControlBase
    {
        public CalendarItemTesterControl(CalendarItem item, Action updateInputAcceptable)
        {
            AddLabel(item.Prompt, FontStyle.Bold);
            var calendar = Add(new MonthCalendar { MaxSelectionCount = 1 });
            // The limits come from the item's optional range, and the selected date is applied
            // after them.
            if (item.StartDate.HasValue) calendar.MinDate = item.StartDate.Value;
            if (item.EndDate.HasValue) calendar.MaxDate = item.EndDate.Value;
            if (item.SelectedDate.HasValue) calendar.SetDate(item.SelectedDate.Value);
            calendar.DateSelected += (s, e) =>
            {
                // With MaxSelectionCount 1, Start is the single selected date.
                item.SelectedDate = e.Start;
                updateInputAcceptable();
            };
            // The same item is also shown as a grid below the calendar.
            Add(new DataGrid.GridTesterControl(item, updateInputAcceptable));
        }
    }
}
