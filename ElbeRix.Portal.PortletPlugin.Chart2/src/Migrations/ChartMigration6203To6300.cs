/*
 * Adds the onRowSelected command with CommandType 1 for the Chart2 plugin under migration version
 * 6.3.0.0. The IF NOT EXISTS guard means a database that already has that row is left unchanged.
 */
using ElbeRix.Portal.Interfaces;
using System;

namespace ElbeRix.Portal.PortletPlugin.Chart2.Migrations
{
    public class ChartMigration6203To6300: IMigration
    {
        private readonly IExecuteRawSqlServerService executeRawSqlService;

        public ChartMigration6203To6300(IExecuteRawSqlServerService executeRawSqlService)
        {
            if (executeRawSqlService == null)
            {
                throw new ArgumentNullException("executeRawSqlService");
            }

            this.executeRawSqlService = executeRawSqlService;
        }

        public Version MigrationVersion => new Version(6,3,0,0);
        public void Execute()
        {
            // Both lookups take top 1, so duplicate Chart2 Plugin rows cannot break the subquery.
            // If no Chart2 row exists, the PluginId comparison with NULL never matches, and the
            // insert is attempted with a NULL PluginId.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[Command]
                                                WHERE   Code = 'onRowSelected' AND CommandType = 1 AND PluginId = (select top 1 Id from [dbo].[Plugin] where [Code] = 'Chart2' )
 
                                            )
                                            BEGIN
                                                INSERT [dbo].[Command] ([Code], [CommandType], [PluginId]) VALUES (N'onRowSelected', 1, (select top 1 Id from [dbo].[Plugin] where [Code] = 'Chart2' ))
                                            END", true);
        }
    }
}
