/*
 * Supplies the flow session's OpenID authentication info as an optional value. The info is read
 * from the session again on each Get and wrapped through Actually.IfNotNull.
 */
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Designer.DebugClient
{
    public class TokenSupplier : ITokenSupplier
    {
        private readonly IFlowSession _flowSession;

        public TokenSupplier(IFlowSession flowSession)
        {
            _flowSession = flowSession;
        }

        public IMaybe<SharedOpenIdAuthenticationInfo> Get()
        {
            return Actually.IfNotNull(_flowSession.OpenIdAuthenticationInfo);
        }
    }
}
