/*
 * Handles an authenticated POST request. A SharedUserOptions object is deserialized from the raw
 * request body, and the user name is read from the query parameters. Both are passed, with the
 * current sitting, to the runtime server's SetUserOptions, and its string response is returned as
 * the runtime server produced it.
 */
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.API.Runtime
{
	/// <summary>
	/// Stores the options for the user named in the query. The options themselves come from the
	/// request body.
	/// </summary>
	public class SetUserOptions: AsyncAuthenticatedPostHandler<string>
	{
		/// <summary>
		/// Guest is the access level passed to the base POST handler.
		/// </summary>
		public SetUserOptions() : base(SharedAccessLevel.Guest)
		{
		}

		protected override async Task<FlowServerResponse<string>> Respond(IAppContext appContext, 
			ServerSitting sitting, NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
		{
			var userOptions = appContext.MotherShip.Serializer.Deserialize<SharedUserOptions>(body);
			return await appContext.MotherShip.RuntimeServer.SetUserOptions(sitting, requestParameters.GetUserName(), userOptions).ConfigureAwait(false);
		}

		/// <summary>
		/// The endpoint's timing is measured under this key, which matches the class name.
		/// </summary>
		protected override string GetPerformanceMeasurementKey()
		{
			return "SetUserOptions";
		}
	}
}
