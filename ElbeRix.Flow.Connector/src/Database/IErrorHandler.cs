/*
 * Internal contract for types that expose an Exception through a read-only property.
 */
using System;

namespace ElbeRix.Flow.Connector.Database
{
	internal interface IErrorHandler
	{
		Exception Exception { get; }
	}
}
