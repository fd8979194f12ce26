/*
 * The handlers set either Result or Failure on this, never both.
 */
namespace ElbeRix.Flow.Client.Web.Authenticator
{
    public class WebAuthenticationResponse
    {
        public WebSharedSessionDto Result { get; set; }

        public WebAuthenticationFailure Failure { get; set; }
    }
}
