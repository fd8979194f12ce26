/*
 * Holds the SSL/TLS settings of the FTP connector as a configuration sub-section, with display
 * names on each property and custom editors attached to two of them through attributes.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace ElbeRix.Flow.Connector.FTP
{
    public class SSLTLSConfiguration : ConnectorConfigurationSubSection
    {
        [DisplayName("Use SSL/TSL")]
        public bool UseSSLTSL { get; set; } = false;

        [DisplayName("Encrypt data channel")]
        [Description("If true will encrypt data and commands, if false will only encrypt commands.")]
        public bool EncryptDataChannel { get; set; } = false;

        /// <summary>
        /// Has no initializer, so it starts at the zero value of AuthorizationCommand.
        /// </summary>
        [DisplayName("Auth command")]
        public AuthorizationCommand AuthorizationCommand { get; set; }

        [DisplayName("SSL Mode")]
        public SSLMode SSLMode { get;set;} = SSLMode.Explicit;

        [DisplayName("Server certificate path")]
        public string ServerCertificatePath { get; set; }

        [DisplayName("Validate server")]
        public bool ValidateServer { get; set; } = true;

        [DisplayName("SSL Resumption")]
        public bool sslSessionResumption { get; set; } = true;

        /// <summary>
        /// The default ORs TLSversion12 and TLSversion13 together, so both are selected unless
        /// changed; the custom editor works on this combined value.
        /// </summary>
        [DisplayName("FTPS Version")]
        [CustomEditor(typeof(FTPVersionEditor), "", "Version")]
        public SecureVersion FTPSVersion { get; set; } = SecureVersion.TLSversion12 | SecureVersion.TLSversion13;

        /// <summary>
        /// Starts as a new instance, so the property is non-null before any editing.
        /// </summary>
        [DisplayName("Validation options")]
        [CustomEditor(typeof(ValidationOptionsEditor), "", "Options")]
        public CertificateValidationOptions ValidationOptions { get; set; } = new CertificateValidationOptions();
    }
}
