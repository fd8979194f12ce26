/*
 * Handles an authenticated GET that returns the menu configurations visible to the caller, fetched
 * from the runtime server under Connect access.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.Runtime
{
	public class GetMenuConfigurationList : AsyncAuthenticatedGetHandler<IEnumerable<SharedMenuConfiguration>>
	{
		public GetMenuConfigurationList() : base(SharedAccessLevel.Connect){}
		
		protected override Task<FlowServerResponse<IEnumerable<SharedMenuConfiguration>>> Respond(
			IAppContext appContext, 
			ServerSitting sitting, 
			NameValueCollection requestParameters, 
			HttpResponseBase response, 
			TimeMeasurement timeMeasurement)
		{
			// No request parameters are read, so the result depends only on the sitting.
			return appContext.MotherShip.RuntimeServer.GetMenuConfigurationList(sitting);
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "GetMenuConfigurationList";
		}
	}
}
