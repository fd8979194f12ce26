/*
 * Wraps a SharePoint client user id info, exposing its name id, issuer and type id read-only, with
 * each getter reading the wrapped object. SPUser creates one in its constructor when the client
 * user's UserId has been loaded.
 */
using MSSPClient = Microsoft.SharePoint.Client;

namespace ElbeRix.Flow.Connector.SharePoint.SPWrappedTypes
{
    /// <summary>
    /// Class wrapping SharePoint's UserIdInfo class.
    /// </summary>
    public class SPUserIdInfo : IProvidesImplementation<MSSPClient.UserIdInfo>
    {
        private readonly MSSPClient.UserIdInfo info;

        /// <summary>
        /// Public, so callers outside this assembly can wrap a client user id info directly.
        /// </summary>
        public SPUserIdInfo(MSSPClient.UserIdInfo info)
        {
            this.info = info;
        }

        public string NameId { get { return info.NameId; } }

        public string NameIdIssuer { get { return info.NameIdIssuer; } }

        public string TypeId { get { return info.TypeId; } }

        public MSSPClient.UserIdInfo GetImplementation()
        {
            return this.info;
        }
    }
}
