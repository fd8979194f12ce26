/*
 * Handles an authenticated GET that returns the role trees from the runtime server for the
 * caller's sitting, under Connect access.
 */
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
	public class GetRoleTrees : AsyncAuthenticatedGetHandler<IEnumerable<SharedRoleTree>>
	{
		public GetRoleTrees() : base(SharedAccessLevel.Connect){}
		
		protected override Task<FlowServerResponse<IEnumerable<SharedRoleTree>>> Respond(
			IAppContext appContext, 
			ServerSitting sitting, 
			NameValueCollection requestParameters,
			HttpResponseBase response, 
			TimeMeasurement timeMeasurement)
		{
			// No query parameters are used, so the sitting alone determines which role trees come
			// back.
			return appContext.MotherShip.RuntimeServer.GetRoleTrees(sitting);
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "GetRoleTrees";
		}
	}
}
