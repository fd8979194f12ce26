/*
 * A WSE 3.0 send filter that adds a username token to each outgoing SOAP message it secures, using
 * the username and password from the owning UTClientAssertion.
 */
using Microsoft.Web.Services3;
using Microsoft.Web.Services3.Design;
using Microsoft.Web.Services3.Security;
using Microsoft.Web.Services3.Security.Tokens;

namespace ElbeRix.Flow.Connector.Primavera
{
    internal class UTSecurityFilter : SendSecurityFilter
    {
        private readonly UTClientAssertion parentAssertion;
        private readonly FilterCreationContext filterContext;

        public UTSecurityFilter(UTClientAssertion parentAssertion,
            FilterCreationContext filterContext) :
            base(parentAssertion.ServiceActor, false, parentAssertion.ClientActor)
        {
            this.parentAssertion = parentAssertion;
            this.filterContext = filterContext;
        }

        public override void SecureMessage(SoapEnvelope envelope, Security security)
        {
            // The password goes into the token as plain text rather than as a digest.
            UsernameToken utoken = new UsernameToken(parentAssertion.username,
                parentAssertion.password, PasswordOption.SendPlainText);
            security.Tokens.Add(utoken);
            // The receiver is not required to understand the security header.
            security.MustUnderstand = false;
        }
    }
}
