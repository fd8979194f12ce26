/*
 * Describes the FlowApplicationTasks plugin to the portal: Install seeds its Plugin row and an
 * onRowSelected command through raw SQL. The workflow logic reads three portlet properties:
 * crudWorkflow, dblClickWorkflow and every flowConfigurations row. GetAssociatedWorkflows collects
 * the workflow ids those properties reference. SetNewWorkflowIds takes a mapping from old to new
 * ids and rewrites dblClickWorkflow and each CustomFlow inside flowConfigurations in place. The
 * other interface members return empty results or do nothing.
 */
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.PortletPlugin.Models.Mappers;
using NServiceKit.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;

namespace ElbeRix.Portal.PortletPlugin.FlowApplicationTasks
{
    public class FlowApplicationTasksPluginPackage : IPluginPackage, IInstallable, ITranslatable, IPluginManifest, IChangeable, IConfigurable
    {
        private readonly IPortletPropertyService portletPropertyService;
        /// <summary>
        /// Used only by SetNewWorkflowIds, which edits the JSON as untyped dictionaries, so keys
        /// the code never touches are written back unchanged.
        /// </summary>
        private readonly JavaScriptSerializer serializer;
        /// <summary>
        /// Supplies the portlet's full property list, so that every row keyed flowConfigurations is
        /// processed, not just one.
        /// </summary>
        private readonly PortalUnitOfWork portalUnitOfWork;
        /// <summary>
        /// Used only by Install.
        /// </summary>
        private readonly IExecuteRawSqlService executeRawSqlService;

        public FlowApplicationTasksPluginPackage(PortalUnitOfWork portalUnitOfWork, IExecuteRawSqlService executeRawSqlService, IPortletPropertyService portletPropertyService, JavaScriptSerializer serializer)
        {
            this.portletPropertyService = portletPropertyService ?? throw new ArgumentNullException(nameof(portletPropertyService));
            this.serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        /// <summary>
        /// Matches the [Code] literal that Install inserts and that its Command insert looks up;
        /// changing one without the other breaks that lookup.
        /// </summary>
        public string Code => "FlowApplicationTasks";

        public string Description => "Flow Application Tasks";

        public IList<IError> Install()
        {

            // The Plugin row must be inserted first, because the Command insert below finds its
            // PluginId by a subquery on [Code].
            executeRawSqlService.Execute(@"INSERT INTO  [Plugin] ([Code], [Description], [State], [Type]) VALUES ('FlowApplicationTasks', 'Flow Application Tasks', 0, 0)", false);
            executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRowSelected', 0, (select Id from [Plugin] where [Code] = 'FlowApplicationTasks' ))", false);
            return null;
        }

        /// <summary>
        /// Reports no translatable text for this portlet.
        /// </summary>
        public IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int id)
        {
            return new Dictionary<string, string>();
        }

