// Stand-in for the Seagull framework helpers (not served): only the members the print scheduler
// client (Seagull.Services.PrintScheduler) calls, built on plain .NET so they run under Mono.
using System;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Xml.Serialization;

namespace Seagull.Services
{
    /// <summary>
    /// Thrown when a service cannot be reached; the cause is kept as the inner exception.
    /// </summary>
    public class ServiceConnectionException : Exception
    {
        public ServiceConnectionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}

namespace Seagull.Framework.Extensions
{
    public static class AppConfigExtensions
    {
        /// <summary>
        /// Reads an appSettings value of the running program, converted to T; a missing or blank
        /// value gives defaultValue.
        /// </summary>
        public static T Get<T>(string key, T defaultValue)
        {
            var value = ConfigurationManager.AppSettings[key];
            if (string.IsNullOrWhiteSpace(value))
            {
                return defaultValue;
            }
            return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(null, CultureInfo.InvariantCulture, value);
        }
    }
}

namespace Seagull.Framework.Services.Host
{
    /// <summary>
    /// Values shared by the WCF hosts and clients of one application domain, kept as the domain's
    /// data (AppDomain.SetData).
    /// </summary>
    public static class WcfDomainCache
    {
        public static object GetValue(string key)
        {
            return AppDomain.CurrentDomain.GetData(key);
        }
    }
}

namespace Seagull.Framework.Services.Client
{
    /// <summary>
    /// A WCF client of contract T, addressed either by a configured endpoint name (with its
    /// configured binding) or by an HTTP address. Disposing closes the channel, or aborts it when
    /// it faulted.
    /// </summary>
    public abstract class WcfClientBase<T> : ClientBase<T>, IDisposable where T : class
    {
        protected WcfClientBase()
        {
        }

        protected WcfClientBase(EndpointAddress address, TokenImpersonationLevel impersonationLevel = TokenImpersonationLevel.Identification)
            : base(CreateBinding(), address)
        {
            ClientCredentials.Windows.AllowedImpersonationLevel = impersonationLevel;
        }

        protected WcfClientBase(string endpointConfigurationName, TokenImpersonationLevel impersonationLevel = TokenImpersonationLevel.Identification)
            : base(endpointConfigurationName)
        {
            ClientCredentials.Windows.AllowedImpersonationLevel = impersonationLevel;
        }

        /// <summary>
        /// Plain HTTP (basic profile): Mono 6.8's net.tcp listener intermittently loses accepted
        /// connections, which leaves the client waiting in the channel open.
        /// </summary>
        static Binding CreateBinding()
        {
            return new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue };
        }

        void IDisposable.Dispose()
        {
            if (State == CommunicationState.Faulted)
            {
                Abort();
                return;
            }
            try
            {
                Close();
            }
            catch
            {
                Abort();
            }
        }
    }
}

namespace Seagull.Framework.Utility
{
    /// <summary>
    /// Stand-in: encodes UTF-8 text as Base64 and back; it does not encrypt.
    /// </summary>
    public static class Base64Encryptor
    {
        public static string Encrypt(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? string.Empty));
        }

        public static string Decrypt(string encrypted)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(encrypted));
        }
    }
}

namespace Seagull.Framework.Interop
{
    public static class InteropUtility
    {
        /// <summary>
        /// Joins the caller's names with '|' and encodes them with <see cref="Utility.Base64Encryptor"/>.
        /// </summary>
        public static string EncryptCallerInfo(string[] callerInfo)
        {
            return Utility.Base64Encryptor.Encrypt(string.Join("|", callerInfo));
        }
    }
}

namespace Seagull.Framework.Serialization
{
    /// <summary>
    /// XML serialization of an object to and from a string.
    /// </summary>
    public static class Serializer
    {
        public static string ToString(object value)
        {
            using (var writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                new XmlSerializer(value.GetType()).Serialize(writer, value);
                return writer.ToString();
            }
        }

        public static T FromString<T>(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
