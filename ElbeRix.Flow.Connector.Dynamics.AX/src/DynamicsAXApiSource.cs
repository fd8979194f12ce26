using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.Connector.Dynamics.AX.Contracts;
using ElbeRix.Flow.Connector.Dynamics.AX.DynamicsAX;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Serialization;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Connector.Dynamics.AX
{
    /// <summary>
    /// Source for the DynamicsAX API implementation.
    /// </summary>
    /// <seealso cref="ElbeRix.Flow.ApiConnector.IApiSourceExtended" />
    class DynamicsAXApiSource : IApiSourceExtended
    {
        /// <summary>
        /// Gets a tool for extracting metadata from the API.
        /// </summary>
        public IApiConnectorMetadataService MetadataService { get; }

        /// <summary>
        /// Gets the services for queries and connector operations.
        /// </summary>
        private readonly IAXQueryService queryService;
        private readonly IAXConnectorService connectorService;

        public DynamicsAXApiSource(IAXMetadataService axService, IAXQueryService queryService, IAXConnectorService connectorService)
        {
            this.MetadataService = axService;
            this.queryService = queryService;
            this.connectorService = connectorService;
        }

        /// <summary>
        /// Executes the specified operation.
        /// </summary>
        /// <param name="operation">The operation.</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <param name="taskAuthorization">Task authorization information.</param>
        /// <param name="trinkets">The trinkets.</param>
        /// <param name="treasurer">The Treasurer.</param>
        /// <param name="packingKit">The packing kit.</param>
        /// <param name="tableTrinketFactory">Factory for creating trinkets.</param>
        /// <returns>The result of the operation.</returns>
        public Trinket Execute(
            OperationDescription operation,
            string username,
            string password,
            IEnumerable<ITaskAuthorization> taskAuthorization,
            ITrinketSpace trinkets,
            ITreasurer treasurer,
            IPackingKit packingKit,
            ITableTrinketFactory tableTrinketFactory)
        {
            // Keeps the query service's configuration object so it can be put back in the finally
            // block. The user and password are written onto that same object, so their old values
            // are kept as well and restored along with the reference.
            var tCfg = this.queryService.Configuration;
            var tUser = tCfg?.DynamicsAXUser;
            var tPwd = tCfg?.DynamicsAXPwd;
            var cCfg = this.connectorService.Configuration;
            var cUser = cCfg?.DynamicsAXUser;
            var cPwd = cCfg?.DynamicsAXPwd;

            try
            {
                if (operation is AXQueryOperation)
                {
                    var qMeta = ((IAXMetadataService)this.MetadataService).GetQueryMetadata(operation.Identifier);

                    // Per-run credentials override the configured account only when a username is
                    // given; a blank username keeps the configured account.
                    if (!string.IsNullOrWhiteSpace(username))
                    {
                        this.queryService.Configuration.DynamicsAXUser = username;
                        this.queryService.Configuration.DynamicsAXPwd = password;
                    }

                    // Only the first table of the query result is turned into a table trinket.
                    var sqlDt = this.queryService.ExecuteQuery(qMeta, operation, trinkets).Tables[0];
                    var fields = sqlDt.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();

                    using (var dr = new DataTableTrinketReader(sqlDt.CreateDataReader(), fields))
                    {
                        // Blocks on the async factory while the data reader is still open; the
                        // reader is disposed only after the table trinket has been built.
                        return Task.Run(async () => await tableTrinketFactory.CreateTableTrinket(dr, fields)).GetAwaiter().GetResult();
                    }
                }
                else
                {

                    // The connector service credentials set here are restored in the finally block.
                    if (!string.IsNullOrWhiteSpace(username))
                    {
                        this.connectorService.Configuration.DynamicsAXUser = username;
                        this.connectorService.Configuration.DynamicsAXPwd = password;
                    }

                    if (operation is AXTableOperation)
                    {
                        this.connectorService.ExecuteTableOperation(operation as AXTableOperation, trinkets);
                        return BooleanTrinket.True;
                    }
                    else if (operation is AXClassOperation)
                    {
                        var ret = this.connectorService.ExecuteClassMethod(operation as AXClassOperation, trinkets);

                        // The static method's return value is converted using the first declared
                        // output, so every class operation needs at least one output.
                        return
                            DLLConverter.ConvertToTrinket(
                                operation.Outputs[0].DotNetType,
                                ret,
                                operation.Outputs[0],
                                treasurer,
                                tableTrinketFactory);
                    }
                    else
                        throw new Exception("Invalid AX Operation");
                }
            }
            finally
            {
                this.queryService.Configuration = tCfg;
                if (tCfg != null)
                {
                    tCfg.DynamicsAXUser = tUser;
                    tCfg.DynamicsAXPwd = tPwd;
                }
                if (cCfg != null)
                {
                    cCfg.DynamicsAXUser = cUser;
                    cCfg.DynamicsAXPwd = cPwd;
                }
            }
        }
    }
}
