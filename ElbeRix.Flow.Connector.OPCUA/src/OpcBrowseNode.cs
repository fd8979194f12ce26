namespace ElbeRix.Flow.Connector.OPCUA
{
	/// <summary>
	/// Represents a OPC Browse Node
	/// </summary>
	public class OpcBrowseNode
	{
		/// <summary>
		/// Parameterless so nodes can be built with object initializers or by serializers. Ids and
		/// type details are kept as strings, not NodeId, so callers need no OPC UA types to hold or
		/// compare them.
		/// </summary>
		public OpcBrowseNode()
		{
		}

		/// <summary>
		/// Display Name of the node
		/// </summary>
		public string DisplayName { get; set; }

		/// <summary>
		/// Id of the node
		/// </summary>
		public string NodeId { get; set; }

		/// <summary>
		/// The class of the node
		/// </summary>
		public NodeClass NodeClass { get; set; }

		/// <summary>
		/// Is the reference forward?
		/// </summary>
		public bool IsForward { get; set; }

		/// <summary>
		/// The type definition, e.g. a variable data type node id
		/// </summary>
		public string TypeDefinition { get; set; }

		/// <summary>
		/// The browse name of the node
		/// </summary>
		public string BrowseName { get; set; }

		/// <summary>
		/// The node id of the reference type which references this node
		/// </summary>
		public string ReferenceTypeId { get; set; }
	}
}
