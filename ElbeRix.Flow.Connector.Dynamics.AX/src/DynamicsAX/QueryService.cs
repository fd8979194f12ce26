/*
 * Wraps the Dynamics AX query service client. Open builds a streamed, transport-secured net.tcp
 * client for the configured server using the configured Windows user. ExecuteQuery turns the
 * operation's set inputs into filter ranges on the query's first data source and returns the rows
 * as a flat DataSet. Close shuts the client down, and Open must run before either of the other
 * calls.
 */
using System.Data;
using System.Linq;
using System.Net;
using System.ServiceModel;
using Microsoft.Dynamics.AX.Framework.Services.QueryService;
using Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts;

using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Connector.Dynamics.AX.DynamicsAX
{
    public class QueryService : IAXQueryService
    {
        /// <summary>
        /// Created only in Open and null before that, so calling ExecuteQuery or Close first throws
        /// a NullReferenceException.
        /// </summary>
        private QueryServiceClient queryClient;

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryService" /> class. 
        /// </summary>
        /// <param name="connectorConfig">The connectorconfig.</param>
        public QueryService(AXConnectorConfig connectorConfig)
        {
            Configuration = connectorConfig;
        }

        /// <summary>
        /// Gets and sets the configuration containing the AX connection details.
        /// </summary>
        public AXConnectorConfig Configuration { get; set; }


        /// <summary>
        /// Executes the query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="operation">The operation.</param>
        /// <param name="trinketSpace">The trinket space.</param>
        [AXQueryServiceOpenAndClose(1)]
        public DataSet ExecuteQuery(QueryMetadata query, OperationDescription operation, ITrinketSpace trinketSpace)
        {
            Paging p = null;
            // Only the first data source receives ranges, and indexing fails if the query has
            // none.
            var dataSource = query.DataSources[0];

            // Inputs whose runtime mode is NotSet add no filter.
            foreach(var input in operation.Inputs.Where(inp => inp.RuntimeValue.Mode != RuntimeMode.NotSet))
            {
                // Matches on field name only; an input with no matching field leaves field null
                // and adds no range.
                var field = dataSource.Fields.Cast<QueryDataFieldMetadata>()
                                            .FirstOrDefault(f => f.FieldName == input.Identifier);
                if (field == null)
                {
                    continue;
                }

                // Ranges are appended to the caller's QueryMetadata object, so running the same
                // instance again keeps the ranges added by earlier calls.
                dataSource.Ranges.Add(new QueryDataRangeMetadata
                                      {
                                          Enabled = true,
                                          FieldName = field.FieldName,
                                          TableName = field.TableName,
                                          Value     = input.RuntimeValue.GetRuntimeValue(trinketSpace),
                                      });
            }

            query.ReturnFlatDataSet = true;
            // p is passed in as null, and the service may set it on return.
            return queryClient.ExecuteQuery(query, ref p);
        }


        /// <summary>
        /// Opens this instance.
        /// </summary>
        public void Open()
        {
            var tcpBinding = new NetTcpBinding
            {
                TransferMode = TransferMode.Streamed,
                MaxReceivedMessageSize = 20097152,
                Security = { Mode = SecurityMode.Transport }
            };

            // ServerName is joined with no separator, so it must already end with the path
            // delimiter that goes before "QueryService".
            var endpoint = new EndpointAddress(Configuration.ServerName + "QueryService");

            queryClient = new QueryServiceClient(tcpBinding, endpoint);
            // Credentials are set before Open because a WCF client's credentials can no longer be
            // changed once the client is open.
            queryClient.ClientCredentials.Windows.ClientCredential = new NetworkCredential
                                                                     {
                                                                         UserName = Configuration.DynamicsAXUser,
                                                                         Password = Configuration.DynamicsAXPwd
                                                                     };
            queryClient.Open();
        }


        /// <summary>
        /// Closes this instance.
        /// </summary>
        [AxIgnoreAnyErrors(1)]
        public void Close()
        {
            queryClient.Close();
        }
    }
}
