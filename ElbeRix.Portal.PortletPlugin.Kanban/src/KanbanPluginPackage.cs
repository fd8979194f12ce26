/*
 * Installs the Kanban plugin row and maintains each Kanban portlet's configuration, which is
 * stored as JSON behind IPortletConfigurationService and read into KanbanConfiguration with
 * NServiceKit's JsonSerializer. Most methods load one portlet's configuration by id, then either
 * report data from it (translatable texts, workflows) or rewrite ids in it and store the result
 * with Set. GetTranslatableObjectsById and SetNewObjectIdsForPortletProperties select the same
 * codes, so each translation key's code is among those renamed. ValidateModel fills empty card row
 * and column codes, which keeps those codes from colliding as dictionary keys.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.PortletPlugin.Kanban.Configuration;
using NServiceKit.Text;

namespace ElbeRix.Portal.PortletPlugin.Kanban
{
    public class KanbanPluginPackage : IPluginPackage
    {
        /// <summary>
        /// Reads and writes a portlet's configuration JSON by portlet id. Each method below loads a
        /// fresh copy, so nothing is cached between calls.
        /// </summary>
        private readonly IPortletConfigurationService portletConfigurationService;
        private readonly IExecuteRawSqlService executeRawSqlService;

        public KanbanPluginPackage(IExecuteRawSqlService executeRawSqlService,
            IPortletConfigurationService portletConfigurationService)
        {
            // Both dependencies are checked here, so a missing one fails at construction rather
            // than on first use.
            this.portletConfigurationService = portletConfigurationService ?? throw new ArgumentNullException(nameof(portletConfigurationService));
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        /// <summary>
        /// Adds the Plugin row with Code 'Kanban', the same value as the Code property; the
        /// migrations find the plugin id through this code. No errors are collected here, so the
        /// returned list is empty whenever Execute returns.
        /// </summary>
        public IList<IError> Install()
        {
            var sql = "INSERT INTO  [Plugin] ([Code], [Description], [State], [Type]) " +
                      "VALUES ('Kanban', 'Kanban', 0, 0)";
            executeRawSqlService.Execute(sql, false);

            return new List<IError>();
        }

        /// <summary>
        /// Builds a map from translation key to source text, where each key is an element's Guid
        /// Code plus a suffix naming the text. For example, a column whose Text is "Done" adds the
        /// key "&lt;its Code&gt;-Text" with the value "Done". Dictionary.Add throws on a repeated
        /// key, so two elements sharing a code, such as two columns both left at Guid.Empty, stop
        /// the method.
        /// </summary>
        public IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int id)
        {
            var result = new Dictionary<string, string>();

            var cnf = JsonSerializer.DeserializeFromString<KanbanConfiguration>(portletConfigurationService.Get(id));

            if (cnf.FlowConfiguration?.CustomFlows != null)
            {
                foreach (var detail in cnf.FlowConfiguration?.CustomFlows)
                {
                    result.Add($"{detail.Code}-DisplayName", detail.DisplayName);
                }
            }

            // The header and the first row are listed even with a blank label. Rows two to four
            // are listed only when their label has text, the same rule
            // SetNewObjectIdsForPortletProperties uses.
            if (cnf.CardConfiguration?.DataRowHeader != null)
            {
                result.Add($"{cnf.CardConfiguration.DataRowHeader.Code}-Label", cnf.CardConfiguration.DataRowHeader.Label);
            }

            if (cnf.CardConfiguration?.DataRowOne != null)
            {
                result.Add($"{cnf.CardConfiguration.DataRowOne.Code}-Label", cnf.CardConfiguration.DataRowOne.Label);
            }

            if (cnf.CardConfiguration?.DataRowTwo != null)
            {
                if (!string.IsNullOrWhiteSpace(cnf.CardConfiguration?.DataRowTwo.Label))
                {
                    result.Add($"{cnf.CardConfiguration.DataRowTwo.Code}-Label", cnf.CardConfiguration.DataRowTwo.Label);
                }
            }

            if (cnf.CardConfiguration?.DataRowThree != null)
            {
                if (!string.IsNullOrWhiteSpace(cnf.CardConfiguration?.DataRowThree.Label))
                {
                    result.Add($"{cnf.CardConfiguration.DataRowThree.Code}-Label", cnf.CardConfiguration.DataRowThree.Label);
                }
            }

            if (cnf.CardConfiguration?.DataRowFour != null)
            {
                if (!string.IsNullOrWhiteSpace(cnf.CardConfiguration?.DataRowFour.Label))
                {
                    result.Add($"{cnf.CardConfiguration.DataRowFour.Code}-Label", cnf.CardConfiguration.DataRowFour.Label);
                }
            }

            // Code is a Guid, so the ?. chain yields Guid? and is null only when CardConfiguration
            // or TooltipConfiguration is null. An empty Guid means no tooltip code and adds
            // nothing.
            if (cnf.CardConfiguration?.TooltipConfiguration?.Code != null)
            {
                if (cnf.CardConfiguration?.TooltipConfiguration?.Code != Guid.Empty)
                {
                    result.Add($"{cnf.CardConfiguration.TooltipConfiguration.Code}-Tooltip", cnf.CardConfiguration.TooltipConfiguration.Tooltip);
                }
            }

            if (cnf.ColumnsConfigurations != null)
            {
                foreach (var column in cnf.ColumnsConfigurations)
                {
                    result.Add($"{column.Code}-Text", column.Text);
                }
            }

            return result;
        }

        public string Code => "Kanban";

        public string Description => "Kanban";

        /// <summary>
        /// Lists the workflows the board refers to, keyed by workflow Id and tagged with the role
        /// they fill. Each entry is a new Workflow holding only Id, Name and type. The first role
        /// found for an Id wins: if the double-click and drop tasks share an Id, one DoubleClick
        /// entry is returned and the drop task is not listed.
        /// </summary>
        public IReadOnlyDictionary<Guid, Workflow> GetAssociatedWorkflows(int id)
        {
            var result = new Dictionary<Guid, Workflow>();
            var cnf = JsonSerializer.DeserializeFromString<KanbanConfiguration>(portletConfigurationService.Get(id));

            if (cnf.FlowConfiguration.DoubleClickTask != null && !result.ContainsKey(cnf.FlowConfiguration.DoubleClickTask.Id))
            { 
                result.Add(cnf.FlowConfiguration.DoubleClickTask.Id, new Workflow
                { 
                    Id = cnf.FlowConfiguration.DoubleClickTask.Id,
                    Name = cnf.FlowConfiguration.DoubleClickTask.Name,
                    WorkflowType = WorkflowType.DoubleClick,
                });
            }

            if (cnf.FlowConfiguration.DropTask != null && !result.ContainsKey(cnf.FlowConfiguration.DropTask.Id))
            {
                result.Add(cnf.FlowConfiguration.DropTask.Id, new Workflow
                {
                    Id = cnf.FlowConfiguration.DropTask.Id,
                    Name = cnf.FlowConfiguration.DropTask.Name,
                    WorkflowType = WorkflowType.DropTask,
                });
            }

            if (cnf.FlowConfiguration.CustomFlows != null)
            {
                if (cnf.FlowConfiguration.CustomFlows.Count > 0)
                {
                    foreach (var detail in cnf.FlowConfiguration.CustomFlows)
                    {
                        // A custom flow whose Id already appears, from a task or an earlier custom
                        // flow, is skipped, so that Id keeps the earlier role.
                        if (!result.ContainsKey(detail.CustomFlow.Id))
                        {
                            result.Add(detail.CustomFlow.Id, new Workflow
                            {
                                Id = detail.CustomFlow.Id,
                                Name = detail.CustomFlow.Name,
                                WorkflowType = WorkflowType.Custom,
                            });
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Points the board's workflow references at new workflows using mappings keyed by the
        /// current Id. References with no mapping keep their Id and Name. The configuration is
        /// stored again even when nothing matched.
        /// </summary>
        public void SetNewWorkflowIds(
            int portletId,
            IReadOnlyDictionary<Guid, Workflow> mappings)
        {
            var cnf = JsonSerializer.DeserializeFromString<KanbanConfiguration>(portletConfigurationService.Get(portletId));
            
            if (cnf.FlowConfiguration.DoubleClickTask != null && mappings.ContainsKey(cnf.FlowConfiguration.DoubleClickTask.Id))
            {
                // Name is copied before Id because mappings is indexed by the current Id. With a
                // mapping A → {Id B, Name "X"}, the name becomes "X" and then the Id becomes B;
                // overwriting Id first would look up B instead.
                cnf.FlowConfiguration.DoubleClickTask.Name = mappings[cnf.FlowConfiguration.DoubleClickTask.Id].Name;
                cnf.FlowConfiguration.DoubleClickTask.Id = mappings[cnf.FlowConfiguration.DoubleClickTask.Id].Id;
            }
            
            if (cnf.FlowConfiguration.DropTask != null && mappings.ContainsKey(cnf.FlowConfiguration.DropTask.Id))
            {
                cnf.FlowConfiguration.DropTask.Name = mappings[cnf.FlowConfiguration.DropTask.Id].Name;
                cnf.FlowConfiguration.DropTask.Id = mappings[cnf.FlowConfiguration.DropTask.Id].Id;
            }

            if (cnf.FlowConfiguration.CustomFlows != null)
            {
                if (cnf.FlowConfiguration.CustomFlows.Count > 0)
                {
                    foreach (var detail in cnf.FlowConfiguration.CustomFlows)
                    {
                        // Uses the same lookup order as the tasks above, applied to each custom
                        // flow's workflow.
                        if (mappings.ContainsKey(detail.CustomFlow.Id))
                        {
                            detail.CustomFlow.Name = mappings[detail.CustomFlow.Id].Name;
                            detail.CustomFlow.Id = mappings[detail.CustomFlow.Id].Id;
                        }
                    }
                }
            }

            var newConfiguration = JsonSerializer.SerializeToString(cnf);
            portletConfigurationService.Set(portletId, newConfiguration);
        }

        public IReadOnlyList<string> GetAssociatedListOfValues(int id)
        {
            return new List<string>();
        }

        /// <summary>
        /// Gives a new Guid to each custom flow, each column, the header, the first row, each
        /// labelled row from two to four and a non-empty tooltip code. It stores the result and
        /// returns a map of old code to new code, both as Guid.ToString() text. A repeated old code
        /// makes Dictionary.Add throw before Set runs, so the stored configuration is unchanged in
        /// that case.
        /// </summary>
        public IReadOnlyDictionary<string, string> SetNewObjectIdsForPortletProperties(int portletId)
        {
            var mapping = new Dictionary<string, string>();
            var cnf = JsonSerializer.DeserializeFromString<KanbanConfiguration>(portletConfigurationService.Get(portletId));
            
            // With no custom flow list, only the custom flows are skipped; columns and card rows
            // are still renamed and saved.
            if (cnf.FlowConfiguration?.CustomFlows != null)
            {
                foreach (var detail in cnf.FlowConfiguration?.CustomFlows)
                {
                    // The old code is read before it is replaced so the map can pair the two.
                    var oldId = detail.Code.ToString();
                    detail.Code = Guid.NewGuid();
                    mapping.Add(oldId, detail.Code.ToString());
                }
            }

            if (cnf.ColumnsConfigurations != null)
            {
                foreach (var column in cnf.ColumnsConfigurations)
                {
                    var oldId = column.Code.ToString();
                    column.Code = Guid.NewGuid();
                    mapping.Add(oldId, column.Code.ToString());
                }
            }

            if (cnf.CardConfiguration?.DataRowHeader != null)
            {
                var oldId = cnf.CardConfiguration.DataRowHeader.Code.ToString();
                cnf.CardConfiguration.DataRowHeader.Code = Guid.NewGuid();
                mapping.Add(oldId, cnf.CardConfiguration.DataRowHeader.Code.ToString());
            }

            if (cnf.CardConfiguration?.DataRowOne != null)
            {
                var oldId = cnf.CardConfiguration.DataRowOne.Code.ToString();
                cnf.CardConfiguration.DataRowOne.Code = Guid.NewGuid();
                mapping.Add(oldId, cnf.CardConfiguration.DataRowOne.Code.ToString());
            }

            // Rows two to four are renamed only when labelled, matching
            // GetTranslatableObjectsById, so every key that method builds has an entry here.
            if (cnf.CardConfiguration?.DataRowTwo != null)
            {
                if (!string.IsNullOrWhiteSpace(cnf.CardConfiguration?.DataRowTwo.Label))
                {
                    var oldId = cnf.CardConfiguration.DataRowTwo.Code.ToString();
                    cnf.CardConfiguration.DataRowTwo.Code = Guid.NewGuid();
                    mapping.Add(oldId, cnf.CardConfiguration.DataRowTwo.Code.ToString());
                }
            }

            if (cnf.CardConfiguration?.DataRowThree != null)
            {
                if (!string.IsNullOrWhiteSpace(cnf.CardConfiguration?.DataRowThree.Label))
                {
                    var oldId = cnf.CardConfiguration.DataRowThree.Code.ToString();
                    cnf.CardConfiguration.DataRowThree.Code = Guid.NewGuid();
                    mapping.Add(oldId, cnf.CardConfiguration.DataRowThree.Code.ToString());
                }
            }

            if (cnf.CardConfiguration?.DataRowFour != null)
            {
                if (!string.IsNullOrWhiteSpace(cnf.CardConfiguration?.DataRowFour.Label))
                {
                    var oldId = cnf.CardConfiguration.DataRowFour.Code.ToString();
                    cnf.CardConfiguration.DataRowFour.Code = Guid.NewGuid();
                    mapping.Add(oldId, cnf.CardConfiguration.DataRowFour.Code.ToString());
                }
            }

            if (cnf.CardConfiguration?.TooltipConfiguration?.Code != null)
            {
                if (cnf.CardConfiguration?.TooltipConfiguration?.Code != Guid.Empty)
                {
                    var oldId = cnf.CardConfiguration?.TooltipConfiguration?.Code.ToString();
                    cnf.CardConfiguration.TooltipConfiguration.Code = Guid.NewGuid();
                    mapping.Add(oldId, cnf.CardConfiguration.TooltipConfiguration.Code.ToString());
                }
            }

            // Set runs only after every code is replaced, so either all new codes are stored or,
            // on an exception above, none are.
            var newConfiguration = JsonSerializer.SerializeToString(cnf);
            portletConfigurationService.Set(portletId, newConfiguration);

            return mapping;
        }

        public void SetNewQueryIdsForPortletProperties(int portletId, IReadOnlyDictionary<Guid, Guid> mappings)
        {
        }

        public void SetNewPortletIds(int portletId, Dictionary<int, int> portletIdsDictionary)
        {
        }

        /// <summary>
        /// A fresh KanbanConfiguration has every section created and an empty column list, while
        /// card rows and flow tasks are null.
        /// </summary>
        public string GetEmptyConfigurationObject()
        {
            return JsonSerializer.SerializeToString(new KanbanConfiguration());
        }

        /// <summary>
        /// Replaces Guid.Empty codes on the card rows and columns with new Guids, whatever the
        /// label, so later translation and renaming have distinct codes to key on. Tooltip and
        /// custom flow codes are not touched. A configuration that deserializes to null is left as
        /// it is.
        /// </summary>
        public void ValidateModel(int portletId)
        {
            var cnf = JsonSerializer.DeserializeFromString<KanbanConfiguration>(portletConfigurationService.Get(portletId));

            if (cnf != null)
            { 
                var saveFlag = false;

                if (cnf.CardConfiguration.DataRowHeader != null && cnf.CardConfiguration.DataRowHeader.Code == Guid.Empty)
                {
                    cnf.CardConfiguration.DataRowHeader.Code = Guid.NewGuid();
                    saveFlag = true;
                }

                if (cnf.CardConfiguration?.DataRowOne != null && cnf.CardConfiguration?.DataRowOne?.Code == Guid.Empty)
                {
                    cnf.CardConfiguration.DataRowOne.Code = Guid.NewGuid();
                    saveFlag = true;
                }

                if (cnf.CardConfiguration?.DataRowTwo != null && cnf.CardConfiguration?.DataRowTwo?.Code == Guid.Empty)
                {
                    cnf.CardConfiguration.DataRowTwo.Code = Guid.NewGuid();
                    saveFlag = true;
                }

                if (cnf.CardConfiguration?.DataRowThree != null && cnf.CardConfiguration?.DataRowThree?.Code == Guid.Empty)
                {
                    cnf.CardConfiguration.DataRowThree.Code = Guid.NewGuid();
                    saveFlag = true;
                }

                if (cnf.CardConfiguration?.DataRowFour != null && cnf.CardConfiguration?.DataRowFour?.Code == Guid.Empty)
                {
                    cnf.CardConfiguration.DataRowFour.Code = Guid.NewGuid();
                    saveFlag = true;
                }

                if (cnf.ColumnsConfigurations != null)
                {
                    foreach (var column in cnf.ColumnsConfigurations)
                    {
                        if (column.Code == Guid.Empty)
                        {
                            column.Code = Guid.NewGuid();
                            saveFlag = true;
                        }
                    }
                }

                // When nothing needed filling, nothing is written, so an already complete
                // configuration is not stored again.
                if (!saveFlag)
                {
                    return;
                }

                var newConfiguration = JsonSerializer.SerializeToString(cnf);
                portletConfigurationService.Set(portletId, newConfiguration);
            }
        }
    }
}
