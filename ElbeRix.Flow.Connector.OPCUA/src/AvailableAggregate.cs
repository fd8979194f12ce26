/*
 * Holds an OPC UA node id with a display name, which ToString returns.
 */
using Opc.Ua;
namespace ElbeRix.Flow.Connector.OPCUA
{
	public class AvailableAggregate
	{
		public NodeId NodeId { get; set; }

		public string DisplayName { get; set; }

		public override string ToString()
		{
			return DisplayName;
		}
	}
}
