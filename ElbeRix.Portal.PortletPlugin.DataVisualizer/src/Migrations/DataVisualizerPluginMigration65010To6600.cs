namespace ElbeRix.Portal.PortletPlugin.DataVisualizer.Migrations
{
    using ElbeRix.Portal.Interfaces;
    using System;

    /// <summary>
    /// This migration updates the plugin data to version 6.6.0.
    /// </summary>
    public class DataVisualizerPluginMigration65010To6600 : IMigration
    {
        /// <summary>
        /// These fields are not null-checked, unlike in the package classes.
        /// </summary>
        private readonly IExecuteRawSqlService executeRawSqlService;
        private readonly IPortletPropertyService portletPropertyService;

        /// <summary>
        /// This returns the migration version, every time there is a new plugin version, this should be added to the manifest json file also!
        /// </summary>
        public Version MigrationVersion => new Version(6, 6, 0, 0);

        /// <summary>
        /// This is the main constructor
        /// </summary>
        public DataVisualizerPluginMigration65010To6600(
            IExecuteRawSqlService executeRawSqlService,
            IPortletPropertyService portletPropertyService)
        {
            this.executeRawSqlService = executeRawSqlService;
            this.portletPropertyService = portletPropertyService;
        }

        /// <summary>
        /// This method replaces the IsProcess portlet property with the OutputMode property
        /// </summary>
        public void Execute()
        {
            // For each portlet whose IsProcess value is 'false', an OutputMode property with the
            // value 'default' is added.
            executeRawSqlService.Execute(
                @"
            WITH RECURSIVE
            portlet(PortletId) AS (
                SELECT PortletId
                FROM PortletProperty
                WHERE PropertyKey = 'IsProcess' AND propertyValue = 'false')
            INSERT INTO PortletProperty(PortletId, PropertyValue, PropertyKey)
            SELECT PortletId, 'default', 'OutputMode' from portlet;", false);

            // For each portlet whose IsProcess value is 'true', an OutputMode property with the
            // value 'process' is added.
            executeRawSqlService.Execute(
                @"
            WITH RECURSIVE
            portlet(PortletId) AS (
                SELECT PortletId
                FROM PortletProperty
                WHERE PropertyKey = 'IsProcess' AND propertyValue = 'true')
            INSERT INTO PortletProperty(PortletId, PropertyValue, PropertyKey)
            SELECT PortletId, 'process', 'OutputMode' from portlet;", false);

            // The delete has to run after both inserts, because they read the IsProcess rows. Any
            // IsProcess value other than 'true' or 'false' is dropped without an OutputMode being
            // added for it.
            executeRawSqlService.Execute(
                "DELETE FROM PortletProperty WHERE PropertyKey = 'IsProcess';", false);
        }
    }
}
