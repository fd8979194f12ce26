/*
 * Handles an authenticated GET request that has no body. The device token is read from the query
 * parameters and passed, with the current sitting, to the runtime server's UpdateDeviceToken, and
 * its string response is returned unchanged.
 */
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.Runtime
{
	/// <summary>
	/// Saves the device token that is sent as a query parameter for the current session.
	/// </summary>
	public class UpdateDeviceToken: AsyncAuthenticatedGetHandler<string>
	{
		/// <summary>
		/// Guest is the access level given to the base GET handler.
		/// </summary>
		public UpdateDeviceToken() : base(SharedAccessLevel.Guest)
		{
		}

		protected override async Task<FlowServerResponse<string>> Respond(IAppContext appContext, 
			ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
		{
			var deviceToken = requestParameters.GetDeviceToken();
			return await appContext.MotherShip.RuntimeServer.UpdateDeviceToken(sitting, deviceToken).ConfigureAwait(false);
		}

		/// <summary>
		/// The measurement key matches the class name.
		/// </summary>
		protected override string GetPerformanceMeasurementKey()
		{
			return "UpdateDeviceToken";
		}
	}
}
