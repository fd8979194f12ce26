/*
 * Builds the error text for an RPC response from an exception.
 */
using System;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server.API.RPC
{
	public static class ExceptionMessageHelper
	{
		public static string GetMessageForRpcResponse(this Exception ex)
		{
			// Workflow failures report their Failure object's text instead of AllMessages.
			if (ex is MachineWorkflowFailureException workflowFailureException)
				return workflowFailureException.Failure.ToString();

			return ex.AllMessages();
		}
	}
}
