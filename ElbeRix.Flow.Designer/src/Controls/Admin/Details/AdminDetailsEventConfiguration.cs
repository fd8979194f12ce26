/*
 * Shows a read-only summary of an event configuration in the property grid. Reload first looks up
 * the server object that owns the event's workflow version and picks that version from its list.
 * It then copies the event and version details into one SharedEventData. A reflecting adapter
 * shows that object, and its BeforeDisplayProperty handler replaces each row with a disabled text
 * box, or with a tree view for start parameters. The column-width helper then sizes the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Designer.Properties;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine;
using SharedFlowServerObjectVersion = ElbeRix.Flow.Communication.DC.WorkflowAdministration.SharedFlowServerObjectVersion;
using SharedFlowServerObject = ElbeRix.Flow.Communication.DC.WorkflowAdministration.SharedFlowServerObject;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Designer.Controls.Admin.Details
{
    public class AdminDetailsEventConfiguration : AdminDetailsGridView
    {
        public async Task Reload(SharedEventConfiguration eventRequest)
        {


            SharedFlowServerObject serverObject = null;

           // The lookup runs on a thread-pool task. serverObject is assigned inside the closure
           // and is set once the outer await finishes, so the code below sees the result.
           await   Task.Run(async () => 
            {
                serverObject = await this.Presenter.AdminSession.WorkflowAdminSession.GetServerObjectFromVersionIdentifier(eventRequest.WorkflowVersionIdentifier);

            });
         

            // Stays null when no server object was found or when no version matches the
            // identifier, and the null-conditional fallbacks below then apply.
            SharedFlowServerObjectVersion serverObjectVersion = null;
            if (serverObject != null)
            {

                await Task.Run(() => 
                {
                    // The server object holds several versions, and only the one whose identifier
                    // matches the event request is used; FirstOrDefault yields null when none
                    // matches.
                    serverObjectVersion = serverObject.Versions.FirstOrDefault(x => x.VersionIdentifier == eventRequest.WorkflowVersionIdentifier);
                });
            }


            // Missing version data falls back to defaults: Version becomes 0, Status and Errors
            // become empty strings, and the identifier becomes Guid.Empty. CreatedBy stays null
            // when there is no server object.
            SharedEventData systemEventData = new SharedEventData
              {
                  EventName = eventRequest.EventName,
                  Timestamp = serverObjectVersion?.CheckInTime,
                  Version = serverObjectVersion?.VersionNumber ?? 0,
                  CreatedBy = serverObject?.MetaData.ApplicationMetaData["CreatedBy"],
                  Login = eventRequest.Login,
                  Status = serverObjectVersion?.State.ToString() ?? "",
                  WorkflowVersionIdentifier = serverObjectVersion?.VersionIdentifier ?? Guid.Empty,
                  Errors = serverObjectVersion?.Errors.ToString() ?? "",
                  StartParameters = eventRequest.StartParameters,
              };

            ReflectingPropertyGridAdapter adapter = new ReflectingPropertyGridAdapter(systemEventData);
            // The version identifier is never shown, whether or not a workflow was found.
            adapter.IgnoreProperties.Add(typeof(SharedEventData).GetProperty("WorkflowVersionIdentifier"));
            // Without a server object the workflow-related rows and Login are hidden, leaving rows
            // such as EventName, Timestamp and StartParameters.
            if (serverObject ==null)
            {
                adapter.IgnoreProperties.Add(typeof(SharedEventData).GetProperty("Status"));
                adapter.IgnoreProperties.Add(typeof(SharedEventData).GetProperty("Version"));
                adapter.IgnoreProperties.Add(typeof(SharedEventData).GetProperty("CreatedBy"));
                adapter.IgnoreProperties.Add(typeof(SharedEventData).GetProperty("Login"));
                adapter.IgnoreProperties.Add(typeof(SharedEventData).GetProperty("Errors"));
            }
           
            adapter.BeforeDisplayProperty += (s, e) =>
            {                
                switch (e.PropertyInfo.Name)
                {
                    case "EventName":
                        {
                            TextBoxContainer textTemplateControl = new TextBoxContainer();
                            textTemplateControl.TextBox.Enabled = false;
                            // Underscores are shown as spaces, so "Order_Created" displays as
                            // "Order Created".
                            textTemplateControl.TextBox.Text = eventRequest.EventName.Replace("_", " ");
                            e.Control = textTemplateControl;                            
                        } break;
                    case "Timestamp":
                        {
                            TextBoxContainer textTemplateControl = new TextBoxContainer();
                            textTemplateControl.TextBox.Enabled = false;
                            // A null Timestamp means no version was resolved, so a placeholder
                            // text is shown in its place.
                            textTemplateControl.TextBox.Text = systemEventData.Timestamp == null ? "No workflow selected" : systemEventData.Timestamp.ToString();
                            e.Control = textTemplateControl;
                        } break;
                    case "Status":
                        {
                            TextBoxContainer textTemplateControl = new TextBoxContainer();
                            textTemplateControl.TextBox.Enabled = false;
                            textTemplateControl.TextBox.Text = systemEventData.Status;
                            e.Control = textTemplateControl;
                        } break;
                    case "CreatedBy":
                        {
                            TextBoxContainer textTemplateControl = new TextBoxContainer();
                            textTemplateControl.TextBox.Enabled = false;
                            textTemplateControl.TextBox.Text = systemEventData.CreatedBy;
                            e.Control = textTemplateControl;
                        } break;
                    case "Version":
                        {
                            TextBoxContainer textTemplateControl = new TextBoxContainer();
                            textTemplateControl.TextBox.Enabled = false;
                            textTemplateControl.TextBox.Text = systemEventData.Version.ToString();
                            e.Control = textTemplateControl;
                        } break;
                    case "Errors":
                        {
                            TextBoxContainer textTemplateControl = new TextBoxContainer();
                            textTemplateControl.TextBox.Enabled = false;
                            textTemplateControl.TextBox.Text = systemEventData.Errors;
                            e.Control = textTemplateControl;
                        } break;
                    case "Login":
                        {
                            TextBoxContainer textTemplateControl = new TextBoxContainer();
                            textTemplateControl.TextBox.Enabled = false;
                            textTemplateControl.TextBox.Text = systemEventData.Login ;
                            e.Control = textTemplateControl;
                        } break;
                    case "StartParameters":
                        {
                            // A null or empty parameter string gets a disabled placeholder box
                            // instead of a tree, so nothing is parsed.
                            if (string.IsNullOrEmpty(eventRequest.StartParameters))
                            {
                                TextBoxContainer textTemplateControl1 = new TextBoxContainer()
                                {
                                    TextBox =
                                    {
                                        Enabled = false,
                                        Text = "No start parameters"
                                    }
                                };
                                e.Control = textTemplateControl1;
                            } else
                            {
                            TreeView treeView = new TreeView
                            {
                                BorderStyle = BorderStyle.None
                            };
                            var xmlSchema = eventRequest.StartParameters;

                            // Only the first variable from the parsed schema becomes the root
                            // node, so the parse must yield at least one variable or First throws.
                            var variable = VariableSchema.Parse(xmlSchema).First();
                            var node = new TreeNode(variable.Name);
                            // Record and table roots get their members as children. Any other root
                            // type is shown as a single node without error, unlike inside
                            // AddSiblings.
                            switch (variable)
                            {
                                case RecordVariable record: AddSiblings(node, record.Members.Values); break;
                                case TableVariable table: AddSiblings(node, table.Members.Values); break;
                            }
                            treeView.Nodes.Add(node);
                            treeView.ExpandAll();
                            // The tree is sized to fit every node without scrolling.
                            // GetNodeCount(true) counts nested nodes too, so a root with three
                            // simple members gives 4 nodes, and with an ItemHeight of 16 the
                            // height is 4 × 16 + 25 = 89.
                            treeView.Height = treeView.GetNodeCount(true) * treeView.ItemHeight + 25;
                            e.Control = treeView;
                        }
                        } break;
                }
                // Builds the subtree depth first: each member's own members are added under its
                // node before that node is attached to the parent. Simple variables are leaves,
                // and an unknown variable type throws.
                static void AddSiblings(TreeNode node, IEnumerable<WorkflowVariable> variables)
                {
                    foreach (var member in variables)
                    {
                        var child = new TreeNode(member.Name);
                        switch (member)
                        {
                            case RecordVariable record: AddSiblings(child, record.Members.Values); break;
                            case TableVariable table: AddSiblings(child, table.Members.Values); break;
                            case SimpleVariable simple: break;
                            default: throw new NotImplementedException("Unrecognized variable type");
                        }
                    node.Nodes.Add(child);
                }
                }
            };


            amazingPropertyGrid.PropertyGridAdapter = adapter;
            // The same type-name key is used to read the stored label width and to attach the
            // resize handling, so both refer to the same setting.
            amazingPropertyGrid.SetLabelColumnWidth(AmazingGridColumnWidthHelper.GetLabelColumnWidth(nameof(SharedEventConfiguration)));
            AmazingGridColumnWidthHelper.AttachResizeEndedEvents(nameof(SharedEventConfiguration), amazingPropertyGrid);

        }
    }
}
