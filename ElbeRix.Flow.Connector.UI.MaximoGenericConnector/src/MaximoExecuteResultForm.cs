/*
 * Shows the outcome of a Maximo call in three tabs: the result, the last SOAP request and the last
 * SOAP response. Bind reads the static TraceExtension.LastRequest and LastResponse at the moment
 * it runs, so it must be called after the call whose traffic should be shown. A DataTable result
 * goes into a read-only grid after its byte[] columns are turned into text placeholders. Any other
 * result is shown as read-only text.
 */
using System.Data;
using System.Windows.Forms;
using ElbeRix.Flow.WsRuntime;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.UI.MaximoGenericConnector
{
  public class MaximoExecuteResultForm : Form
  {
    private System.ComponentModel.IContainer components;
    private TabControl responseTab;
    private TabPage responseTabPage;
    private TabPage soapRequestTabPage;
    private TabPage soapResponseTabPage;
    private RichTextBox soapRequestTextBox;
    private Panel resultPanel;
    private RichTextBox soapResponseTextBox;

    public MaximoExecuteResultForm()
    {
      InitializeComponent();
    }

    public void Bind(object result)
    {
      ShowResult(result);
      soapRequestTextBox.Text = TryParsToXDocument(TraceExtension.LastRequest);
      soapResponseTextBox.Text = TryParsToXDocument(TraceExtension.LastResponse);
    }

    private void ShowResult(object result)
    {
      resultPanel.Controls.Clear();
      if (result is DataTable)
        resultPanel.Controls.Add(CreateGrid(result as DataTable));
      else
        resultPanel.Controls.Add(new TextBox { Multiline = true, ReadOnly = true, Text = result == null ? "No result" : result.ToString() });

      // Only one control was added after the Clear, so index 0 is that control, and it is made to
      // fill the panel.
      resultPanel.Controls[0].Dock = DockStyle.Fill;
    }

    private static Control CreateGrid(DataTable dataTable)
    {
      RemoveBinaryData(dataTable);
      return new DataGridView
      {
        BorderStyle = BorderStyle.None,
        AllowUserToAddRows = false,
        AllowUserToDeleteRows = false,
        AllowUserToResizeRows = false,
        AllowUserToResizeColumns = true,
        RowHeadersVisible = false,
        ReadOnly = true,
        BackgroundColor = System.Drawing.SystemColors.Control,
        DataSource = dataTable
      };
    }

    /// <summary>
    /// Returns the trace re-indented as XML when it parses. Text that is not well-formed XML comes
    /// back unchanged, and null becomes an empty string.
    /// </summary>
    private static string TryParsToXDocument(string trace)
    {
      if (trace == null) return string.Empty;
      try 
      { 
        return XDocument.Parse(trace).ToString();
      }
      catch
      {
        return trace;
      }
    }

    /// <summary>
    /// Changes the caller's table in place. Each byte[] column is replaced by a string column with
    /// the same name, which moves to the end. Its cells hold "Binary data", or an empty string
    /// where the original cell was null.
    /// </summary>
    private static void RemoveBinaryData(DataTable dataTable)
    {
      for (int columnIdx = 0; columnIdx < dataTable.Columns.Count; columnIdx++)
      {
        if (dataTable.Columns[columnIdx].DataType != typeof(byte[])) continue;
        var columnName = dataTable.Columns[columnIdx].ColumnName;
        // The temporary name only adds "1", so "Photo" becomes "Photo1" until the original column
        // is removed and the name is restored.
        var newColumnName = columnName + "1";
        dataTable.Columns.Add(newColumnName, typeof(string));
        for (int rowIdx = 0; rowIdx < dataTable.Rows.Count; rowIdx++)
        {
          dataTable.Rows[rowIdx][newColumnName] = dataTable.Rows[rowIdx].IsNull(columnName) ? string.Empty : "Binary data";
        }
        dataTable.Columns.RemoveAt(columnIdx);
        dataTable.Columns[newColumnName].ColumnName = columnName;
        // RemoveAt shifts later columns one place left, so the index steps back to check the same
        // position again. The added column is string-typed, so the loop skips it.
        columnIdx--;
      }
    }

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
      this.responseTab = new System.Windows.Forms.TabControl();
      this.responseTabPage = new System.Windows.Forms.TabPage();
      this.resultPanel = new System.Windows.Forms.Panel();
      this.soapRequestTabPage = new System.Windows.Forms.TabPage();
      this.soapRequestTextBox = new System.Windows.Forms.RichTextBox();
      this.soapResponseTabPage = new System.Windows.Forms.TabPage();
      this.soapResponseTextBox = new System.Windows.Forms.RichTextBox();
      this.responseTab.SuspendLayout();
      this.responseTabPage.SuspendLayout();
      this.soapRequestTabPage.SuspendLayout();
      this.soapResponseTabPage.SuspendLayout();
      this.SuspendLayout();
      // 
      // responseTab
      // 
      this.responseTab.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.responseTab.Controls.Add(this.responseTabPage);
      this.responseTab.Controls.Add(this.soapRequestTabPage);
      this.responseTab.Controls.Add(this.soapResponseTabPage);
      this.responseTab.Location = new System.Drawing.Point(13, 13);
      this.responseTab.Name = "responseTab";
      this.responseTab.SelectedIndex = 0;
      this.responseTab.Size = new System.Drawing.Size(673, 414);
      this.responseTab.TabIndex = 0;
      // 
      // responseTabPage
      // 
      this.responseTabPage.Controls.Add(this.resultPanel);
      this.responseTabPage.Location = new System.Drawing.Point(4, 22);
      this.responseTabPage.Name = "responseTabPage";
      this.responseTabPage.Padding = new System.Windows.Forms.Padding(3);
      this.responseTabPage.Size = new System.Drawing.Size(665, 388);
      this.responseTabPage.TabIndex = 0;
      this.responseTabPage.Text = "Response";
      this.responseTabPage.UseVisualStyleBackColor = true;
      // 
      // resultPanel
      // 
      this.resultPanel.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.resultPanel.Location = new System.Drawing.Point(7, 7);
      this.resultPanel.Name = "resultPanel";
      this.resultPanel.Size = new System.Drawing.Size(652, 381);
      this.resultPanel.TabIndex = 0;
      // 
      // soapRequestTabPage
      // 
      this.soapRequestTabPage.Controls.Add(this.soapRequestTextBox);
      this.soapRequestTabPage.Location = new System.Drawing.Point(4, 22);
      this.soapRequestTabPage.Name = "soapRequestTabPage";
      this.soapRequestTabPage.Padding = new System.Windows.Forms.Padding(3);
      this.soapRequestTabPage.Size = new System.Drawing.Size(665, 388);
      this.soapRequestTabPage.TabIndex = 1;
      this.soapRequestTabPage.Text = "Soap request";
      this.soapRequestTabPage.UseVisualStyleBackColor = true;
      // 
      // soapRequestTextBox
      // 
      this.soapRequestTextBox.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.soapRequestTextBox.Location = new System.Drawing.Point(7, 7);
      this.soapRequestTextBox.Name = "soapRequestTextBox";
      this.soapRequestTextBox.Size = new System.Drawing.Size(652, 378);
      this.soapRequestTextBox.TabIndex = 0;
      this.soapRequestTextBox.Text = "";
      // 
      // soapResponseTabPage
      // 
      this.soapResponseTabPage.Controls.Add(this.soapResponseTextBox);
      this.soapResponseTabPage.Location = new System.Drawing.Point(4, 22);
      this.soapResponseTabPage.Name = "soapResponseTabPage";
      this.soapResponseTabPage.Size = new System.Drawing.Size(665, 388);
      this.soapResponseTabPage.TabIndex = 2;
      this.soapResponseTabPage.Text = "Soap response";
      this.soapResponseTabPage.UseVisualStyleBackColor = true;
      // 
      // soapResponseTextBox
      // 
      this.soapResponseTextBox.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.soapResponseTextBox.Location = new System.Drawing.Point(4, 4);
      this.soapResponseTextBox.Name = "soapResponseTextBox";
      this.soapResponseTextBox.Size = new System.Drawing.Size(658, 381);
      this.soapResponseTextBox.TabIndex = 0;
      this.soapResponseTextBox.Text = "";
      // 
      // MaximoExecuteResultForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(698, 439);
      this.Controls.Add(this.responseTab);
      this.Name = "MaximoExecuteResultForm";
      this.Text = "Maximo Execute Result";
      this.responseTab.ResumeLayout(false);
      this.responseTabPage.ResumeLayout(false);
      this.soapRequestTabPage.ResumeLayout(false);
      this.soapResponseTabPage.ResumeLayout(false);
      this.ResumeLayout(false);

    }
  }
}