        public IReadOnlyDictionary<string, string> SetNewObjectIdsForPortletProperties(int portletId)
        {
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Makes no change; SetNewWorkflowIds is the only property rewrite in this package.
        /// </summary>
        public void SetNewQueryIdsForPortletProperties(int portletId, IReadOnlyDictionary<Guid, Guid> mappings)
        {
        }

        /// <summary>
        /// Ids missing from mappings, or mapped to a Workflow whose Id is Guid.Empty, are left as
        /// they are.
        /// </summary>
        public void SetNewWorkflowIds(int portletId, IReadOnlyDictionary<Guid, Workflow> mappings)
        {
            var dblWorkflowProperty = portletPropertyService.GetValueByPortletIdAndPropertyName(portletId, "dblClickWorkflow");

            if (!string.IsNullOrEmpty(dblWorkflowProperty.Value))
            {
                // JavaScriptSerializer returns a JSON object as a string-keyed dictionary, so the
                // indexers below read and write its fields directly.
                var dblClickWorkflowObject = serializer.Deserialize<dynamic>(dblWorkflowProperty.Value);

                // Id must be a GUID string; a missing key or an unparsable value throws here and
                // stops the whole remap.
                Guid dblWrkId = Guid.Parse(dblClickWorkflowObject["Id"]);
                if (mappings.ContainsKey(dblWrkId) && mappings[dblWrkId].Id != Guid.Empty)
                {
                    // Example: with mappings {A → Workflow{Id = B, Name = "Orders"}}, a stored Id
                    // of A becomes B and Name becomes Orders, while RootElementName keeps its old
                    // value if the new one is empty.
                    dblClickWorkflowObject["Id"] = mappings[dblWrkId].Id;
                    dblClickWorkflowObject["Name"] = mappings[dblWrkId].Name;

                    if (!string.IsNullOrEmpty(mappings[dblWrkId].RootElementName))
                    {
                        dblClickWorkflowObject["RootElementName"] = mappings[dblWrkId].RootElementName;
                    }

                    dynamic workflowJson = serializer.Serialize(dblClickWorkflowObject);
                    // Saves through the Key returned by the lookup above.
                    portletPropertyService.Set(dblWorkflowProperty.Key, workflowJson);
                }
            }

            var portletProperty = portalUnitOfWork.PortletRepository.GetById(portletId)
                .Properties.Where(x => x.PropertyKey == "flowConfigurations");

            foreach (var property in portletProperty)
            {
                // A value that deserializes to null, such as the JSON literal null, is skipped and
                // not saved.
                var flowConfigurations = serializer.Deserialize<List<dynamic>>(property.PropertyValue);
                if (flowConfigurations == null)
                {
                    continue;
                }

                foreach (var flowConfiguration in flowConfigurations)
                {

                    // A CustomFlow that is missing or stored as a plain string has no Id to remap and
                    // is passed over.
                    if (!flowConfiguration.ContainsKey("CustomFlow") || flowConfiguration["CustomFlow"] is string || flowConfiguration["CustomFlow"] == null) { continue; }

                    // The cast relies on JavaScriptSerializer producing a Dictionary for objects;
                    // changes to this dictionary show up when flowConfigurations is serialized
                    // again below.
                    var customFlowObject = (Dictionary<string, dynamic>)flowConfiguration["CustomFlow"];

                    Guid wrkId = Guid.Parse(customFlowObject["Id"]);

                    // Unlike the double-click case, only Id and Name are remapped here;
                    // RootElementName is left as stored.
                    if (mappings.ContainsKey(wrkId) && mappings[wrkId].Id != Guid.Empty)
                    {

                        customFlowObject["Id"] = mappings[wrkId].Id;
                        customFlowObject["Name"] = mappings[wrkId].Name;
                    }

                }

                // Every flowConfigurations property with a value is re-serialized and saved, even
                // when no entry changed.
                var flowConfigurationJson = serializer.Serialize(flowConfigurations);
                portletPropertyService.Set(property.Id, flowConfigurationJson);
            }
        }

        /// <summary>
        /// Returns each distinct referenced workflow keyed by its id; the values carry Name,
        /// RootElementName and a WorkflowType naming the source property, but their Id is left
        /// unset.
        /// </summary>
        public IReadOnlyDictionary<Guid, Workflow> GetAssociatedWorkflows(int id)
        {
            var workflows = new Dictionary<Guid, Workflow>();
            var crudWorkflowProperty = portletPropertyService.GetValueByPortletIdAndPropertyName(id, "crudWorkflow");

            if (!string.IsNullOrEmpty(crudWorkflowProperty.Value))
            {
                // Uses NServiceKit's typed deserializer, not the dictionary-based
                // JavaScriptSerializer that SetNewWorkflowIds uses.
                var crudWorkflow = JsonSerializer.DeserializeFromString<Workflow>(crudWorkflowProperty.Value);

                if (!workflows.ContainsKey(crudWorkflow.Id))
                {
                    workflows.Add(crudWorkflow.Id, new Workflow 
                    { 
                        Name = crudWorkflow.Name, 
                        RootElementName = crudWorkflow.RootElementName, 
                        WorkflowType = WorkflowType.Crud 
                    });
                }
            }

            var dblWorkflowProperty = portletPropertyService.GetValueByPortletIdAndPropertyName(id, "dblClickWorkflow");

            if (!string.IsNullOrEmpty(dblWorkflowProperty.Value))
            {
                var dblClickWorkflowObject = JsonSerializer.DeserializeFromString<Workflow>(dblWorkflowProperty.Value);

                // Sources are checked in crud, double-click, custom order, and the first entry for
                // an id wins: an id used as both crudWorkflow and dblClickWorkflow is reported
                // once, as WorkflowType.Crud.
                if (!workflows.ContainsKey(dblClickWorkflowObject.Id))
                {
                    workflows.Add(dblClickWorkflowObject.Id, new Workflow 
                    {
                        Name = dblClickWorkflowObject.Name, 
                        RootElementName = dblClickWorkflowObject.RootElementName, 
                        WorkflowType = WorkflowType.DoubleClick 
                    });
                }
            }

            var customWorkflowProperty = portalUnitOfWork.PortletRepository.GetById(id)
                .Properties.Where(x => x.PropertyKey == "flowConfigurations");

            foreach (var property in customWorkflowProperty)
            {
                // Null results are skipped, so a row holding the JSON literal null adds no
                // workflows.
                var flowConfigurations = JsonSerializer.DeserializeFromString<List<FlowConfiguration>>(property.PropertyValue);
                if (flowConfigurations == null)
                {
                    continue;
                }

                foreach (var flowConfiguration in flowConfigurations)
                {
                    // Entries without a CustomFlow are skipped, and the same id repeated across
                    // entries or rows yields a single Custom entry.
                    if (flowConfiguration.CustomFlow != null && !workflows.ContainsKey(flowConfiguration.CustomFlow.Id))
                    {
                        workflows.Add(flowConfiguration.CustomFlow.Id, new Workflow 
                        { 
                            Name = flowConfiguration.CustomFlow.Name, 
                            RootElementName = flowConfiguration.CustomFlow.RootElementName, 
                            WorkflowType = WorkflowType.Custom 
                        });
                    }
                }
            }

            return workflows;
        }

        public IReadOnlyList<string> GetAssociatedListOfValues(int id)
        {
            return new List<string>();
        }

        public void SetNewPortletIds(int portletId, Dictionary<int, int> portletIdsDictionary)
        {
        }

        /// <summary>
        /// Returns an empty string, not an empty JSON object.
        /// </summary>
        public string GetEmptyConfigurationObject()
        {
            return string.Empty;
        }

        public void ValidateModel(int id)
        {
        }
    }
}
