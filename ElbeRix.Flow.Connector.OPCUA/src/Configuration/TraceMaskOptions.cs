/*
 * Trace flags, each a separate bit from 1 to 512, combined with OR; All sets all ten bits and
 * equals 1023.
 */
using System;

namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    [Flags]
	public enum TraceMaskOptions
	{
		None = 0,
		Error = 1,
		Information = 2,
		StackTrace = 4,
		Service = 8,
		ServiceDetail = 16,
		Operation = 32,
		OperationDetail = 64,
		StartStop = 128,
		ExternalSystem = 256,
		Security = 512,
		All = Error | Information | StackTrace | Service | ServiceDetail | Operation | OperationDetail | StartStop |
		      ExternalSystem | Security,
	} ;
}
