/*
 * Holds the outcome of a value write: status text, timestamp and structured status details.
 */
using ElbeRix.Flow.ApiConnector;
using System;

namespace ElbeRix.Flow.Connector.OPCUA.VariableOperations
{
    public class WriteValueOutput
    {
        public string Status { get; set; }
        public DateTime Timestamp { get; set; }
        public OperationResultStatus StatusDetails { get; set; }
    }
}
