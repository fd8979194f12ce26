/*
 * Registers the plugin in the database and keeps the workflow references that a portlet stores as
 * JSON in its properties in step with workflow ids. Install adds a Plugin row and then a Command
 * row that is linked to it. GetAssociatedWorkflows and SetNewWorkflowIds each walk the same three
 * kinds of property: dblClickWorkflow, Application, and every flowConfigurations property on the
 * portlet. The first collects workflow ids, names and types, and the second rewrites those ids
 * from an old-to-new mapping. Reads go through the property service and the portlet repository,
 * and writes go through portletPropertyService.Set. The other interface members return empty
 * values or do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.Interfaces;
using NServiceKit.Text;
using ElbeRix.Portal.PortletPlugin.Models.Mappers;

namespace ElbeRix.Portal.PortletPlugin.FlowApplicationOverview
{
    public class FlowApplicationOverviewPluginPackage : IPluginPackage, IInstallable, ITranslatable, IPluginManifest, IChangeable, IConfigurable
    {
        private readonly IPortletPropertyService portletPropertyService;
        private readonly JavaScriptSerializer serializer;
        private readonly PortalUnitOfWork portalUnitOfWork;
        private readonly IExecuteRawSqlService executeRawSqlService;

        /// <summary>
        /// Each dependency is checked for null here, so the methods below use the fields without
        /// checks.
        /// </summary>
        public FlowApplicationOverviewPluginPackage(PortalUnitOfWork portalUnitOfWork, IExecuteRawSqlService executeRawSqlService, IPortletPropertyService portletPropertyService,JavaScriptSerializer serializer)
        {
            if (portletPropertyService == null)
                throw new ArgumentNullException("portletPropertyService");
            if (serializer == null)
                throw new ArgumentNullException("serializer");
            if (portalUnitOfWork == null)
                throw new ArgumentNullException("portalUnitOfWork");
            if (executeRawSqlService == null)
                throw new ArgumentNullException("executeRawSqlService");

            this.portletPropertyService = portletPropertyService;
            this.serializer = serializer;
            this.portalUnitOfWork = portalUnitOfWork;
            this.executeRawSqlService = executeRawSqlService;
        }

        /// <summary>
        /// The same literal appears in the Install SQL. The Command insert finds the plugin's Id by
        /// this code, so the two must stay equal.
        /// </summary>
        public string Code
        {
            get { return "FlowApplicationOverview"; }
        }

        public string Description
        {
            get { return "Flow Application Overview"; }
        }
        /// <summary>
        /// The statements run in this order because the Command row's PluginId comes from a
        /// subquery on the Plugin row that the first insert creates. The method returns null rather
        /// than an empty error list.
        /// </summary>
        public IList<IError> Install()
        {
            executeRawSqlService.Execute(
                "INSERT INTO  [Plugin] ([Code], [Description], [State], [Type]) VALUES ('FlowApplicationOverview', 'Flow Application Overview', 0, 0)", false);
            executeRawSqlService.Execute(
                "INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRowSelected', 1, (select Id from [Plugin] where [Code] = 'FlowApplicationOverview' ))", false);
            return null;
        }

        /// <summary>
        /// A new empty dictionary is returned on each call, so this plugin reports no translatable
        /// objects.
        /// </summary>
        public IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int id)
        {
            
            return new Dictionary<string,string>();
        }

        public IReadOnlyDictionary<string,string> SetNewObjectIdsForPortletProperties(int portletId)
        {
            return new Dictionary<string,string>();
        }

        public void SetNewQueryIdsForPortletProperties(int portletId, IReadOnlyDictionary<Guid, Guid> mappings)
        {
            
        }

        /// <summary>
        /// Mappings are keyed by old workflow id. A stored reference is rewritten only when its id
        /// is a key and the mapped Workflow has a non-empty Id; otherwise the property is left
        /// unchanged. For example, dblClickWorkflow {"Id":A,"Name":"X","RootElementName":"R"} with
        /// A mapped to {Id B, Name "Y", empty RootElementName} becomes
        /// {"Id":B,"Name":"Y","RootElementName":"R"}.
        /// </summary>
        public void SetNewWorkflowIds(int portletId, IReadOnlyDictionary<Guid, Workflow> mappings)
        {
            var dblClickWorkflow = portletPropertyService.GetValueByPortletIdAndPropertyName(portletId, "dblClickWorkflow");
            if (!string.IsNullOrEmpty(dblClickWorkflow.Value))
            {
                // The serializer turns the JSON object into a dictionary reached through dynamic.
                // Guid.Parse then throws if the stored Id is not a GUID string.
                var dblClickWorkflowProperty = serializer.Deserialize<dynamic>(dblClickWorkflow.Value);
                Guid dblClickWorkflowId = Guid.Parse(dblClickWorkflowProperty["Id"]);
                if (mappings.ContainsKey(dblClickWorkflowId) && mappings[dblClickWorkflowId].Id != Guid.Empty)
                {
                    dblClickWorkflowProperty["Id"] = mappings[dblClickWorkflowId].Id;
                    dblClickWorkflowProperty["Name"] = mappings[dblClickWorkflowId].Name;
                    // An empty RootElementName in the mapping keeps the old root element name
                    // rather than clearing it.
                    if (!string.IsNullOrEmpty(mappings[dblClickWorkflowId].RootElementName))
                        dblClickWorkflowProperty["RootElementName"] = mappings[dblClickWorkflowId].RootElementName;
                    
                    
                    var modifiedProperty = serializer.Serialize(dblClickWorkflowProperty);
                    portletPropertyService.Set(dblClickWorkflow.Key, modifiedProperty);
                }
            }
            // The Application property follows the same remapping steps as dblClickWorkflow.
            var application = portletPropertyService.GetValueByPortletIdAndPropertyName(portletId, "Application");
            if (!string.IsNullOrEmpty(application.Value))
            {
                var applicationProperty = serializer.Deserialize<dynamic>(application.Value);
                Guid applicationId = Guid.Parse(applicationProperty["Id"]);
                if (mappings.ContainsKey(applicationId) && mappings[applicationId].Id != Guid.Empty)
                {
                    applicationProperty["Id"] = mappings[applicationId].Id;
                    applicationProperty["Name"] = mappings[applicationId].Name;
                    if (!string.IsNullOrEmpty(mappings[applicationId].RootElementName))
                        applicationProperty["RootElementName"] = mappings[applicationId].RootElementName;
                    
                    
                    var modifiedProperty = serializer.Serialize(applicationProperty);
                    portletPropertyService.Set(application.Key, modifiedProperty);
                }
            }
            // A portlet can hold several properties with this key. They are read from the
            // repository so that each one can be written back through its own property Id.
            var flowConfigurationProperties = portalUnitOfWork.PortletRepository.GetById(portletId).Properties.Where(x => x.PropertyKey == "flowConfigurations");
            foreach (var propty in flowConfigurationProperties)
            {
                var objects =
                    serializer
                        .Deserialize<List<dynamic>>(
                            propty.PropertyValue);
                if (objects == null)
                    continue;

                foreach (var componentConfig in objects)
                {
                    // Only a CustomFlow stored as a JSON object is remapped. A missing, null or
                    // string CustomFlow is passed over. Unlike the two single properties,
                    // RootElementName is not changed here.
                    if (componentConfig.ContainsKey("CustomFlow") && componentConfig["CustomFlow"] != null && !(componentConfig["CustomFlow"] is string))
                    {
                        var config = (Dictionary<string, object>)componentConfig["CustomFlow"];
                        // Casting to dynamic makes Guid.Parse bind at run time to the string value
                        // held in the object-typed entry.
                        Guid customFlowId = Guid.Parse((dynamic)config["Id"]);
                        if (mappings.ContainsKey(customFlowId) && mappings[customFlowId].Id != Guid.Empty)
                        {
                            config["Id"] = mappings[customFlowId].Id;
                            config["Name"] = mappings[customFlowId].Name;
                        }
                    }
                }

                // Every flowConfigurations property with a value is serialized and saved again,
                // even when no CustomFlow matched a mapping.
                var modifiedProperty2 = serializer.Serialize(objects);
                portletPropertyService.Set(propty.Id, modifiedProperty2);
            }
        }

        /// <summary>
        /// Here the JSON is read into typed classes with NServiceKit rather than into dynamic
        /// dictionaries. Lookups run in the order double-click, Application, then custom flows, and
        /// the first occurrence of an id wins. An id used both as the double-click workflow and in
        /// a CustomFlow is therefore reported once, as DoubleClick.
        /// </summary>
        public IReadOnlyDictionary<Guid, Workflow> GetAssociatedWorkflows(int id)
        {
            var workflows = new Dictionary<Guid, Workflow>();
            var dblClickWorkflow = portletPropertyService.GetValueByPortletIdAndPropertyName(id, "dblClickWorkflow");
            if (!string.IsNullOrEmpty(dblClickWorkflow.Value))
            {
                // The Workflow's Id becomes the dictionary key. A fresh Workflow is stored
                // carrying only name, root element name and the type that records where the
                // reference was found.
                var dblClickWorkflowProperty = JsonSerializer.DeserializeFromString<ElbeRix.Portal.Interfaces.Workflow>(dblClickWorkflow.Value);

                if (!workflows.ContainsKey(dblClickWorkflowProperty.Id))
                {
                    workflows.Add(dblClickWorkflowProperty.Id,new Workflow{Name = dblClickWorkflowProperty.Name, RootElementName = dblClickWorkflowProperty.RootElementName,WorkflowType = WorkflowType.DoubleClick});
                } 
            }
            var application = portletPropertyService.GetValueByPortletIdAndPropertyName(id, "Application");
            if (!string.IsNullOrEmpty(application.Value))
            {
                var applicationProperty = JsonSerializer.DeserializeFromString<ElbeRix.Portal.Interfaces.Workflow>(application.Value);

                if (!workflows.ContainsKey(applicationProperty.Id))
                {
                    workflows.Add(applicationProperty.Id,new Workflow{Name = applicationProperty.Name, RootElementName = applicationProperty.RootElementName,WorkflowType = WorkflowType.Application});
                } 
            }
            var flowConfigurationProperties = portalUnitOfWork.PortletRepository.GetById(id).Properties.Where(x => x.PropertyKey == "flowConfigurations");
            foreach (var propty in flowConfigurationProperties)
            {
                var objects =
                    JsonSerializer
                        .DeserializeFromString<List<ElbeRix.Portal.PortletPlugin.Models.Mappers.FlowConfiguration>>(
                            propty.PropertyValue);
                // Properties whose value deserializes to null are skipped, so they add nothing to
                // the result.
                if (objects == null)
                    continue;
                // Configurations without a CustomFlow are filtered out. Each remaining flow id is
                // added as a Custom workflow unless an earlier step has already added it.
                foreach (var componentConfig in objects.Where(conf => conf.CustomFlow != null))
                {
                    if (!workflows.ContainsKey(componentConfig.CustomFlow.Id))
                    {
                        workflows.Add(componentConfig.CustomFlow.Id, new Workflow
                        {
                            Name = componentConfig.CustomFlow.Name, RootElementName = componentConfig.CustomFlow.RootElementName,WorkflowType = WorkflowType.Custom
                        });
                    }

                }
            }

         

            return workflows;
        }

        /// <summary>
        /// The plugin reports no lists of values.
        /// </summary>
        public IReadOnlyList<string> GetAssociatedListOfValues(int id)
        {
            return new List<string>();
        }

        /// <summary>
        /// Portlet id remapping has no effect on this plugin's properties.
        /// </summary>
        public void SetNewPortletIds(int portletId, Dictionary<int, int> portletIdsDictionary)
        {
            return;
        }

        /// <summary>
        /// An empty string, not null, signals that the plugin has no configuration object.
        /// </summary>
        public string GetEmptyConfigurationObject()
        {
            return string.Empty;
        }

        /// <summary>
        /// No checks are made, so ValidateModel accepts any portlet id.
        /// </summary>
        public void ValidateModel(int id)
        {
        }
    }
}
