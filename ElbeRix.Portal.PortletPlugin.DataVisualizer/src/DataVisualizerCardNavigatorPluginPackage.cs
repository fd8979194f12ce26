namespace ElbeRix.Portal.PortletPlugin.DataVisualizer
{
    using ElbeRix.Portal.DAL.Repositories;
    using ElbeRix.Portal.Interfaces;
    using NServiceKit.Text;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// This is for plugin installation and works with plugin manifests
    /// </summary>
    public class DataVisualizerCardNavigatorPluginPackage : IPluginPackage
    {
        /// <summary>
        /// Used only by SetNewPortletIds, to write the remapped card list back to each property.
        /// </summary>
        private readonly IPortletPropertyService portletPropertyService;
        private readonly PortalUnitOfWork portalUnitOfWork;
        private readonly IExecuteRawSqlService executeRawSqlService;

        /// <summary>
        /// The Plugin row is inserted under this code and the Command rows find their PluginId by
        /// it, so it must match wherever the plugin is looked up.
        /// </summary>
        private const string PluginCode = "DataVisualizerCardNavigator";

        public DataVisualizerCardNavigatorPluginPackage(
            PortalUnitOfWork portalUnitOfWork,
            IExecuteRawSqlService executeRawSqlService,
            IPortletPropertyService portletPropertyService)
        {
            this.portletPropertyService = portletPropertyService ?? throw new ArgumentNullException(nameof(portletPropertyService));
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        /// <summary>
        /// This returns the plugin signature
        /// </summary>
        public string Code => PluginCode;

        /// <summary>
        /// This is the plugin description
        /// </summary>
        public string Description => "Data Visualizer Navigator";

        /// <summary>
        /// This method Install plugin into the DB, you can execute raw sql or use services
        /// </summary>
        public IList<IError> Install()
        {
            // The Plugin row must be inserted first, because the Command inserts below look up its
            // Id by Code through a subquery.
            executeRawSqlService.Execute($"INSERT INTO  [Plugin] ([Code], [Description], [State], [Type]) VALUES ('{Code}', '{Description}', 0, 0)", false);
            // The same command code is registered twice, once per CommandType value (0 and 1).
            executeRawSqlService.Execute($"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRowSelected', 0, (select Id from [Plugin] where [Code] = '{Code}' ))", false);
            executeRawSqlService.Execute($"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRowSelected', 1, (select Id from [Plugin] where [Code] = '{Code}' ))", false);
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
            // A portlet can hold several properties keyed "CardList", and each one is rewritten
            // separately.
            var cardList = portalUnitOfWork.PortletRepository.GetById(portletId).Properties.Where(x => x.PropertyKey == "CardList");
            foreach (var item in cardList)
            {
                // Each CardList value is a JSON array of AssociatedPortlet entries, and each entry
                // carries the id of a linked portlet.
                var portlets = JsonSerializer.DeserializeFromString<List<Models.Mappers.AssociatedPortlet>>(item.PropertyValue);
                foreach (var portlet in portlets)
                {
                    // Ids missing from the map are kept as they are, so links to portlets outside
                    // the copied set still point at the old portlet.
                    if (portletIdsDictionary.ContainsKey(portlet.PortletId))
                    {
                        // For example, with a map of {12: 40}, an entry with PortletId 12 becomes
                        // 40 and an entry with 13 stays 13.
                        portlet.PortletId = portletIdsDictionary[portlet.PortletId];
                    }
                }
                var jsonValue = JsonSerializer.SerializeToString(portlets);
                // Every CardList property is written back, even when no id in it changed.
                portletPropertyService.Set(item.Id, jsonValue);
            }
        }

        /// <summary>
        /// This method validates the model
        /// </summary>
        /// <param name="id">Portlet Id</param>
        public void ValidateModel(int id)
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
    }
}
