/*
 * Hosts the settings editor for a task that designs a PDF from HTML, merges existing PDF file
 * records, or does both. Bind loads an Html2PdfTaskConfig from the command element and pushes its
 * values into the controls. From then on, control events write every edit back into that one
 * TaskConfig object, which is the only shared state. UpdateControls and UpdateTabs then adjust
 * which controls are enabled and which tabs are shown. CommandElementContents serializes
 * TaskConfig back to XML, and OnFormClosing compares it with a snapshot taken at Bind to warn
 * about unsaved HTML or stylesheet edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using ElbeRix.Controls;
using ElbeRix.Controls.TypeControls;
using ElbeRix.Controls.Variable;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Connector.Html2Pdf;
using ElbeRix.Flow.Connector.UI.Html2Pdf.Editors;
using ElbeRix.Flow.Connector.UI.Html2Pdf.Properties;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.DotNet;
using PdfSharp;

namespace ElbeRix.Flow.Connector.UI.Html2Pdf
{
    public partial class Html2PdfTaskEditor : UserControl, IFlowConnectorTaskEditor
    {
        /// <summary>
        /// Set only by the constructor that takes a connector, so it is null when the parameterless
        /// constructor is used alone. The margin validators and the preview and HTML editor calls
        /// receive it as it is.
        /// </summary>
        private readonly Html2PdfConnector connector;
        /// <summary>
        /// Backing value for IsEditable; the setter also mirrors it into Enabled.
        /// </summary>
        private bool isEditable;

        /// <summary>
        /// TaskConfig is still null after this constructor runs, so every handler registered here
        /// returns early until a config is assigned.
        /// </summary>
        public Html2PdfTaskEditor()
        {
            InitializeComponent();

            editHtmlButton.Image = Resources.html_icon;

            // Both lists are filled straight from the enum values, so each item is the enum value
            // itself. The SelectedIndexChanged handlers rely on this when they parse
            // SelectedValue.ToString() back into the enum.
            pageSizeComboBox.DataSource = Enum.GetValues(typeof(PageSize));
            pageOrientationCb.DataSource = Enum.GetValues(typeof(PageOrientation));

            // The control has not been added to a form yet at this point, so ParentForm is null
            // and FormClosing is not hooked here. That hook is only made by later RegisterEvents
            // calls from UpdateTabs.
            RegisterEvents();
        }

        /// <summary>
        /// Attaches every change handler that copies control state into TaskConfig. It is always
        /// paired with UnregisterEvents in UpdateTabs, so each handler stays subscribed exactly
        /// once however often the tabs are rebuilt. previewBtn.Click and Load are wired in
        /// InitializeComponent instead and are not touched here.
        /// </summary>
        private void RegisterEvents()
        {
            // Register Events to the FormClosing event.
            if (ParentForm != null)
            {
                // Only takes effect once the control sits on a form; re-attached on every
                // UpdateTabs after a matching removal.
                ParentForm.FormClosing += OnFormClosing;
            }

            // Each numeric field gets two handlers. TextChanged stores the text whenever it parses
            // as an int, and Validated cleans up the text when focus leaves and writes it back,
            // which raises TextChanged again.
            marginTopField.CodeEditor.TextChanged += MarginTopEditorOnTextChanged;
            marginTopField.Validated += marginTopField_Validated;

            marginLeftField.CodeEditor.TextChanged += MarginLeftEditorOnTextChanged;
            marginLeftField.Validated += marginLeftField_Validated;

            marginRightField.CodeEditor.TextChanged += MarginRightEditorOnTextChanged;
            marginRightField.Validated += marginRightField_Validated;

            marginBottomField.CodeEditor.TextChanged += MarginBottomEditorOnTextChanged;
            marginBottomField.Validated += marginBottomField_Validated;

            manualXSizeField.CodeEditor.TextChanged += ManualXSizeEditorOnTextChanged;
            manualXSizeField.Validated += manualXSizeField_Validated;

            manualYSizeField.CodeEditor.TextChanged += ManualYSizeEditorOnTextChanged;
            manualYSizeField.Validated += manualYSizeField_Validated;

            // The prepend and append groups follow the same pattern: a checkbox for enabling, a
            // checkbox for using all pages, start and end page editors, and a record browser.
            enablePrependPdfCb.CheckedChanged += EnablePrependPdfCbChanged;
            prependUseAllCb.CheckedChanged += PrependUseAllCbChanged;
            prependStartPageField.CodeEditor.TextChanged += PrependStartPageEditorOnTextChanged;
            prependEndPageField.CodeEditor.TextChanged += PrependEndPageEditorOnTextChanged;
            pdfPrependRecBrowser.VariableReferenceChanged += pdfPrependRecBrowser_VariableReferenceChanged;

            designRb.CheckedChanged += DesignRbChanged;
            designAndRb.CheckedChanged += DesignAndRbChanged;
            mergeRb.CheckedChanged += MergeRbChanged;
            enableAppendPdfCb.CheckedChanged += EnableAppendPdfCbChanged;
            appendUseAllCb.CheckedChanged += AppendUseAllCbChanged;
            appendStartPageField.CodeEditor.TextChanged += AppendStartPageEditorOnTextChanged;
            appendEndPageField.CodeEditor.TextChanged += AppendEndPageEditorOnTextChanged;
            pdfAppendRecBrowser.VariableReferenceChanged += pdfAppendRecBrowser_VariableReferenceChanged;

            // selectPageLayoutRb alone gets a handler. It also fires when the radio button is
            // unchecked because manualPageLayoutRb was chosen, so the single handler covers both
            // buttons.
            pageSizeComboBox.SelectedIndexChanged += pageSizeCb_SelectedIndexChanged;
            pageOrientationCb.SelectedIndexChanged += pageOrientationCb_SelectedIndexChanged;
            editHtmlButton.Click += editHtmlButton_Click;
            selectPageLayoutRb.CheckedChanged += EnablePageLayoutSelectRbChanged;
        }

        /// <summary>
        /// Mirror of RegisterEvents; it must remove exactly the same set of handlers or UpdateTabs
        /// would leave duplicates behind.
        /// </summary>
        private void UnregisterEvents()
        {
            // Unregister form closing event.
            if (ParentForm != null)
            {
                ParentForm.FormClosing -= OnFormClosing;
            }

            marginTopField.CodeEditor.TextChanged -= MarginTopEditorOnTextChanged;
            marginTopField.Validated -= marginTopField_Validated;

            marginLeftField.CodeEditor.TextChanged -= MarginLeftEditorOnTextChanged;
            marginLeftField.Validated -= marginLeftField_Validated;

            marginRightField.CodeEditor.TextChanged -= MarginRightEditorOnTextChanged;
            marginRightField.Validated -= marginRightField_Validated;

            marginBottomField.CodeEditor.TextChanged -= MarginBottomEditorOnTextChanged;
            marginBottomField.Validated -= marginBottomField_Validated;

            manualXSizeField.CodeEditor.TextChanged -= ManualXSizeEditorOnTextChanged;
            manualXSizeField.Validated -= manualXSizeField_Validated;

            manualYSizeField.CodeEditor.TextChanged -= ManualYSizeEditorOnTextChanged;
            manualYSizeField.Validated -= manualYSizeField_Validated;

            enablePrependPdfCb.CheckedChanged -= EnablePrependPdfCbChanged;
            prependUseAllCb.CheckedChanged -= PrependUseAllCbChanged;
            prependStartPageField.CodeEditor.TextChanged -= PrependStartPageEditorOnTextChanged;
            prependEndPageField.CodeEditor.TextChanged -= PrependEndPageEditorOnTextChanged;
            pdfPrependRecBrowser.VariableReferenceChanged -= pdfPrependRecBrowser_VariableReferenceChanged;

            designRb.CheckedChanged -= DesignRbChanged;
            designAndRb.CheckedChanged -= DesignAndRbChanged;
            mergeRb.CheckedChanged -= MergeRbChanged;
            enableAppendPdfCb.CheckedChanged -= EnableAppendPdfCbChanged;
            appendUseAllCb.CheckedChanged -= AppendUseAllCbChanged;
            appendStartPageField.CodeEditor.TextChanged -= AppendStartPageEditorOnTextChanged;
            appendEndPageField.CodeEditor.TextChanged -= AppendEndPageEditorOnTextChanged;
            pdfAppendRecBrowser.VariableReferenceChanged -= pdfAppendRecBrowser_VariableReferenceChanged;

            pageSizeComboBox.SelectedIndexChanged -= pageSizeCb_SelectedIndexChanged;
            pageOrientationCb.SelectedIndexChanged -= pageOrientationCb_SelectedIndexChanged;
            editHtmlButton.Click -= editHtmlButton_Click;
            selectPageLayoutRb.CheckedChanged -= EnablePageLayoutSelectRbChanged;
        }

        /// <summary>
        /// Runs this() first, so the controls and handlers exist before the default config is built
        /// from the connector's default margin settings.
        /// </summary>
        public Html2PdfTaskEditor(Html2PdfConnector connector) : this()
        {
            this.connector = connector;
            // The four margins are stored as strings because the fields hold script text, which
            // may also be a braced expression rather than a number.
            TaskConfig = new Html2PdfTaskConfig
            {
                MarginTop = connector.Html2PdfConnectorParameters.DefaultMarginSettings.MarginTop.ToString(),
                MarginLeft = connector.Html2PdfConnectorParameters.DefaultMarginSettings.MarginLeft.ToString(),
                MarginRight = connector.Html2PdfConnectorParameters.DefaultMarginSettings.MarginRight.ToString(),
                MarginBottom = connector.Html2PdfConnectorParameters.DefaultMarginSettings.MarginBottom.ToString()
            };
            // Snapshot of the starting state; OnFormClosing compares it against TaskConfig.
            OriginalTaskConfig = TaskConfig.Copy();
        }

        /// <summary>
        /// The working config that every handler mutates and that CommandElementContents
        /// serializes.
        /// </summary>
        private Html2PdfTaskConfig TaskConfig
        {
            get;
            set;
        }

        /// <summary>
        /// Copy taken at construction and again in Bind; only its Html and Stylesheet are compared
        /// in OnFormClosing.
        /// </summary>
        private Html2PdfTaskConfig OriginalTaskConfig
        {
            get;
            set;
        }

        /// <summary>
        /// Order matters here. TaskConfig is replaced first, then each field is bound and filled,
        /// then the checkboxes and radio buttons are set, whose handlers adjust TaskConfig and the
        /// tabs, and finally UpdateTabs rebuilds the tab pages for the resulting state.
        /// </summary>
        public void Bind(XElement commandElementOrNull, IVariableSpace variableSpace, IApiConnectorServiceFactory factoryOrNull)
        {
            // Stored in a static holder before any field is bound.
            Html2PdfCurrent.VariableSpace = variableSpace;
            // The current config, which holds the connector's default margins when built by the
            // connector constructor, is handed to the parser together with the element, which may
            // be null for a new task.
            TaskConfig = Html2PdfTask.ParseHtml2PdfTaskConfig(commandElementOrNull, TaskConfig);
            // Retaken after parsing so that closing the form right away compares equal and shows
            // no warning.
            OriginalTaskConfig = TaskConfig.Copy();

            // Every ScriptControl callback follows the same pattern: it casts the value to a
            // string, stores it in the matching TaskConfig property and raises AcceptableChanged
            // so the host re-checks IsAcceptable.
            fileNameField.Bind(variableSpace, (v, s) =>
            {
                TaskConfig.FileName = (string)v;
                InvokeAcceptableChanged();
            });
            // A null or blank file name is shown as ".pdf" instead of being left empty.
            fileNameField.SetValue(!string.IsNullOrWhiteSpace(TaskConfig?.FileName) ? TaskConfig.FileName : ".pdf", false); // make sure the editor is updated

            // PrependRecScript is saved in a string like this: {[filename, base64data]}
            // so we trim it like this to retain only the actual variable path
            string prependRecScript = TaskConfig?.PrependRecScript;
            if (!string.IsNullOrEmpty(prependRecScript))
            {
                // Trim removes every leading and trailing brace, so "{Files.Cover}" becomes
                // "Files.Cover", which VariableUsage.Record expects as a bare path.
                prependRecScript = prependRecScript.Trim('{', '}');
                // Only FileRecord variables are offered in the browser; the append browser below
                // is bound the same way.
                pdfPrependRecBrowser.Bind(variableSpace, VariableUsage.Record(prependRecScript), true, WorkflowVariable.VariableType.FileRecord);
            }
            else
            {
                // With no stored script the browser is bound without a preselected variable.
                pdfPrependRecBrowser.Bind(variableSpace, null, true, WorkflowVariable.VariableType.FileRecord);
            }

            // AppendRecScript is saved in a string like this: {[filename, base64data]}
            // so we trim it like this to retain only the actual variable path
            string appendRecScript = TaskConfig?.AppendRecScript;
            if (!string.IsNullOrEmpty(appendRecScript))
            {
                appendRecScript = appendRecScript.Trim('{', '}');
                pdfAppendRecBrowser.Bind(variableSpace, VariableUsage.Record(appendRecScript), true, WorkflowVariable.VariableType.FileRecord);
            }
            else
            {
                pdfAppendRecBrowser.Bind(variableSpace, null, true, WorkflowVariable.VariableType.FileRecord);
            }

            // The margins, manual sizes and page ranges are all bound with the same pattern as the
            // file name.
            marginTopField.Bind(variableSpace, (v, s) =>
            {
                TaskConfig.MarginTop = (string)v;
                InvokeAcceptableChanged();
            });
            marginTopField.SetValue(TaskConfig.MarginTop, false);

            marginBottomField.Bind(variableSpace, (v, s) =>
            {
                TaskConfig.MarginBottom = (string)v;
                InvokeAcceptableChanged();
            });
            marginBottomField.SetValue(TaskConfig.MarginBottom, false);

            marginLeftField.Bind(variableSpace, (v, s) =>
            {
                TaskConfig.MarginLeft = (string)v;
                InvokeAcceptableChanged();
            });
            marginLeftField.SetValue(TaskConfig.MarginLeft, false);

            marginRightField.Bind(variableSpace, (v, s) =>
            {
                TaskConfig.MarginRight = (string)v;
                InvokeAcceptableChanged();
            });
            marginRightField.SetValue(TaskConfig.MarginRight, false);

            manualXSizeField.Bind(variableSpace, (v, s) =>
            {
                TaskConfig.ManualXSize = (string)v;
                InvokeAcceptableChanged();
            });
            manualXSizeField.SetValue(TaskConfig.ManualXSize, false);

            manualYSizeField.Bind(variableSpace, (v, s) =>
            {
                TaskConfig.ManualYSize = (string)v;
                InvokeAcceptableChanged();
            });
            manualYSizeField.SetValue(TaskConfig.ManualYSize, false);

            prependStartPageField.Bind(variableSpace, (v, s) =>
            {
                TaskConfig.PrependStartPage = (string)v;
                InvokeAcceptableChanged();
            });
            prependStartPageField.SetValue(TaskConfig.PrependStartPage, false);

            prependEndPageField.Bind(variableSpace, (v, s) =>
            {
                TaskConfig.PrependEndPage = (string)v;
                InvokeAcceptableChanged();
            });
            prependEndPageField.SetValue(TaskConfig.PrependEndPage, false);

            appendStartPageField.Bind(variableSpace, (v, s) =>
            {
                TaskConfig.AppendStartPage = (string)v;
                InvokeAcceptableChanged();
            });
            appendStartPageField.SetValue(TaskConfig.AppendStartPage, false);

            appendEndPageField.Bind(variableSpace, (v, s) =>
            {
                TaskConfig.AppendEndPage = (string)v;
                InvokeAcceptableChanged();
            });
            appendEndPageField.SetValue(TaskConfig.AppendEndPage, false);

            // Unlike the other fields, a change to the image script does not raise
            // AcceptableChanged.
            signatureField.Bind(variableSpace, (v, s) =>
            {
                TaskConfig.ImageScript = (string)v;
            });
            signatureField.SetValue(TaskConfig.ImageScript, false);

            // An existing task restores its stored size and orientation, while a new task gets
            // fixed defaults.
            if (commandElementOrNull != null)
            {
                // Matching is done by name. If no value matches, FirstOrDefault gives the enum's
                // zero value. Setting SelectedItem raises SelectedIndexChanged, which writes the
                // selection back into TaskConfig when the index changes.
                pageSizeComboBox.SelectedItem = Enum.GetValues(typeof(PageSize)).Cast<PageSize>()
                    .FirstOrDefault(e => e.ToString() == TaskConfig.PageSize.ToString());

                pageOrientationCb.SelectedItem = Enum.GetValues(typeof(PageOrientation)).Cast<PageOrientation>()
                    .FirstOrDefault(e => e.ToString() == TaskConfig.PageOrientation.ToString());
            }
            else
            {
                // For a new task these defaults reach TaskConfig through the SelectedIndexChanged
                // handlers when the selection changes.
                pageSizeComboBox.SelectedItem = PageSize.A4;
                pageOrientationCb.SelectedItem = PageOrientation.Portrait;
            }

            // Setting Checked raises CheckedChanged only when the value differs, and then
            // EnablePrependPdfCbChanged rebuilds the tabs.
            enablePrependPdfCb.Checked = TaskConfig.EnablePrependPdf;
            prependUseAllCb.Checked = TaskConfig.PrependUseAllPages;

            // Checking a radio button runs its mode handler. That handler can overwrite the
            // prepend and append flags just set above: Design clears both and Merge forces both
            // on.
            switch (TaskConfig.OperationMode)
            {
                case Html2PdfOperationMode.Design:
                    designRb.Checked = true;
                    break;
                case Html2PdfOperationMode.DesignAndMerge:
                    designAndRb.Checked = true;
                    break;
                case Html2PdfOperationMode.Merge:
                    mergeRb.Checked = true;
                    break;
                // Any unrecognised mode falls back to Design.
                default:
                    designRb.Checked = true;
                    break;
            }

            // Both buttons are set explicitly, so the layout radio pair always agrees with
            // ManualPageLayout even if neither changed.
            manualPageLayoutRb.Checked = TaskConfig.ManualPageLayout;
            selectPageLayoutRb.Checked = !TaskConfig.ManualPageLayout;

            enableAppendPdfCb.Checked = TaskConfig.EnableAppendPdf;
            appendUseAllCb.Checked = TaskConfig.AppendUseAllPages;

            // Raised with an empty string once binding is complete.
            HelpContextChanged?.Invoke(this, string.Empty);

            // Final rebuild so the tabs match the mode and flags after all the handlers above have
            // run.
            UpdateTabs();
        }

        /// <summary>
        /// Passes null as the event data; subscribers only learn that acceptability may have
        /// changed.
        /// </summary>
        private void InvokeAcceptableChanged()
        {
            AcceptableChanged?.Invoke(this, null);
        }

        public bool IsTrigger
        {
            get
            {
                return false;
            }
        }

        public bool IsEditable
        {
            get
            {
                return isEditable;
            }
            set
            {
                isEditable = value;
                // Disabling the UserControl also disables every child control, so the whole editor
                // becomes read-only.
                Enabled = value;
            }
        }

        /// <summary>
        /// An iterator, so nothing is serialized until enumeration. Each enumeration serializes the
        /// TaskConfig as it is at that moment and yields exactly one element.
        /// </summary>
        public IEnumerable<XElement> CommandElementContents
        {
            get
            {
                var commandSb = new StringBuilder();
                using (var writer = new StringWriter(commandSb))
                {
                    // The XML text goes into the StringBuilder through the writer and is then
                    // parsed back into an XElement.
                    XmlSerializerFactory<Html2PdfTaskConfig>.Serialize(writer, TaskConfig);

                    yield return XElement.Parse(commandSb.ToString());
                }
            }
        }

        public bool IsReversible
        {
            get
            {
                return true;
            }
        }

        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Only the file name, HTML, the four margins and the page size are checked; the
        /// stylesheet, image script and page ranges are not.
        /// </summary>
        public bool IsAcceptable
        {
            get
            {
                // Guard that lets the checks below use FileName and Html without a null test.
                if (TaskConfig?.FileName == null || TaskConfig.Html == null)
                {
                    return false;
                }

                // For example, a FileName of "  " fails the whitespace test, and an empty Html
                // string fails the Length test.
                return !string.IsNullOrWhiteSpace(TaskConfig.FileName) &&
                       TaskConfig.Html.Length > 0 &&
                       TaskConfig.MarginTop.Length > 0 &&
                       TaskConfig.MarginBottom.Length > 0 &&
                       TaskConfig.MarginLeft.Length > 0 &&
                       TaskConfig.MarginRight.Length > 0 &&
                       TaskConfig.PageSize != 0;
            }
        }

        public event EventHandler<EventArgs> AcceptableChanged;

        public event EventHandler<string> HelpContextChanged;

        public FlowConnectorOutputType RootOutputType
        {
            get
            {
                return FlowConnectorOutputType.File;
            }
        }

        public event EventHandler<EventArgs> RootOutputTypeChanged;

        /// <summary>
        /// Keeps enabled states in step with the flags: "use all pages" disables that side's start
        /// and end page inputs, and ManualPageLayout switches between the preset combo boxes and
        /// the manual width and height fields.
        /// </summary>
        private void UpdateControls()
        {
            if (TaskConfig == null)
            {
                return;
            }

            prependStartPageLabel.Enabled = !TaskConfig.PrependUseAllPages;
            prependStartPageField.Enabled = !TaskConfig.PrependUseAllPages;
            prependEndPageLabel.Enabled = !TaskConfig.PrependUseAllPages;
            prependEndPageField.Enabled = !TaskConfig.PrependUseAllPages;

            appendStartPageLabel.Enabled = !TaskConfig.AppendUseAllPages;
            appendStartPageField.Enabled = !TaskConfig.AppendUseAllPages;
            appendEndPageLabel.Enabled = !TaskConfig.AppendUseAllPages;
            appendEndPageField.Enabled = !TaskConfig.AppendUseAllPages;

            // The two groups are always opposites, so exactly one way of setting the page size is
            // editable.
            pageLayoutGb.Enabled = !TaskConfig.ManualPageLayout;
            pageOrientationCb.Enabled = !TaskConfig.ManualPageLayout;
            pageSizeComboBox.Enabled = !TaskConfig.ManualPageLayout;

            manualPageLayoutGb.Enabled = TaskConfig.ManualPageLayout;
            manualXSizeField.Enabled = TaskConfig.ManualPageLayout;
            manualYSizeField.Enabled = TaskConfig.ManualPageLayout;
        }

        /// <summary>
        /// Rebuilds the tab pages from the flags and keeps the user's current tab when it is still
        /// present. Handlers are detached during the rebuild and re-attached afterwards, which also
        /// re-hooks FormClosing once the control has a parent form.
        /// </summary>
        private void UpdateTabs()
        {
            // Return if the TaskConfig is not initiated yet.
            if (TaskConfig == null)
            {
                return;
            }

            // Unregister events before updating.
            UnregisterEvents();

            // Store currently selected tab if possible.
            var selectedTab = tabControl1.SelectedTab;

            // Clear and add tab pages.
            tabControl1.TabPages.Clear();
            // Tabs are added in the order prepend, design, append. For example, Merge mode shows
            // only the two PDF tabs, while DesignAndMerge with only prepend enabled shows Prepend
            // PDF and Design PDF.
            if (TaskConfig.EnablePrependPdf)
                tabControl1.TabPages.Add(prependPdfTab);
            if (TaskConfig.OperationMode == Html2PdfOperationMode.Design || TaskConfig.OperationMode == Html2PdfOperationMode.DesignAndMerge)
                tabControl1.TabPages.Add(designPdfTab);
            if (TaskConfig.EnableAppendPdf)
                tabControl1.TabPages.Add(appendPdfTab);

            // Select the tab again, if the previous index is still available.
            if (selectedTab != null && tabControl1.TabPages.Contains(selectedTab))
                tabControl1.SelectTab(selectedTab.Name);

            // Re-register events after updating.
            RegisterEvents();
        }

        /// <summary>
        /// Only changes to Html or Stylesheet lead to a warning; edits to margins, pages or mode
        /// close without one.
        /// </summary>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // Don't show message if the form closes due to windows shut-down to allow Designer to save.
            if (e.CloseReason == CloseReason.WindowsShutDown)
            {
                return;
            }

            // Check if the original task config has changed from the current one.
            if (OriginalTaskConfig.Html == TaskConfig.Html && OriginalTaskConfig.Stylesheet == TaskConfig.Stylesheet)
            {
                return;
            }

            // Use reflection to check if a "CANCEL"-button is active, because that means that
            // the last button that was pressed was not an action that updates the task, and
            // because of that we don't want to warn the user.
            var senderControl = sender.GetType().GetProperty("ActiveControl")?.GetValue(sender, null);
            // The closing form's ActiveControl and that control's Text are read by reflection. If
            // either is missing or null, closing goes ahead without a prompt.
            var activeControlText = senderControl?.GetType().GetProperty("Text")?.GetValue(senderControl, null);
            if (activeControlText == null)
            {
                return;
            }

            // Text "OK" means the task is being accepted, so closing goes ahead without a prompt.
            if ((string) activeControlText == "OK")
            {
                return;
            }

            // OK on this box means the user accepts losing the edits.
            var choice = MessageBox.Show(
                "The changes will not be saved",
                "Unsaved Changes",
                MessageBoxButtons.OKCancel,
                MessageBoxIcon.Warning);

            // The user accepted, so the close goes ahead.
            if (choice == DialogResult.OK)
            {
                return;
            }

            // Choosing Cancel keeps the form open.
            e.Cancel = true;
        }

        /// <summary>
        /// Assumes the combo box holds PageSize values as set in the constructor; the chosen value
        /// is turned into a name and parsed back.
        /// </summary>
        private void pageSizeCb_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (TaskConfig == null)
            {
                return;
            }

            // A failed parse leaves TaskConfig.PageSize unchanged.
            if (Enum.TryParse(pageSizeComboBox.SelectedValue.ToString(), out PageSize pageSize))
            {
                TaskConfig.PageSize = pageSize;
            }
        }

        private void pageOrientationCb_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (TaskConfig == null)
            {
                return;
            }

            if (Enum.TryParse(pageOrientationCb.SelectedValue.ToString(), out PageOrientation pageOrientation))
            {
                TaskConfig.PageOrientation = pageOrientation;
            }
        }

        /// <summary>
        /// Runs when focus leaves the field. Writing the cleaned text back raises TextChanged,
        /// whose handler then stores it in TaskConfig when it is an int.
        /// </summary>
        private void marginTopField_Validated(object sender, EventArgs e)
        {
            var text = ((ScriptControl)sender).CodeEditor.Text.Trim();
            text = text.Replace(" ", "");
            // Text with both braces counts as a script expression and is left exactly as typed,
            // apart from nothing being written back.
            if (text.Contains("{") && text.Contains("}"))
            {
                return;
            }
            // A text that is not an int keeps only its digits before any decimal separator. For
            // example "12.5pt" becomes "12", and "1 0" already became "10" through the space
            // removal above. "-5" parses as an int, so it is kept as it is.
            if (!int.TryParse(text, out _))
            {
                text = new string(text.TakeWhile(c => c != '.' && c != ',').Where(char.IsDigit).ToArray());
            }
            // For example, "abc" is reduced to "" and replaced by the connector's default top
            // margin. Without a connector, the value currently held in TaskConfig is used.
            if (text == "")
            {
                //Set to default if empty
                text = connector?.Html2PdfConnectorParameters.DefaultMarginSettings.MarginTop.ToString() 
                       ?? TaskConfig.MarginTop;
            }

            ((ScriptControl)sender).CodeEditor.Text = text;
        }

        /// <summary>
        /// Same cleanup as for the top margin, with the bottom default as fallback.
        /// </summary>
        private void marginBottomField_Validated(object sender, EventArgs e)
        {
            var text = ((ScriptControl)sender).CodeEditor.Text.Trim();
            text = text.Replace(" ", "");
            if (text.Contains("{") && text.Contains("}"))
            {
                return;
            }
            // For example, "12,7" stops at the comma and becomes "12".
            if (!int.TryParse(text, out _))
            {
                text = new string(text.TakeWhile(c => c != '.' && c != ',').Where(char.IsDigit).ToArray());
            }
            // Empty after cleanup means the bottom default from the connector, or the current
            // TaskConfig value when there is no connector.
            if (text == "")
            {
                //Set to default if empty
                text = connector?.Html2PdfConnectorParameters.DefaultMarginSettings.MarginBottom.ToString()
                       ?? TaskConfig.MarginBottom;
            }
            ((ScriptControl)sender).CodeEditor.Text = text;
        }

        /// <summary>
        /// Same cleanup as the top margin, falling back to the left default.
        /// </summary>
        private void marginLeftField_Validated(object sender, EventArgs e)
        {
            var text = ((ScriptControl)sender).CodeEditor.Text.Trim();
            text = text.Replace(" ", "");
            if (text.Contains("{") && text.Contains("}"))
            {
                return;
            }
            if (!int.TryParse(text, out _))
            {
                text = new string(text.TakeWhile(c => c != '.' && c != ',').Where(char.IsDigit).ToArray());
            }
            if (text == "")
            {
                //Set to default if empty
                text = connector?.Html2PdfConnectorParameters.DefaultMarginSettings.MarginLeft.ToString()
                       ?? TaskConfig.MarginLeft;
            }
            ((ScriptControl)sender).CodeEditor.Text = text;
        }

        /// <summary>
        /// Same cleanup as the top margin, falling back to the right default.
        /// </summary>
        private void marginRightField_Validated(object sender, EventArgs e)
        {
            var text = ((ScriptControl)sender).CodeEditor.Text.Trim();
            text = text.Replace(" ", "");
            if (text.Contains("{") && text.Contains("}"))
            {
                return;
            }
            if (!int.TryParse(text, out _))
            {
                text = new string(text.TakeWhile(c => c != '.' && c != ',').Where(char.IsDigit).ToArray());
            }
            if (text == "")
            {
                //Set to default if empty
                text = connector?.Html2PdfConnectorParameters.DefaultMarginSettings.MarginRight.ToString()
                       ?? TaskConfig.MarginRight;
            }
            ((ScriptControl)sender).CodeEditor.Text = text;
        }

        /// <summary>
        /// Static because it has no fallback and needs no instance state. Text that ends up empty
        /// is written back empty, and the TextChanged handler then ignores it because it is not an
        /// int.
        /// </summary>
        private static void manualXSizeField_Validated(object sender, EventArgs e)
        {
            var text = ((ScriptControl)sender).CodeEditor.Text.Trim();
            text = text.Replace(" ", "");
            if (text.Contains("{") && text.Contains("}"))
            {
                return;
            }
            // For example, "595.3" becomes "595".
            if (!int.TryParse(text, out _))
            {
                text = new string(text.TakeWhile(c => c != '.' && c != ',').Where(char.IsDigit).ToArray());
            }

            ((ScriptControl)sender).CodeEditor.Text = text;
        }

        /// <summary>
        /// Same cleanup as the width field, with no default when the text ends up empty.
        /// </summary>
        private static void manualYSizeField_Validated(object sender, EventArgs e)
        {
            var text = ((ScriptControl)sender).CodeEditor.Text.Trim();
            text = text.Replace(" ", "");
            if (text.Contains("{") && text.Contains("}"))
            {
                return;
            }
            if (!int.TryParse(text, out _))
            {
                text = new string(text.TakeWhile(c => c != '.' && c != ',').Where(char.IsDigit).ToArray());
            }

            ((ScriptControl)sender).CodeEditor.Text = text;
        }

        /// <summary>
        /// Stores the chosen record back in the braced form that Bind strips off.
        /// </summary>
        private void pdfPrependRecBrowser_VariableReferenceChanged(object sender, EventArgs e)
        {
            if (TaskConfig == null)
            {
                return;
            }

            // Changes raised while the browser cannot take focus, for example while it is hidden
            // or disabled, are ignored, so the stored script stays as it was.
            if (!((VariableBrowserControl)sender).CanFocus)
            {
                return;
            }

            if (pdfPrependRecBrowser.VariableUsage != null)
            {
                // Wrapping in braces makes the stored value a script such as "{Files.Cover}", the
                // same shape Bind trims.
                TaskConfig.PrependRecScript = "{" + pdfPrependRecBrowser.VariableUsage + "}";
            }
            else
            {
                // Clearing the browser clears the stored script, which Bind then treats as no
                // selection.
                TaskConfig.PrependRecScript = string.Empty;
            }
        }

        /// <summary>
        /// Same handling as the prepend browser, writing AppendRecScript instead.
        /// </summary>
        private void pdfAppendRecBrowser_VariableReferenceChanged(object sender, EventArgs e)
        {
            if (TaskConfig == null)
            {
                return;
            }

            if (!((VariableBrowserControl)sender).CanFocus)
            {
                return;
            }

            if (pdfAppendRecBrowser.VariableUsage != null)
            {
                TaskConfig.AppendRecScript = "{" + pdfAppendRecBrowser.VariableUsage + "}";
            }
            else
            {
                TaskConfig.AppendRecScript = string.Empty;
            }
        }

        /// <summary>
        /// Stores the text only when it parses as an int. Partial or script input, such as "1." or
        /// "{x}", leaves TaskConfig untouched here and is handled by the ScriptControl callback and
        /// the Validated cleanup.
        /// </summary>
        private void MarginTopEditorOnTextChanged(object sender, EventArgs e)
        {
            if (TaskConfig == null)
            {
                return;
            }

            if (!(sender is TextBox codeEditor))
            {
                return;
            }

            // int.TryParse accepts a leading sign and surrounding whitespace, so " 12 " passes and
            // is stored as "12" after the Trim below.
            if (!int.TryParse(codeEditor.Text, out _))
            {
                return;
            }

            TaskConfig.MarginTop = codeEditor.Text.Trim();
        }

        /// <summary>
        /// Same int-only rule as the top margin, for MarginLeft.
        /// </summary>
        private void MarginLeftEditorOnTextChanged(object sender, EventArgs eventArgs)
        {
            if (TaskConfig == null)
            {
                return;
            }

            if (!(sender is TextBox codeEditor))
            {
                return;
            }

            if (!int.TryParse(codeEditor.Text, out _))
            {
                return;
            }

            TaskConfig.MarginLeft = codeEditor.Text.Trim();
        }

        /// <summary>
        /// Same int-only rule, for MarginRight.
        /// </summary>
        private void MarginRightEditorOnTextChanged(object sender, EventArgs e)
        {
            if (TaskConfig == null)
            {
                return;
            }

            if (!(sender is TextBox codeEditor))
            {
                return;
            }

            if (!int.TryParse(codeEditor.Text, out _))
            {
                return;
            }

            TaskConfig.MarginRight = codeEditor.Text.Trim();
        }

        /// <summary>
        /// Same int-only rule, for MarginBottom.
        /// </summary>
        private void MarginBottomEditorOnTextChanged(object sender, EventArgs e)
        {
            if (TaskConfig == null)
            {
                return;
            }

            if (!(sender is TextBox codeEditor))
            {
                return;
            }

            if (!int.TryParse(codeEditor.Text, out _))
            {
                return;
            }

            TaskConfig.MarginBottom = codeEditor.Text.Trim();
        }

        /// <summary>
        /// Same int-only rule, for the manual width.
        /// </summary>
        private void ManualXSizeEditorOnTextChanged(object sender, EventArgs e)
        {
            if (TaskConfig == null)
            {
                return;
            }

            if (!(sender is TextBox codeEditor))
            {
                return;
            }

            if (!int.TryParse(codeEditor.Text, out _))
            {
                return;
            }

            TaskConfig.ManualXSize = codeEditor.Text.Trim();
        }

        /// <summary>
        /// Same int-only rule, for the manual height.
        /// </summary>
        private void ManualYSizeEditorOnTextChanged(object sender, EventArgs e)
        {
            if (TaskConfig == null)
            {
                return;
            }

            if (!(sender is TextBox codeEditor))
            {
                return;
            }

            if (!int.TryParse(codeEditor.Text, out _))
            {
                return;
            }

            TaskConfig.ManualYSize = codeEditor.Text.Trim();
        }

        /// <summary>
        /// Same int-only rule, for the first page taken from the prepend PDF.
        /// </summary>
        private void PrependStartPageEditorOnTextChanged(object sender, EventArgs e)
        {
            if (TaskConfig == null)
            {
                return;
            }

            if (!(sender is TextBox codeEditor))
            {
                return;
            }

            if (!int.TryParse(codeEditor.Text, out _))
            {
                return;
            }

            TaskConfig.PrependStartPage = codeEditor.Text.Trim();
        }

        /// <summary>
        /// Same int-only rule, for the last page taken from the prepend PDF.
        /// </summary>
        private void PrependEndPageEditorOnTextChanged(object sender, EventArgs e)
        {
            if (TaskConfig == null)
            {
                return;
            }

            if (!(sender is TextBox codeEditor))
            {
                return;
            }

            if (!int.TryParse(codeEditor.Text, out _))
            {
                return;
            }

            TaskConfig.PrependEndPage = codeEditor.Text.Trim();
        }

        /// <summary>
        /// Same int-only rule, for the first page taken from the append PDF.
        /// </summary>
        private void AppendStartPageEditorOnTextChanged(object sender, EventArgs e)
        {
            if (TaskConfig == null)
            {
                return;
            }

            if (!(sender is TextBox codeEditor))
            {
                return;
            }

            if (!int.TryParse(codeEditor.Text, out _))
            {
                return;
            }

            TaskConfig.AppendStartPage = codeEditor.Text.Trim();
        }

        /// <summary>
        /// Same int-only rule, for the last page taken from the append PDF.
        /// </summary>
        private void AppendEndPageEditorOnTextChanged(object sender, EventArgs e)
        {
            if (TaskConfig == null)
            {
                return;
            }

            if (!(sender is TextBox codeEditor))
            {
                return;
            }

            if (!int.TryParse(codeEditor.Text, out _))
            {
                return;
            }

            TaskConfig.AppendEndPage = codeEditor.Text.Trim();
        }

        /// <summary>
        /// Design only: the prepend and append options are hidden and both flags are cleared, so
        /// UpdateTabs leaves just the design tab.
        /// </summary>
        private void DesignRbChanged(object sender, EventArgs e)
        {
            if (TaskConfig == null)
            {
                return;
            }

            if (!(sender is RadioButton))
            {
                return;
            }

            // CheckedChanged also fires on the button being unchecked, so only the newly checked
            // button acts.
            if (!designRb.Checked)
            {
                return;
            }

            TaskConfig.OperationMode = Html2PdfOperationMode.Design;

            // The checkboxes are hidden but their Checked state is left alone; only the config
            // flags are cleared.
            enablePrependPdfCb.Visible = false;
            TaskConfig.EnablePrependPdf = false;

            enableAppendPdfCb.Visible = false;
            TaskConfig.EnableAppendPdf = false;

            UpdateControls();
            UpdateTabs();
        }

        /// <summary>
        /// Design plus merging: both checkboxes become visible, and the tab captions set by Merge
        /// mode are put back.
        /// </summary>
        private void DesignAndRbChanged(object sender, EventArgs e)
        {
            if (TaskConfig == null)
            {
                return;
            }

            if (!(sender is RadioButton))
            {
                return;
            }

            if (!designAndRb.Checked)
            {
                return;
            }

            TaskConfig.OperationMode = Html2PdfOperationMode.DesignAndMerge;

            enablePrependPdfCb.Visible = true;
            prependPdfTab.Text = "Prepend PDF";
            // Re-applies the stored flags. If a value differs, the checkbox handler runs and
            // rebuilds the tabs itself.
            enablePrependPdfCb.Checked = TaskConfig.EnablePrependPdf;

            enableAppendPdfCb.Visible = true;
            appendPdfTab.Text = "Append PDF";
            enableAppendPdfCb.Checked = TaskConfig.EnableAppendPdf;

            UpdateControls();
            UpdateTabs();
        }

        /// <summary>
        /// Pure merge: both PDFs are required, so both flags are forced on, their checkboxes
        /// hidden, and the tabs relabelled "PDF 1" and "PDF 2".
        /// </summary>
        private void MergeRbChanged(object sender, EventArgs e)
        {
            if (TaskConfig == null)
            {
                return;
            }

            if (!(sender is RadioButton))
            {
                return;
            }

            if (!mergeRb.Checked)
            {
                return;
            }

            TaskConfig.OperationMode = Html2PdfOperationMode.Merge;

            // If the checkbox was unchecked this raises EnablePrependPdfCbChanged. The explicit
            // flag assignment below covers the case where it was already checked and no event
            // fires.
            enablePrependPdfCb.Checked = true;
            enablePrependPdfCb.Visible = false;
            prependPdfTab.Text = "PDF 1";
            // Set directly so the flag is on even when the checkbox did not change.
            TaskConfig.EnablePrependPdf = true;

            enableAppendPdfCb.Checked = true;
            enableAppendPdfCb.Visible = false;
            appendPdfTab.Text = "PDF 2";
            TaskConfig.EnableAppendPdf = true;

            UpdateControls();
            UpdateTabs();
        }

        /// <summary>
        /// Copies the checkbox into the config and shows or hides the prepend tab to match.
        /// </summary>
        private void EnablePrependPdfCbChanged(object sender, EventArgs e)
        {
            if (TaskConfig == null)
            {
                return;
            }

            if (!(sender is CheckBox))
            {
                return;
            }

            TaskConfig.EnablePrependPdf = enablePrependPdfCb.Checked;

            // UpdateTabs detaches this handler while it runs; that is allowed while the event is
            // being raised.
            UpdateTabs();
        }

        /// <summary>
        /// Copies the checkbox into the config and shows or hides the append tab to match.
        /// </summary>
        private void EnableAppendPdfCbChanged(object sender, EventArgs e)
        {
            if (TaskConfig == null)
            {
                return;
            }

            if (!(sender is CheckBox))
            {
                return;
            }

            TaskConfig.EnableAppendPdf = enableAppendPdfCb.Checked;

            UpdateTabs();
        }

        /// <summary>
        /// Reads the manual button rather than the sender, so the result is correct whether this
        /// call came from selectPageLayoutRb being checked or unchecked.
        /// </summary>
        private void EnablePageLayoutSelectRbChanged(object sender, EventArgs e)
        {
            if (TaskConfig == null)
            {
                return;
            }

            if (!(sender is RadioButton))
            {
                return;
            }

            // For example, choosing Manual Page Layout sets ManualPageLayout to true, and
            // UpdateControls then enables the width and height fields and disables the preset
            // combo boxes.
            TaskConfig.ManualPageLayout = manualPageLayoutRb.Checked;

            UpdateControls();
        }

        private void editHtmlButton_Click(object sender, EventArgs e)
        {
            EditInHtmlEditorPopUpWindow();
        }

        /// <summary>
        /// Previews from the current config. A false result shows the returned info text in a
        /// message box.
        /// </summary>
        private void previewBtn_Click(object sender, EventArgs e)
        {
            var saveResult = Html2PdfPreview.PreviewPdf(connector, TaskConfig, out var info);
            if (!saveResult)
            {
                MessageBox.Show(info);
            }
        }

        /// <summary>
        /// Copies the checkbox into the config and enables or disables the prepend page range
        /// inputs through UpdateControls.
        /// </summary>
        private void PrependUseAllCbChanged(object sender, EventArgs e)
        {
            if (TaskConfig == null)
            {
                return;
            }

            if (!(sender is CheckBox))
            {
                return;
            }

            TaskConfig.PrependUseAllPages = prependUseAllCb.Checked;

            UpdateControls();
        }

        /// <summary>
        /// Same as the prepend case, for the append page range inputs.
        /// </summary>
        private void AppendUseAllCbChanged(object sender, EventArgs e)
        {
            if (TaskConfig == null)
            {
                return;
            }

            if (!(sender is CheckBox))
            {
                return;
            }

            TaskConfig.AppendUseAllPages = appendUseAllCb.Checked;

            UpdateControls();
        }

        /// <summary>
        /// The pop-up is bound to the current config before it is shown modally. Its outputs are
        /// read only after ShowDialog returns and before the using block disposes the form.
        /// </summary>
        private void EditInHtmlEditorPopUpWindow()
        {
            using (var htmlEditorPopUpForm = new HtmlEditorPopUpForm(connector))
            {
                // Bind to existing Task, if edit mode
                htmlEditorPopUpForm.Bind(TaskConfig);

                // Show Html Editor in PopUpWindow
                htmlEditorPopUpForm.ShowDialog(this);

                // Set outPutTextFields after editor is closed
                SetTextFromHtmlEditor(htmlEditorPopUpForm.OutputHtmlText);
                // Html and Stylesheet are overwritten with whatever the pop-up reports, whichever
                // way it was closed. These are the two values OnFormClosing compares with the
                // snapshot.
                SetTextFromCssEditor(htmlEditorPopUpForm.OutputCssText);

                // Needed to update task
                InvokeAcceptableChanged();
            }
        }

        /// <summary>
        /// Stores the stylesheet text; the HTML editor pop-up is the only caller here.
        /// </summary>
        private void SetTextFromCssEditor(string cssEditorPopUpFormOutputText)
        {
            TaskConfig.Stylesheet = cssEditorPopUpFormOutputText;
        }

        /// <summary>
        /// Stores the HTML text; the HTML editor pop-up is the only caller here.
        /// </summary>
        private void SetTextFromHtmlEditor(string htmlEditorPopUpFormOutputText)
        {
            TaskConfig.Html = htmlEditorPopUpFormOutputText;
        }

        /// <summary>
        /// Attaches help tooltips once the control loads. Each field's tip is set on both its label
        /// and its inner CodeEditor, so it shows wherever the mouse rests.
        /// </summary>
        private void Html2PdfTaskEditor_Load(object sender, EventArgs e)
        {
            // Delays are in milliseconds: a tip appears after 1 s, stays for 15 s and reappears
            // after 0.5 s when moving between controls. ShowAlways shows tips even when the form
            // is not active.
            var toolTip = new ToolTip
            {
                AutoPopDelay = 15000,
                InitialDelay = 1000,
                ReshowDelay = 500,
                ShowAlways = true
            };

            string tooltip = "File Name:" + Environment.NewLine + Environment.NewLine + "This will become the filename-part of the output file record.";
            toolTip.SetToolTip(fileNameLabel, tooltip);
            // Set on the inner CodeEditor as well as the label, because the editor child is what
            // sits under the mouse within the ScriptControl.
            toolTip.SetToolTip(fileNameField.CodeEditor, tooltip);

            tooltip = "Prepend PDF Pages:" + Environment.NewLine + Environment.NewLine + "If a previously created (or loaded) PDF file record is defined here," + Environment.NewLine + "the page(s) from this PDF Task will be added first to the output pdf file.";
            toolTip.SetToolTip(prependGb, tooltip);
            toolTip.SetToolTip(pdfPrependRecBrowser.Controls[0], tooltip); // Without this the element in the horizontal middle of the groupbox wont show any tooltip

            tooltip = "Append PDF Pages:" + Environment.NewLine + Environment.NewLine + "If a previously created (or loaded) PDF file record is defined here," + Environment.NewLine + "the page(s) from this PDF Task will be appended to the output pdf file.";
            toolTip.SetToolTip(appendGb, tooltip);
            toolTip.SetToolTip(pdfAppendRecBrowser.Controls[0], tooltip); // Without this the element in the horizontal middle of the groupbox wont show any tooltip

            tooltip = "Images / Signatures:" + Environment.NewLine + Environment.NewLine +
                      "Here you can supply a File Record ([filename,data]) or a Table of File Records." + Environment.NewLine +
                      "In your HTML code you can then refer to the file-names using the standard HTML <img src=\"filename\"> tag." + Environment.NewLine +
                      Environment.NewLine +
                      "The following image formats are supported:" + Environment.NewLine +
                      "* BMP" + Environment.NewLine +
                      "* GIF (with optional transparency)" + Environment.NewLine +
                      "* PNG (with optional transparency)" + Environment.NewLine +
                      "* JPEG" + Environment.NewLine +
                      "* TIFF (with optional transparency)";
            toolTip.SetToolTip(signatureLabel, tooltip);
            toolTip.SetToolTip(signatureField.CodeEditor, tooltip);

            tooltip = "Page Size:" + Environment.NewLine + Environment.NewLine +
                      "Select a predefined paper format as page size from this list" + Environment.NewLine +
                      "or define a manual width/height in DTP Points under Manual Page Size below.";
            toolTip.SetToolTip(pageSizeLabel, tooltip);
            toolTip.SetToolTip(pageSizeComboBox, tooltip);

            tooltip = "Page Orientation:" + Environment.NewLine + Environment.NewLine +
                      "Portrait or Landscape." + Environment.NewLine +
                      "This setting will be overriden if a manual width/height is defined below.";
            toolTip.SetToolTip(pageOrientationLabel, tooltip);
            toolTip.SetToolTip(pageOrientationCb, tooltip);

            tooltip = "Margin Top:" + Environment.NewLine + Environment.NewLine +
                      "Unit: DTP Points" + Environment.NewLine + "1 DTP Point = 1⁄72 inches = 25.4⁄72 mm = 0.3527 mm)";
            toolTip.SetToolTip(marginTopLabel, tooltip);
            toolTip.SetToolTip(marginTopField.CodeEditor, tooltip);

            tooltip = "Margin Left:" + Environment.NewLine + Environment.NewLine +
                      "Unit: DTP Points" + Environment.NewLine + "1 DTP Point = 1⁄72 inches = 25.4⁄72 mm = 0.3527 mm)";
            toolTip.SetToolTip(marginLeftLabel, tooltip);
            toolTip.SetToolTip(marginLeftField.CodeEditor, tooltip);

            tooltip = "Margin Bottom:" + Environment.NewLine + Environment.NewLine +
                      "Unit: DTP Points" + Environment.NewLine + "1 DTP Point = 1⁄72 inches = 25.4⁄72 mm = 0.3527 mm)";
            toolTip.SetToolTip(marginBottomLabel, tooltip);
            toolTip.SetToolTip(marginBottomField.CodeEditor, tooltip);

            tooltip = "Margin Right:" + Environment.NewLine + Environment.NewLine +
                      "Unit: DTP Points" + Environment.NewLine + "1 DTP Point = 1⁄72 inches = 25.4⁄72 mm = 0.3527 mm)";
            toolTip.SetToolTip(marginRightLabel, tooltip);
            toolTip.SetToolTip(marginRightField.CodeEditor, tooltip);

            tooltip = "Manual Size:" + Environment.NewLine + Environment.NewLine +
                      "These settings will override any selected Page Size or Page Orientation above." + Environment.NewLine +
                      "Note that both width and height must be specified in order to use the manual values." + Environment.NewLine + Environment.NewLine +
                      "Unit: DTP Points" + Environment.NewLine + "1 DTP Point = 1⁄72 inches = 25.4⁄72 mm = 0.3527 mm)";
            // The group-level tip covers the group's empty space; the width and height tips below
            // are set on their labels and editors.
            toolTip.SetToolTip(manualPageLayoutGb, tooltip);

            tooltip = "Manual Page Width:" + Environment.NewLine + Environment.NewLine +
                      "This setting will override any selected Page Size or Page Orientation above." + Environment.NewLine + Environment.NewLine +
                      "Note: The total Document Width in DTP Points will be the supplied width + Margin Left + Margin Right." + Environment.NewLine + Environment.NewLine +
                      "Unit: DTP Points" + Environment.NewLine + "1 DTP Point = 1⁄72 inches = 25.4⁄72 mm = 0.3527 mm)";
            toolTip.SetToolTip(manualXSizeFieldLabel, tooltip);
            toolTip.SetToolTip(manualXSizeField.CodeEditor, tooltip);

            tooltip = "Manual Page Height:" + Environment.NewLine + Environment.NewLine +
                      "This setting will override any selected Page Size or Page Orientation above." + Environment.NewLine + Environment.NewLine +
                      "Note: The total Document Height in DTP Points will be the supplied width + Margin Top + Margin Bottom." + Environment.NewLine + Environment.NewLine +
                      "Unit: DTP Points" + Environment.NewLine + "1 DTP Point = 1⁄72 inches = 25.4⁄72 mm = 0.3527 mm)";
            toolTip.SetToolTip(manualYSizeFieldLabel, tooltip);
            toolTip.SetToolTip(manualYSizeField.CodeEditor, tooltip);
        }
    }
}
