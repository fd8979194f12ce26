/*
 * Handles an authenticated GET that returns updated properties for several help requests, keyed by
 * Guid. A list of identities is parsed from the IDENTITIES query parameter and passed to the
 * runtime server, under Connect access.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.Runtime
{
	public class GetExecutionHelpRequestUpdatedProperties :
	AsyncAuthenticatedGetHandler<Dictionary<Guid, SharedHelpRequestUpdatedProperties>>
	{
		public GetExecutionHelpRequestUpdatedProperties() : base(SharedAccessLevel.Connect) { }
		
		protected override Task<FlowServerResponse<Dictionary<Guid, SharedHelpRequestUpdatedProperties>>> Respond(
			IAppContext appContext,
			ServerSitting sitting,
			NameValueCollection requestParameters,
			HttpResponseBase response,
			TimeMeasurement timeMeasurement)
		{
			// The list is split on a literal comma and on the encoded form %2c. Tokens that are
			// not Guids are skipped, and duplicates are kept. For example, "G1,G2%2cbad," gives
			// [G1, G2], because "bad" and the trailing empty token fail TryParse. If IDENTITIES is
			// absent, Get returns null and the Split call throws.
			var identities = requestParameters.Get("IDENTITIES").Split(new[]{",", "%2c"}, StringSplitOptions.None);
			var ids = new List<Guid>();
			foreach (var identity in identities)
			{
				if (Guid.TryParse(identity, out var id))
					ids.Add(id);
			}

			return appContext.MotherShip.RuntimeServer.GetExecutionHelpRequestUpdatedProperties(sitting, ids);
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "GetExecutionHelpRequestUpdatedProperties";
		}
	}
}
