/*
 * Implements the query executor contract that Program hosts over a named pipe. Each call first
 * stamps Program.LastUse, which keeps Program's idle timer from ending the process. Both query
 * methods convert the request's database settings to connection parameters and pass them to
 * DatabaseConnectorTask. Failures never propagate to the caller: they come back as an error
 * message in the response.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using ElbeRix.Flow.Connector.ExecutorContracts;

namespace ElbeRix.Flow.Connector.Database.Executor
{
    /// <summary>
    /// Datenbank Executor für ElbeRix Flow Connector.
    /// Führt SQL-Queries aus.
    /// </summary>
    internal class DbExecutor : IAdHocQueryExecutor
    {
        public ExecuteMultipleRecordsQueryResponse ExecuteMultipleRecordsQuery(ExecuteMultipleRecordsQueryRequest request)
        {
            // Stamping the time before any work counts failed calls as use as well, so the
            // five-minute idle shutdown restarts its count.
            Program.LastUse = DateTime.Now;
           
            var result = new ExecuteMultipleRecordsQueryResponse();

			try
			{
                var parameters = request.DatabaseSettings.ToDatabaseConnectionParameters();

                var response = DatabaseConnectorTask.ExecuteAdHocQueryInternal(request.Query, parameters, request.Parameters, request.FlowUser, request.AccessToken);

                // The fixed name "db" becomes the table's element name in the written XML.
                response.TableName = "db";
                using (var ms = new MemoryStream())
                {
                    // WriteSchema embeds the column definitions so the receiver can rebuild typed
                    // columns. Base64 then carries the XML bytes as a plain string.
                    response.WriteXml(ms, XmlWriteMode.WriteSchema);
                    result.Results = Convert.ToBase64String(ms.ToArray());
                    result.Success = true;
                }
            }
			catch (Exception ex)
			{
                // Success is left unset and Results stays empty, so the caller learns of the
                // failure only through this message.
                result.ErrorMessage = ex.Message;
				return result;
            }

            return result;
        }

        public ExecuteSingleValueQueryResponse ExecuteSingleValueQuery(ExecuteSingleValueQueryRequest request)
        {
            Program.LastUse = DateTime.Now;
            var result = new ExecuteSingleValueQueryResponse();


            try
            {
                var parameters = request.DatabaseSettings.ToDatabaseConnectionParameters();

                result.Results = DatabaseConnectorTask.ExecuteAdHocSingleValueQueryInternal(request.Query, parameters, request.Parameters, request.FlowUser, request.AccessToken);
                result.Success = true;

            }
            catch (Exception ex)
            {
                result.ErrorMessage = ex.Message;
                return result;
            }

            return result;


        }

        public PingResponse Ping(PingRequest request)
        {
            // A ping counts as use too, so regular pings keep the executor process alive.
            Program.LastUse = DateTime.Now;
            return new PingResponse()
            {
                Alive = true,
            };
        }
    }
}
