namespace ElbeRix.Portal.PortletPlugin.DataVisualizer
{
    using ElbeRix.Portal.Interfaces;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Data Visualizer Card plugin package
    /// </summary>
    public class DataVisualizerCardPluginPackage : IPluginPackage
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        /// <summary>
        /// The Plugin row is inserted under this code and the Command rows find their PluginId by
        /// it.
        /// </summary>
        private const string PluginCode = "DataVisualizerCard";

        public DataVisualizerCardPluginPackage(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        /// <summary>
        /// This returns the plugin signature
        /// </summary>
        public string Code => PluginCode;

        /// <summary>
        /// This is the plugin description
        /// </summary>
        public string Description => "Data Visualizer Card";

        /// <summary>
        /// This method Install plugin into the DB, you can execute raw sql or use services
        /// </summary>
        public IList<IError> Install()
        {
            // The Plugin row must exist before the Command inserts, because they resolve PluginId
            // with a subquery on Code.
            executeRawSqlService.Execute($"INSERT INTO  [Plugin] ([Code], [Description], [State], [Type]) VALUES ('{Code}', '{Description}', 0, 0)", false);
            // onFilter is registered only with CommandType 0, while onRefresh and onRowSelected
            // are registered with both 0 and 1.
            executeRawSqlService.Execute($"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onFilter', 0, (select  Id from [Plugin] where [Code] = '{Code}' ))", false);
            executeRawSqlService.Execute($"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRefresh', 0, (select  Id from [Plugin] where [Code] = '{Code}' ))", false);
            executeRawSqlService.Execute($"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRowSelected', 0, (select  Id from [Plugin] where [Code] = '{Code}' ))", false);
            executeRawSqlService.Execute($"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRefresh', 1, (select  Id from [Plugin] where [Code] = '{Code}' ))", false);
            executeRawSqlService.Execute($"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRowSelected', 1, (select  Id from [Plugin] where [Code] = '{Code}' ))", false);
            // A null result is returned rather than an empty error list.
            return null;
        }

        /// <summary>
        /// This method returns the translations of the portlet
        /// </summary>
        /// <param name="id">Portlet identifier</param>
        public IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int id)
        {
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// This method set new object ids in portlet properties
        /// </summary>
        /// <param name="portletId">Portlet identifier</param>
        /// <returns>A map containing old object ids and the associated new object id</returns>
        public IReadOnlyDictionary<string, string> SetNewObjectIdsForPortletProperties(int portletId)
        {
            // not needed
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// This method set new query ids in portlet properties
        /// </summary>
        public void SetNewQueryIdsForPortletProperties(int portletId, IReadOnlyDictionary<Guid, Guid> mappings)
        {
            // not needed
        }

        /// <summary>
        /// This method set new workflow IDs
        /// </summary>
        public void SetNewWorkflowIds(int portletId, IReadOnlyDictionary<Guid, Workflow> mappings)
        {
            // not needed
        }

        /// <summary>
        /// This method get the associated workflows
        /// </summary>
        /// <returns>A IReadOnlyDictionary</returns>
        public IReadOnlyDictionary<Guid, Workflow> GetAssociatedWorkflows(int id)
        {
            // not needed
            return new Dictionary<Guid, Workflow>();
        }

        /// <summary>
        /// This method get associated list of values
        /// </summary>
        public IReadOnlyList<string> GetAssociatedListOfValues(int id)
        {
            return new List<string>();
        }

        /// <summary>
        /// This method Set new portlet Ids
        /// </summary>
        /// <param name="portletId">Portlet Id</param>
        /// <param name="portletIdsDictionary">Portlet Ids</param>
        public void SetNewPortletIds(int portletId, Dictionary<int, int> portletIdsDictionary)
        {
            // not needed
        }

        /// <summary>
        /// This method gets an empty configuration object
        /// </summary>
        public string GetEmptyConfigurationObject()
        {
            return string.Empty;
        }

        /// <summary>
        /// This method validates the model
        /// </summary>
        /// <param name="id">Portlet Id</param>
        public void ValidateModel(int id)
        {
            // not needed
        }
    }
}
