using System.ServiceModel;
using System.ServiceModel.Description;
using System.Xml.Serialization;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Connector.ExecutorContracts
{
	/// <summary>
	/// Contact for adhoc query exeuctor
	/// </summary>
	[ServiceContract]
	public interface IAdHocQueryExecutor
	{
		/// <summary>
		/// Executes an adhoc query and returns multiple records
		/// </summary>
		/// <param name="request"><see cref="ExecutorQueryConfiguration"/> of the adhoc query</param>
		[OperationContract]
		ExecuteMultipleRecordsQueryResponse ExecuteMultipleRecordsQuery(ExecuteMultipleRecordsQueryRequest request);

		/// <summary>
		/// Executes an adhoc query and return a single value
		/// </summary>
		[OperationContract]
		ExecuteSingleValueQueryResponse ExecuteSingleValueQuery(ExecuteSingleValueQueryRequest request);

		/// <summary>
		/// Sends a basic ping request to determin whether the executor is working properly
		/// </summary>
		/// <param name="request"><see cref="PingRequest"/></param>
		/// <returns><see cref="PingResponse"/> with results</returns>
		[OperationContract]
		PingResponse Ping(PingRequest request);
	}
}
