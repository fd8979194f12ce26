/*
 * Packs a suitcase for a POSTed packing request. The body is deserialized into the request, and
 * its additional credentials are decrypted with the server's RSA key provider. The identifier, the
 * credentials, the connector authentication infos, the SQLite-table flag and the access token then
 * go to the suitcase interface of the runtime server.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.API.Runtime
{
	public class PackSuitcase: AsyncAuthenticatedPostHandler<SharedSuitcaseInstance>
	{
		public PackSuitcase() : base(SharedAccessLevel.Guest)
		{
		}

		protected override async Task<FlowServerResponse<SharedSuitcaseInstance>> Respond(IAppContext appContext, ServerSitting sitting,
			NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
		{
			var sharedSuitcase = appContext.MotherShip.Serializer.Deserialize<SharedSuitcasePackingRequest>(body);

            var connectorAuthInfos = sharedSuitcase.ConnectorAuthenticationInfos;
            var externalCredentials = sharedSuitcase.AdditionalCredentials.GetUnencryptedCredentials(appContext.MotherShip.RsaKeyProvider);
            
            // A null access token is sent as an empty string. The cast to the suitcase interface
            // throws if the runtime server does not implement it.
            return await ((ISuitcaseRuntimeServer<ServerSitting>)appContext.MotherShip.RuntimeServer).PackSuitcaseAsync(sitting, sharedSuitcase.SuitcaseIdentifier, externalCredentials, connectorAuthInfos, sharedSuitcase.AllowSQLiteTables, sharedSuitcase.AccessToken ?? string.Empty).ConfigureAwait(false);
		}

		protected override string GetPerformanceMeasurementKey()
		{
			return "PackSuitcase";
		}
	}
}
