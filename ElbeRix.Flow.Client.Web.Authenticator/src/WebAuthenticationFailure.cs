/*
 * Holds a failure's message and its detail text, which may be null.
 */
namespace ElbeRix.Flow.Client.Web.Authenticator
{
    public class WebAuthenticationFailure
    {
        public string Message { get; set; }

        public string DetailText { get; set; }
    }
}
