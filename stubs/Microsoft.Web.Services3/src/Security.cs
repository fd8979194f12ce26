// Stand-in for WSE 3.0 (Microsoft.Web.Services3.Security and .Security.Tokens): the WS-Security header and the UsernameToken.
using System;
using System.Collections.ObjectModel;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Microsoft.Web.Services3.Security.Tokens;

namespace Microsoft.Web.Services3.Security
{
    /// <summary>The wsse:Security header of one message.</summary>
    public class Security
    {
        public const string WsseNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        public const string WsuNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";

        public Security(string actor)
        {
            Actor = actor;
        }

        public string Actor { get; }

        public bool MustUnderstand { get; set; } = true;

        public Collection<SecurityToken> Tokens { get; } = new Collection<SecurityToken>();

        /// <summary>
        /// Only the tokens go into the header. WSE also adds a wsu:Timestamp to outgoing Security
        /// headers by default, but no timestamp is written here.
        /// </summary>
        public XmlElement GetXml(XmlDocument document)
        {
            var element = document.CreateElement("wsse", "Security", WsseNamespace);
            element.SetAttribute("xmlns:wsu", WsuNamespace);
            var soap = document.DocumentElement.NamespaceURI;
            if (MustUnderstand)
            {
                element.SetAttribute("mustUnderstand", soap, "1");
            }
            if (!string.IsNullOrEmpty(Actor))
            {
                // The actor attribute is named "actor" whatever SOAP namespace the root element
                // carries. SOAP 1.2 names this attribute "role", not "actor".
                element.SetAttribute("actor", soap, Actor);
            }
            foreach (var token in Tokens)
            {
                element.AppendChild(token.GetXml(document));
            }
            return element;
        }
    }

    /// <summary>Output filter that lets <see cref="SecureMessage"/> fill a Security header, then adds it to the message.</summary>
    public abstract class SendSecurityFilter : SoapFilter
    {
        protected SendSecurityFilter(string serviceActor, bool isClient, string clientActor)
        {
            ServiceActor = serviceActor;
            IsClient = isClient;
            ClientActor = clientActor;
        }

        public string ServiceActor { get; }

        public bool IsClient { get; }

        public string ClientActor { get; }

        public abstract void SecureMessage(SoapEnvelope envelope, Security security);

        public override SoapFilterResult ProcessMessage(SoapEnvelope envelope)
        {
            var security = new Security(ServiceActor);
            SecureMessage(envelope, security);
            envelope.Header.AppendChild(security.GetXml(envelope));
            return SoapFilterResult.Continue;
        }
    }
}

namespace Microsoft.Web.Services3.Security.Tokens
{
    public abstract class SecurityToken
    {
        public string Id { get; } = "SecurityToken-" + Guid.NewGuid();

        public abstract XmlElement GetXml(XmlDocument document);
    }

    public enum PasswordOption
    {
        SendNone,
        SendHashed,
        SendPlainText
    }

    /// <summary>wsse:UsernameToken with the password as text, as a digest, or left out.</summary>
    public class UsernameToken : SecurityToken
    {
        private const string PasswordTypes = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#Password";

        public UsernameToken(string username, string password, PasswordOption passwordOption)
        {
            Username = username;
            Password = password;
            PasswordOption = passwordOption;
        }

        public string Username { get; }

        public string Password { get; }

        public PasswordOption PasswordOption { get; }

        public override XmlElement GetXml(XmlDocument document)
        {
            string wsse = Security.WsseNamespace, wsu = Security.WsuNamespace;
            var nonce = new byte[16];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(nonce);
            }
            var created = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
            var token = document.CreateElement("wsse", "UsernameToken", wsse);
            token.SetAttribute("Id", wsu, Id);
            token.AppendChild(document.CreateElement("wsse", "Username", wsse)).InnerText = Username;
            if (PasswordOption != PasswordOption.SendNone)
            {
                var password = (XmlElement)token.AppendChild(document.CreateElement("wsse", "Password", wsse));
                if (PasswordOption == PasswordOption.SendHashed)
                {
                    var input = new byte[nonce.Length + Encoding.UTF8.GetByteCount(created + Password)];
                    nonce.CopyTo(input, 0);
                    Encoding.UTF8.GetBytes(created + Password).CopyTo(input, nonce.Length);
                    using (var sha1 = SHA1.Create())
                    {
                        password.InnerText = Convert.ToBase64String(sha1.ComputeHash(input));
                    }
                    password.SetAttribute("Type", PasswordTypes + "Digest");
                }
                else
                {
                    password.InnerText = Password;
                    password.SetAttribute("Type", PasswordTypes + "Text");
                }
            }
            token.AppendChild(document.CreateElement("wsse", "Nonce", wsse)).InnerText = Convert.ToBase64String(nonce);
            token.AppendChild(document.CreateElement("wsu", "Created", wsu)).InnerText = created;
            return token;
        }
    }
}
