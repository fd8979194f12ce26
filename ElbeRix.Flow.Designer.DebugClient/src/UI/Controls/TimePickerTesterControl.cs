/*
 * Edits a time picker item with an up-down time field and stores the time in the item as "HH:mm"
 * text. A blank field is shown by a single-space custom format, with the value set to OLE date 0,
 * and is stored as an empty string. When the item allows empty, mouse clicks switch between the
 * shown time and the blank state. Each value change or click writes the item and calls
 * updateInputAcceptable.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ElbeRix.Flow.Engine.Runtime.UI;
using System.Globalization;

namespace ElbeRix.Flow.Designer.DebugClient.UI.Controls;

public class TimePickerTesterControl : UserControl, IWantASeparatePrompt
{
    private readonly TimePickerItem timePickerItem;
    private readonly Action updateInputAcceptable;

    public TimePickerTesterControl(TimePickerItem timePickerItem, Action updateInputAcceptable)
    {
        this.timePickerItem = timePickerItem;
        this.updateInputAcceptable = updateInputAcceptable;
        this.InitializeComponent();
        this.dateTimePicker.CustomFormat = "HH:mm";
        this.dateTimePicker.Format = DateTimePickerFormat.Custom;
        this.dateTimePicker.ShowUpDown = true;
        // The handler is attached before the starting value is set, so that assignment can already
        // write a value back into the item.
        this.dateTimePicker.ValueChanged += this.OnDateTimePickerOnValueChanged;
        if (!string.IsNullOrEmpty(timePickerItem.Value))
        {
            // ParseExact throws FormatException for text that does not match "HH:mm".
            this.dateTimePicker.Value = DateTime.ParseExact(timePickerItem.Value, "HH:mm", CultureInfo.InvariantCulture);
        }
        else if (string.IsNullOrEmpty(timePickerItem.Value) && !timePickerItem.AllowEmpty)
        {
            // With no value and no blank allowed, the current time is shown.
            this.dateTimePicker.Value = DateTime.Now;
        }
        else if (timePickerItem.AllowEmpty)
        {
            // Reached only when the value is empty and may stay empty. The space format displays
            // nothing.
            this.dateTimePicker.CustomFormat = " ";
            this.dateTimePicker.Value = DateTime.FromOADate(0);
        }

        // Clicking can blank or restore only fields that may be empty.
        if (timePickerItem.AllowEmpty)
            this.dateTimePicker.MouseDown += this.OnMouseDownClick;
    }

    private void OnDateTimePickerOnValueChanged(object sender, EventArgs e)
    {
        // Any value change is stored as "HH:mm" text; the blank placeholder is stored as empty.
        this.timePickerItem.Value = this.dateTimePicker.CustomFormat == " " ? string.Empty : this.dateTimePicker.Value.ToString("HH:mm", CultureInfo.InvariantCulture);
        updateInputAcceptable();
    }

    /// <summary>
    /// Left click restores the visible time format; right click blanks the field again. Either
    /// way the item is updated to what the field now shows.
    /// </summary>
    private void OnMouseDownClick(object sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Left)
            this.dateTimePicker.CustomFormat = "HH:mm";
        if (e.Button == MouseButtons.Right)
        {
            this.dateTimePicker.CustomFormat = " ";
            this.dateTimePicker.Value = DateTime.FromOADate(0);
        }
        // Changing only the format does not change Value, so the handler is called directly to
        // store what the field now shows. Other buttons simply store the current state again.
        this.OnDateTimePickerOnValueChanged(sender, e);
    }

    public string Prompt => this.timePickerItem.Prompt;

    #region Component Designer generated code

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.dateTimePicker = new System.Windows.Forms.DateTimePicker();
        this.SuspendLayout();
        // 
        // dateTimePicker1
        // 
        this.dateTimePicker.Dock = System.Windows.Forms.DockStyle.None;
        this.dateTimePicker.Location = new System.Drawing.Point(0, 0);
        this.dateTimePicker.Name = "dateTimePicker1";
        this.dateTimePicker.Size = new System.Drawing.Size(150, 20);
        this.dateTimePicker.TabIndex = 0;
        // 
        // TimePickerTesterControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.AutoSize = true;
        this.Controls.Add(this.dateTimePicker);
        this.Name = "TimePickerTesterControl";
        this.Size = new System.Drawing.Size(150, 22);
        this.ResumeLayout(false);

    }

    private System.ComponentModel.IContainer components;

    private System.Windows.Forms.DateTimePicker dateTimePicker;

    #endregion
}
