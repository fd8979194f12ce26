/*
 * Supplies a WSE security policy assertion that adds a filter only to messages the client sends.
 * It hands itself to UTSecurityFilter, so the username and password fields set on it go with that
 * filter.
 */
using Microsoft.Web.Services3;
using Microsoft.Web.Services3.Design;

namespace ElbeRix.Flow.Connector.Primavera
{
    /// <summary>
    /// Policy assertion whose only filter is the client output filter that adds the username token.
    /// </summary>
    public class UTClientAssertion : SecurityPolicyAssertion
    {
        /// <summary>
        /// Public fields on the assertion instance that the output filter receives.
        /// </summary>
        public string username;
        public string password;

        public override SoapFilter CreateClientOutputFilter(FilterCreationContext context)
        {
            return new UTSecurityFilter(this, context);
        }

        public override SoapFilter CreateClientInputFilter(FilterCreationContext context)
        {
            // Returning null means no filter is added here, so incoming responses and service-side
            // messages pass unchanged.
            return null;
        }

        public override SoapFilter CreateServiceInputFilter(FilterCreationContext context)
        {
            return null;
        }

        public override SoapFilter CreateServiceOutputFilter(FilterCreationContext context)
        {
            return null;
        }
    }
}
