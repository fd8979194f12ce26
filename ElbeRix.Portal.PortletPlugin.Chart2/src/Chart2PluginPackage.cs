/*
 * Installs the Chart2 plugin by writing one Plugin row and five Command rows through the injected
 * raw SQL service. Install's first insert must come before the others, because each Command insert
 * finds its PluginId with a subquery on the plugin Code. The remaining package members do nothing
 * or return empty collections or an empty string.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.Chart2
{
    public class Chart2PluginPackage : IPluginPackage
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        /// <summary>
        /// Rejects a null service up front, so Install can call it without a check.
        /// </summary>
        public Chart2PluginPackage(IExecuteRawSqlService executeRawSqlService)
        {
            if (executeRawSqlService == null)
            {
                throw new ArgumentNullException("executeRawSqlService");
            }

            this.executeRawSqlService = executeRawSqlService;
        }

        /// <summary>
        /// Install puts this value straight into the SQL text, both as the stored Code and as the
        /// lookup key for PluginId.
        /// </summary>
        public string Code => "Chart2";

        public string Description => "Chart 2.0";

        public IList<IError> Install()
        {
            // Must run first: each later insert resolves PluginId by selecting the Plugin row with
            // this Code. If no such row exists, the subquery yields NULL. If two rows share the
            // Code, the scalar subquery returns several values and SQL Server raises an error.
            executeRawSqlService.Execute("INSERT INTO  [Plugin] ([Code], [Description], [State], [Type]) VALUES ('" + this.Code + "', '" + this.Description + "', 0, 0)", false);
            // The five inserts give onRowSelected and onRefresh both CommandType 0 and 1, and give
            // onFilter only CommandType 0.
            executeRawSqlService.Execute("INSERT INTO  [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRowSelected', 0, (select  Id from [Plugin] where [Code] = '" + this.Code + "' ))", false);
            executeRawSqlService.Execute("INSERT INTO  [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRefresh', 1, (select  Id from [Plugin] where [Code] = '" + this.Code + "' ))", false);
            executeRawSqlService.Execute("INSERT INTO  [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRefresh', 0, (select  Id from [Plugin] where [Code] = '" + this.Code + "' ))", false);
            executeRawSqlService.Execute("INSERT INTO  [Command] ([Code], [CommandType], [PluginId]) VALUES ('onFilter', 0, (select  Id from [Plugin] where [Code] = '" + this.Code + "' ))", false);
            executeRawSqlService.Execute("INSERT INTO  [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRowSelected', 1, (select Id from [Plugin] where [Code] = '" + this.Code + "' ))", false);
            // Returns an empty list after the inserts, since no errors are gathered here.
            return new List<IError>();
        }

        public IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int id)
        {
            return new Dictionary<string, string>();
        }

        public void ValidateModel(int id) 
        {
        }

        public IReadOnlyDictionary<string, string> SetNewObjectIdsForPortletProperties(int portletId) 
        {

            return new Dictionary<string, string>();
        }

        public void SetNewQueryIdsForPortletProperties(int portletId, IReadOnlyDictionary<Guid, Guid> mappings) 
        {

        }

        public void SetNewWorkflowIds(int portletId, IReadOnlyDictionary<Guid, Workflow> mappings) 
        {

        }

        public IReadOnlyDictionary<Guid, Workflow> GetAssociatedWorkflows(int id) 
        {
            return new Dictionary<Guid, Workflow>();
        }

        public IReadOnlyList<string> GetAssociatedListOfValues(int id) 
        {
            return new List<string>();
        }

        public void SetNewPortletIds(int portletId, Dictionary<int, int> portletIdsDictionary) 
        {

        }

        public string GetEmptyConfigurationObject() 
        {
            return string.Empty;
        }
    }
}
