/*
 * Handles an authenticated GET that returns suitcases for the caller's sitting, under Connect
 * access.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.Runtime
{
	/// <summary>
	/// Gets a list of all available suitcases.
	/// </summary>
	public class GetSuitcases : AsyncAuthenticatedGetHandler<IEnumerable<SharedSuitcase>>
	{
		public GetSuitcases() : base(SharedAccessLevel.Connect){}
		protected override Task<FlowServerResponse<IEnumerable<SharedSuitcase>>> Respond(
			IAppContext appContext, 
			ServerSitting sitting, 
			NameValueCollection requestParameters, 
			HttpResponseBase response, 
			TimeMeasurement timeMeasurement)
		{
			// The runtime server is cast to ISuitcaseRuntimeServer<ServerSitting> because
			// GetSuitcases is reached through that interface. If the server does not implement it,
			// the cast throws InvalidCastException.
			return ((ISuitcaseRuntimeServer<ServerSitting>)appContext.MotherShip.RuntimeServer).GetSuitcases(sitting);
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "GetSuitcases";
		}
	}
}
