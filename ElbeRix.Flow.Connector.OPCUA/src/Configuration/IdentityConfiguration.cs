/*
 * Holds the client identity settings as a data contract. The mode, username, password, OPC
 * certificate identifier and issued token are persisted. The certificate and token wrappers shown
 * in the editor are ignored by serialization, and Initialize rebuilds them around the persisted
 * objects. Initialize runs from the constructor and again after deserialization. It first fills
 * any missing OPC object with a new one, so the wrappers always have an object to wrap.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using Opc.Ua;

namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    [DataContract]
    public class IdentityConfiguration
    {
        public IdentityConfiguration()
        {
            Initialize();
        }

        private void Initialize()
        {
            if (CertificateIdentifier == null)
            {
                CertificateIdentifier = new CertificateIdentifier();
            }

            CertificateWrapper = new CertificateIdentifierWrapper(CertificateIdentifier);
            if (IssuedIdentityToken == null)
            {
                IssuedIdentityToken = new IssuedIdentityToken();
            }

            IssuedIdentityTokenWrapper = new IssuedIdentityTokenWrapper(IssuedIdentityToken);
        }

        [DataMember]
        [DisplayName("Mode")]
        public IdentityMode IdentityMode { get; set; }

        [DisplayName("Username")]
        [DataMember]
        public string Username { get; set; }

        [DisplayName("Password")]
        [PasswordPropertyText(true)]
        [DataMember]
        public string Password { get; set; }

        [DataMember]
        [Browsable(false)]
        public CertificateIdentifier CertificateIdentifier { get; set; }


        [IgnoreDataMember]
        [DisplayName("X509 Certificate")]
        public CertificateIdentifierWrapper CertificateWrapper { get; set; } = new CertificateIdentifierWrapper(new CertificateIdentifier());

        [DataMember]
        [Browsable(false)]
        public IssuedIdentityToken IssuedIdentityToken { get; set; }

        [IgnoreDataMember]
        [DisplayName("Issued identity token")]
        public IssuedIdentityTokenWrapper IssuedIdentityTokenWrapper { get; set; } = new IssuedIdentityTokenWrapper(new IssuedIdentityToken());

        [OnDeserialized]
        public void OnDeserialized(StreamingContext streamingContext)
        {
            Initialize();
        }
    }
}
