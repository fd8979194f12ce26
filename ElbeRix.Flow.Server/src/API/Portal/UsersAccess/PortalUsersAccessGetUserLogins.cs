/*
 * Returns the portal's user logins on a GET request. It loads the user profiles for the current
 * sitting through the basic administration service and maps each profile to its full name and
 * login.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Portal;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.Portal.UsersAccess
{
	public class PortalUsersAccessGetUserLogins : AsyncPortalAuthenticatedGetHandler<IEnumerable<SharedPortalUserLogin>>
	{
		public PortalUsersAccessGetUserLogins() : base(SharedAccessLevel.DataSource)
		{
		}

		protected override string GetPerformanceMeasurementKey() => "PortalUsersAccessGetUserLogins";

		protected override async Task<FlowServerResponse<IEnumerable<SharedPortalUserLogin>>> Respond(IAppContext appContext, ServerSitting sitting,
			NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
		{
			// The first ToList materializes the profiles before mapping; the second makes the
			// returned sequence a list, so enumerating it again during serialization does not run
			// the Select a second time.
			return new FlowServerResponse<IEnumerable<SharedPortalUserLogin>>((await appContext.MotherShip.BasicAdmin.GetUserProfiles(sitting).ConfigureAwait(false)).Result
				.ToList()
				.Select(x => new SharedPortalUserLogin
				{
					FullUserName = x.FullName,
					Login = x.Login
				})
				.ToList());
		}
	}
}
