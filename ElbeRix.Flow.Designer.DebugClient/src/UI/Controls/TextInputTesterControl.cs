/*
 * Edits a text input item in a text box. Each text change writes the text back into the item,
 * resizes a multiline box by its line count, shows or hides the error label from the item's
 * IsOutputAcceptable, and calls updateInputAcceptable so the owner rechecks the input. The
 * constructor copies the item's settings onto the box and sets the starting state of the label.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ElbeRix.Flow.Engine.Runtime.UI;
using System.Text.RegularExpressions;

namespace ElbeRix.Flow.Designer.DebugClient.UI.Controls;

public class TextInputTesterControl : UserControl, IWantASeparatePrompt
{
    private readonly TextInputItem textInputItem;
    private readonly Action updateInputAcceptable;

    /// <summary>
    /// Shared by all instances. The two-character pairs come first in the alternation, so "\r\n"
    /// becomes one "\r", not two.
    /// </summary>
    private static Regex lineBreakNormalizer = new Regex(@"\r\n|\n\r|\n|\r", RegexOptions.Compiled);

    public TextInputTesterControl(TextInputItem textInputItem, Action updateInputAcceptable)
    {
        InitializeComponent();

        // Connect event handler for text changes
        this.textBox.TextChanged += TextBoxTextChanged;

        this.textInputItem = textInputItem;
        this.updateInputAcceptable = updateInputAcceptable;

        this.textBox.Text = textInputItem.Value;
        this.textBox.Multiline = textInputItem.Multiline;
        if (this.textInputItem.ForceUppercase)
            this.textBox.CharacterCasing = CharacterCasing.Upper;

        this.textBox.UseSystemPasswordChar = textInputItem.PasswordMask;

        // Sets the error label for the starting value without calling updateInputAcceptable.
        CheckForErrors();
    }

    public string Prompt => textInputItem.Prompt;

    /// <summary>
    /// For example, "a\r\nb\nc" becomes "a\rb\rc".
    /// </summary>
    private string NormalizeLinebreaks(string input)
    {
        return lineBreakNormalizer.Replace(input, "\r");
    }

    private void TextBoxTextChanged(object sender, EventArgs e)
    {
        // One line or none gives a height of 20 and two lines give 40. More lines give the line
        // count times the font height, so 5 lines at a font height of 15 give 75.
        if (this.textInputItem.Multiline)
        {
            // Fix height of control, for multiple lines
            textBox.Height = textBox.Lines.Length <= 1
                ? 20
                : textBox.Lines.Length == 2
                    ? 40
                    : textBox.Lines.Length * textBox.Font.Height;

            // Convert linebreaks to normalized \r
            textInputItem.Value = NormalizeLinebreaks(textBox.Text);
        }
        else
        {
            // Single-line text is stored unchanged.
            textInputItem.Value = textBox.Text;
        }

        CheckForErrors();
        updateInputAcceptable();
    }

    private void CheckForErrors()
    {
        if (!textInputItem.IsOutputAcceptable)
        {
            this.errorLabel.Show();
        }
        else
        {
            this.errorLabel.Hide();
        }
    }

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
        this.textBox = new System.Windows.Forms.TextBox();
        this.errorLabel = new System.Windows.Forms.Label();
        this.SuspendLayout();
        // 
        // textBox
        // 
        this.textBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
        this.textBox.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.textBox.Location = new System.Drawing.Point(0, 0);
        this.textBox.Multiline = true;
        this.textBox.Name = "textBox";
        this.textBox.Size = new System.Drawing.Size(211, 20);
        this.textBox.TabIndex = 0;
        // 
        // errorLabel
        // 
        this.errorLabel.AutoSize = true;
        this.errorLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
        this.errorLabel.ForeColor = System.Drawing.Color.Red;
        this.errorLabel.Location = new System.Drawing.Point(3, 28);
        this.errorLabel.Name = "errorLabel";
        this.errorLabel.Size = new System.Drawing.Size(124, 13);
        this.errorLabel.TabIndex = 1;
        this.errorLabel.Text = "Field cannot be empty!";
        // 
        // TextInputTesterControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.errorLabel);
        this.Controls.Add(this.textBox);
        this.Name = "TextInputTesterControl";
        this.MinimumSize = new System.Drawing.Size(211, 44);
        this.AutoSize = true;
        this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TextBox textBox;
    private System.Windows.Forms.Label errorLabel;

    #endregion
}
