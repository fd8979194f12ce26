/*
 * Settings for building a JWT: certificate path and password, an assertion name, a lifetime in
 * minutes and extra claims.
 */
using ElbeRix.Flow.Connector.ExternalOAuth2Provider.Html;
using System.Collections.Generic;
using System.ComponentModel;

namespace ElbeRix.Flow.Connector.ExternalOAuth2Provider
{
    public class JwtConfiguration : ConnectorConfigurationSubSection
    {
        [DisplayName("Certificate file path")]
        public virtual string CertificateFilePath { get; set; }

        /// <summary>
        /// Masked in the editor and cleared by the connector before JSON export.
        /// </summary>
        [PasswordPropertyText(true)]
        [DisplayName("Certificate password")]
        public virtual string PasswordToCertificateFile { get; set; }

        [DisplayName("Assertion property")]
        public virtual string Assertion { get; set; } = "assertion";

        [DisplayName("Valid in minutes")]
        public int ValidationTime { get; set; } = 55;

        /// <summary>
        /// Claims start empty and are edited as key/value pairs.
        /// </summary>
        [DisplayName("Claims")]
        [CustomEditor(typeof(ClaimsEditor), "", "Values")]

        public Dictionary<string, string> Claims { get; set; } = new Dictionary<string, string>();
    }
}
