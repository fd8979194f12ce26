/*
 * A WinForms editor for one Maximo connector step: it either loads a stored command element
 * through Bind or lets the user pick a service in a dialog, and in both cases builds a details
 * editor shown inside a task panel. The detailsEditor field is the shared state, where null means
 * nothing is configured. IsAcceptable, RootOutputType, MaximoCommand and CommandElementContents
 * all read from that field. The AcceptableChanged and RootOutputTypeChanged events tell the host
 * to re-read those properties after a command is loaded or a service is switched.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Connector.Maximo;
using ElbeRix.Flow.Connector.Maximo.Maximo.Wrapper;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Controls.PropertyGrid;
using System.ComponentModel;
using System.Collections;
using ElbeRix.Flow.Designer.CodeEditor;
using System.Drawing;
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.UI.Maximo
{
    public class MaximoCommandEditor : UserControl, IFlowConnectorTaskEditor
    {
        /// <summary>
        /// Set once at construction; it is used only to point the service selector dialog at its
        /// source.
        /// </summary>
        private readonly string maximoBaseAddress;
        /// <summary>
        /// Stays null until Bind receives an element or the user confirms a service; the status
        /// properties below test this field.
        /// </summary>
        private MaximoCommandDetailsEditor detailsEditor;
        /// <summary>
        /// Kept from Bind so that a service chosen later through the dialog is bound against the
        /// same variable space.
        /// </summary>
        private IVariableSpace variableSpace;

        private IContainer components = null;
        private Label serviceNameLabel;
        private Button selectServiceButton;
        private ElbeRix.Controls.TaskPanel.TaskPanel detailsTaskPanel;

        public MaximoCommandEditor(string baseAddress)
        {
            InitializeComponent();

            this.maximoBaseAddress = baseAddress;
        }

        /// <summary>
        /// A null element leaves the editor empty, with no details editor, until the user picks a
        /// service.
        /// </summary>
        public void Bind(XElement commandElementOrNull, IVariableSpace variableSpace, IApiConnectorServiceFactory factoryOrNull)
        {
            // Stored before the null check, so an empty editor still has the variable space for a
            // later service selection.
            this.variableSpace = variableSpace;

            if (commandElementOrNull == null)
            {
                return;
            }

            // The parsed command supplies the service shown in the label and bound into the
            // details editor.
            var command = new MaximoCommand(commandElementOrNull);
            this.serviceNameLabel.Text = command.Service.ServiceName;

            this.detailsEditor = new MaximoCommandDetailsEditor();
            detailsEditor.Bind(command.Service, command, variableSpace);
            this.detailsTaskPanel.SetContentControl(this.detailsEditor);

            // Both events are raised only after detailsEditor is set, so handlers that read
            // RootOutputType or IsAcceptable see the loaded command.
            this.RootOutputTypeChanged?.Invoke(this, null);
            this.HelpContextChanged?.Invoke(this, string.Empty);
        }

        public IEnumerable<XElement> CommandElementContents
        {
            get
            {
                // Reading this before a command is configured throws rather than yielding nothing.
                // Because it is an iterator, the exception is thrown on enumeration, not when the
                // property is read.
                if (this.detailsEditor == null)
                {
                    throw new Exception("No command has been configured");
                }

                yield return this.detailsEditor.Command.ToXElement();
            }
        }

        /// <summary>
        /// Unlike CommandElementContents, this yields null instead of throwing when nothing is
        /// configured.
        /// </summary>
        public MaximoCommand MaximoCommand
        {
            get
            {
                return this.detailsEditor?.Command;
            }
        }

        /// <summary>
        /// Throws NullReferenceException while no command is configured, because detailsEditor is
        /// still null.
        /// </summary>
        public bool IsReversible => this.detailsEditor.Command.IsReversible;

        /// <summary>
        /// A constant: steps built by this editor are never triggers.
        /// </summary>
        public bool IsTrigger => false;

        public bool IsEditable { get; set; }

        public Control Control => this;

        private async void selectServiceButton_Click(object sender, EventArgs e)
        {
            using (var dialog = new ServiceSelectorDialog())
            {
                // The label text is passed as the current selection, which is the designer default
                // text until a service has been chosen.
                dialog.Bind(this.maximoBaseAddress, this.serviceNameLabel.Text);
                // The button stays disabled while the dialog is open and the service loads, so
                // that a second load cannot overlap this one.
                this.selectServiceButton.Enabled = false;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // The editor returned by this callback becomes the task panel's content once
                    // the awaited load finishes.
                    await this.detailsTaskPanel.SetContentControl(async () =>
                    {
                        var selectedService = await dialog.GetSelectedService();
                        // Parameter values from the previous service are kept, so entries whose
                        // names match in the new service survive the switch.
                        var memory = this.detailsEditor == null ? new Dictionary<string, string>() : this.detailsEditor.ReadParameterMemory();
                        this.serviceNameLabel.Text = selectedService.ServiceName;
                        var detailsEditor = new MaximoCommandDetailsEditor();
                        // A null command makes the new editor start from the selected service
                        // alone rather than from a stored command.
                        detailsEditor.Bind(new MaximoServiceWrapper(selectedService), null, this.variableSpace);
                        detailsEditor.RestoreParametersFromMemory(memory);
                        // detailsEditor is replaced only after the new editor is bound, so a
                        // failure during loading leaves the previous command in place.
                        this.detailsEditor = detailsEditor;
                        return detailsEditor;
                    });

                    // Raised after the await, so handlers see the new editor; a cancelled dialog
                    // raises neither event.
                    this.AcceptableChanged?.Invoke(this, null);
                    this.RootOutputTypeChanged?.Invoke(this, null);
                }
                this.selectServiceButton.Enabled = true;
            }
        }

        public bool IsAcceptable
        {
            get
            {
                // Acceptance depends only on a service being loaded; the parameter values
                // themselves are not checked here.
                return this.detailsEditor != null;
            }
        }

        public event EventHandler<EventArgs> AcceptableChanged;

        public FlowConnectorOutputType RootOutputType
        {
            get
            {
                // With no command there is no output, so the host gets None instead of an
                // exception.
                if (this.detailsEditor == null)
                {
                    return FlowConnectorOutputType.None;
                }

                // Only the type of the output matters here; a table result means the step produces
                // an array.
                if (this.detailsEditor.Command.GetOutput("x") is TableVariable)
                {
                    return FlowConnectorOutputType.Array;
                }

                return FlowConnectorOutputType.Object;
            }
        }

        public event EventHandler<EventArgs> RootOutputTypeChanged;

        public event EventHandler<string> HelpContextChanged;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a caption label, the "..." select button and the service name label in one row,
        /// with the task panel below. The task panel is anchored on all four sides, so it grows and
        /// shrinks with the control.
        /// </summary>
        private void InitializeComponent()
        {
            this.serviceNameLabel = new Label();
            this.selectServiceButton = new Button();
            this.detailsTaskPanel = new ElbeRix.Controls.TaskPanel.TaskPanel();
            Label label1 = new Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            label1.Location = new Point(5, 11);
            label1.Name = "label1";
            label1.Size = new Size(103, 17);
            label1.TabIndex = 0;
            label1.Text = "Maximo Service:";
            // 
            // serviceNameLabel
            // 
            this.serviceNameLabel.AutoSize = true;
            this.serviceNameLabel.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.serviceNameLabel.Location = new Point(139, 11);
            this.serviceNameLabel.Name = "serviceNameLabel";
            this.serviceNameLabel.Size = new Size(111, 17);
            this.serviceNameLabel.TabIndex = 1;
            this.serviceNameLabel.Text = "<None Selected>";
            // 
            // selectServiceButton
            // 
            this.selectServiceButton.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.selectServiceButton.Location = new Point(109, 9);
            this.selectServiceButton.Name = "selectServiceButton";
            this.selectServiceButton.Size = new Size(24, 23);
            this.selectServiceButton.TabIndex = 2;
            this.selectServiceButton.Text = "...";
            this.selectServiceButton.UseVisualStyleBackColor = true;
            this.selectServiceButton.Click += new EventHandler(this.selectServiceButton_Click);
            // 
            // detailsTaskPanel
            // 
            this.detailsTaskPanel.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.detailsTaskPanel.BackColor = SystemColors.Control;
            this.detailsTaskPanel.IdleText = "(No Service Selected)";
            this.detailsTaskPanel.LoadingText = "Loading Service...";
            this.detailsTaskPanel.Location = new Point(6, 49);
            this.detailsTaskPanel.Name = "detailsTaskPanel";
            this.detailsTaskPanel.Size = new Size(628, 285);
            this.detailsTaskPanel.TabIndex = 3;
            // 
            // MaximoCommandEditor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.detailsTaskPanel);
            this.Controls.Add(this.selectServiceButton);
            this.Controls.Add(this.serviceNameLabel);
            this.Controls.Add(label1);
            this.Name = "MaximoCommandEditor";
            this.Size = new Size(647, 337);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
