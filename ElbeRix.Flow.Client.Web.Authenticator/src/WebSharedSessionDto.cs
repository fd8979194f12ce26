/*
 * Holds the session data sent to the web client after a successful login. Login copies each
 * property from the server session except the two custom property lists, which stay null. The
 * session and sitting keys are kept as strings made by ToString.
 */
namespace ElbeRix.Flow.Client.Web.Authenticator
{
    using System.Collections.Generic;

    using ElbeRix.Flow.Communication.DC;
    using ElbeRix.Flow.Communication.DC.Administration;

    public class WebSharedSessionDto
    {
        public string SessionKey { get; set; }

        public string SittingKey { get; set; }

        public bool AdSynced { get; set; }

        public string UserName { get; set; }

        public string User { get; set; }

        public string LanguageCode { get; set; }

        public List<string> Roles { get; set; }

        public SharedAccessLevel AccessLevel { get; set; }

        public bool IsPublic { get; set; }

        public List<SharedCustomProperty> CustomProperties { get; set; }

        public List<SharedCustomUserProperty> CustomUserProperties { get; set; }
    }
}
