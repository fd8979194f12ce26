using System;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
	/// <summary>
	/// Represents an exception in the request connecting Maximo.
	/// </summary>
	public class MaximoSOAPException : Exception
	{

		/// <summary>
		/// Wraps the fault text returned by the server, keeping the original exception as the inner
		/// one.
		/// </summary>
		public MaximoSOAPException(string message, Exception inner) : base(message, inner)
		{ }

	}
}
