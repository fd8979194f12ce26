/*
 * Builds WinForms dialogs for three SFTP settings. Each editor creates its control in a public
 * constructor and passes it through a private constructor to the base. The base docks it above a
 * row of OK and Cancel buttons, and the private constructor keeps it in a field. A property moves
 * the setting in and out of the control, reading the control each time. A caller sets the
 * property, shows the dialog, and reads the property back after an OK result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Flow.Connector.SFTP;

/// <summary>Base of the setting dialogs: OK and Cancel buttons under the editing control.</summary>
public abstract class SettingEditorForm : Form
{
	protected SettingEditorForm(string title, Control editor, int width, int height)
	{
		Text = title;
		StartPosition = FormStartPosition.CenterParent;
		MinimizeBox = MaximizeBox = false;
		ClientSize = new System.Drawing.Size(width, height);
		editor.Dock = DockStyle.Fill;
		var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
		var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
		var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
		// With right-to-left flow, the first control added sits rightmost, so Cancel ends up at
		// the right and OK to its left.
		buttons.Controls.AddRange([cancel, ok]);
		// The fill-docked editor is added before the bottom panel; WinForms docks in reverse
		// collection order, so the button row takes its strip first and the editor fills the rest.
		Controls.Add(editor);
		Controls.Add(buttons);
		// Enter clicks OK and Escape clicks Cancel; each button's DialogResult closes the dialog
		// with that result.
		AcceptButton = ok;
		CancelButton = cancel;
	}
}

/// <summary>Dialog that edits the allowed SFTP versions, one check box per version.</summary>
public class SFTPVersionEditor : SettingEditorForm
{
	private readonly FlowLayoutPanel panel;

	/// <summary>
	/// The panel is made here so the base constructor can dock it and the private constructor can
	/// keep it.
	/// </summary>
	public SFTPVersionEditor() : this(new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown })
	{
	}

	private SFTPVersionEditor(FlowLayoutPanel panel) : base("SFTP Version", panel, 240, 250)
	{
		this.panel = panel;
		foreach (SFTPVersion version in Enum.GetValues(typeof(SFTPVersion)))
		{
			// Tag holds the enum value, which the Version property reads back.
			panel.Controls.Add(new CheckBox { Text = version.ToString(), Tag = version, AutoSize = true });
		}
	}

	public SFTPVersion Version
	{
		// ORs the Tags of the checked boxes, e.g. Version3 and Version4 checked give 8 | 16 = 24;
		// none checked gives 0.
		get => panel.Controls.OfType<CheckBox>().Where(c => c.Checked).Aggregate((SFTPVersion)0, (all, c) => all | (SFTPVersion)c.Tag);
		set
		{
			foreach (var checkBox in panel.Controls.OfType<CheckBox>())
			{
				// Each box is checked if its bit is set in the value, so bits with no matching box
				// are lost on the next read.
				checkBox.Checked = (value & (SFTPVersion)checkBox.Tag) != 0;
			}
		}
	}
}

/// <summary>Dialog that edits the server's public key (OpenSSH or RFC 4716 text), typed or loaded from a .pub file.</summary>
public class PublicKeyEditor : SettingEditorForm
{
	private readonly TextBox keyText;

	public PublicKeyEditor() : this(new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, WordWrap = true })
	{
	}

	private PublicKeyEditor(TextBox keyText) : base("Server public key", keyText, 480, 220)
	{
		this.keyText = keyText;
		var load = new Button { Text = "Load...", AutoSize = true };
		load.Click += (_, _) =>
		{
			using var dialog = new OpenFileDialog { Filter = "Public keys (*.pub)|*.pub|All files (*.*)|*.*" };
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				// The file text replaces whatever was typed, with leading and trailing whitespace
				// removed.
				keyText.Text = File.ReadAllText(dialog.FileName).Trim();
			}
		};
		// The only FlowLayoutPanel on the form is the base's button row, so Load... joins OK and
		// Cancel and, with right-to-left flow, sits left of OK.
		Controls.OfType<FlowLayoutPanel>().Last().Controls.Add(load);
	}

	public string? Key
	{
		// Blank or whitespace-only text reads as null; otherwise the key comes back trimmed.
		get => string.IsNullOrWhiteSpace(keyText.Text) ? null : keyText.Text.Trim();
		set => keyText.Text = value ?? string.Empty;
	}
}

/// <summary>Dialog that edits the keyboard-interactive answers: the server's prompt text and the answer to it.</summary>
public class KeyboardInteractiveAuthenticationEditor : SettingEditorForm
{
	private readonly DataGridView grid;

	public KeyboardInteractiveAuthenticationEditor() : this(new DataGridView { AllowUserToAddRows = true, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill })
	{
	}

	private KeyboardInteractiveAuthenticationEditor(DataGridView grid) : base("Keyboard-interactive", grid, 480, 300)
	{
		this.grid = grid;
		grid.Columns.Add("Prompt", "Prompt");
		grid.Columns.Add("Response", "Response");
	}

	public Dictionary<string, string> Values
	{
		// Skips the new-row placeholder and rows without a prompt. When prompts repeat exactly,
		// the first row's response wins; prompts differing only in case stay separate. A missing
		// response becomes an empty string.
		get => grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow && !string.IsNullOrEmpty(r.Cells[0].Value as string))
		           .GroupBy(r => (string)r.Cells[0].Value).ToDictionary(g => g.Key, g => g.First().Cells[1].Value as string ?? string.Empty);
		set
		{
			// Clearing first makes the grid show exactly the given pairs; null leaves it empty.
			grid.Rows.Clear();
			foreach (var pair in value ?? [])
			{
				grid.Rows.Add(pair.Key, pair.Value);
			}
		}
	}
}
