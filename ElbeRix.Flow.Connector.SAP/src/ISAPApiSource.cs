/*
 * Defines what the SAP connector needs from its backend: running queries and BAPI calls with
 * caller-supplied credentials, reading metadata as DataTables, checking credentials and logging.
 */
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Connector.SAP.DCOM;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Serialization;
using System.Collections.Generic;
using System.Data;

namespace ElbeRix.Flow.Connector.SAP
{
    public interface ISAPApiSource : IApiSource
    {
        Trinket ExecuteQuery(SAPConnectorTaskConfiguration configuration, Dictionary<string, Trinket> trinketDictionary, ITreasurer treasurer, IPackingKit packingKit, string userName, string password);
        DataTable GetHierarchy();
        DataTable GetBAPIDetails();
        DataTable GetBAPIParams(string paramName);
        DataTable GetTableStructure(string tableName);
        /// <summary>
        /// Streams its output asynchronously as name and Trinket pairs rather than returning
        /// everything at once.
        /// </summary>
        IAsyncEnumerable<KeyValuePair<string, Trinket>> ExecuteBAPI(SAPConnectorTaskConfiguration configuration, IDictionary<string, Trinket> input, ITreasurer treasurer, IPackingKit packingKit, string userName, string password);
        /// <summary>
        /// Reports failure by throwing; SAPConnector treats AuthenticationFailedException as
        /// rejected credentials.
        /// </summary>
        void TestCredentials(string userName, string password);
        void Disconnect();
        IFlowConnectorPrivateStorage Storage { get; set; }
        bool MustRunOnSingleThreadedApartmentThread { get; }
        void Log(string text, params object[] parameters);
    }
}
