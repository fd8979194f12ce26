namespace ElbeRix.Flow.Connector.OPCUA
{
	/// <summary>
	/// Represents a node attribute
	/// </summary>
	public class OPCAttribute
	{
		/// <summary>
		/// Attribute Id
		/// </summary>
		public uint Id { get; set; }

		/// <summary>
		/// Attribute name
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// DataType Name
		/// </summary>
		public string DataType { get; set; }

		/// <summary>
		/// DataType Id
		/// </summary>
		public int DataTypeId { get; set; }

		/// <summary>
		/// Value of the attribute
		/// </summary>
		public string Value { get; set; }
	}
}
