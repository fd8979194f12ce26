using System;
using System.ComponentModel;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Client
{
    /// <summary>
    /// Whether passwords of external credentials are sent to the server encrypted (flag on the credential) or plain.
    /// </summary>
    public enum EncryptExternalCredential
    {
        No = 0,
        Yes = 1
    }

    /// <summary>
    /// Cache of the server's icons on the client.
    /// </summary>
    public interface IIconStorage
    {
        byte[] GetOrNull(string iconName);
        void Put(string iconName, byte[] data);
    }

    /// <summary>
    /// Keeps no icons: every icon is fetched again.
    /// </summary>
    public class NullIconStorage : IIconStorage
    {
        public byte[] GetOrNull(string iconName) => null;

        public void Put(string iconName, byte[] data)
        {
        }
    }

    /// <summary>
    /// What a client is and how it talks to the server: channels, local storages, formatting of runtime values,
    /// the device it runs on and its client type.
    /// </summary>
    public class FlowClientContext : IPackingKit
    {
        public FlowClientContext(IRemoteChannelProvider channelProvider, IPersistentStorage settingsStorage, IPersistentStorage cacheStorage,
            IIconStorage iconStorage, Formatter formatter, Writer writer, IUnpackingTypeResolver typeResolver, string languageCode,
            string deviceId, string deviceName, SharedClientType clientType, SharedClientSize clientSize, bool slimLogin,
            Func<Type, TypeConverter> typeConverterResolver, EncryptExternalCredential encryptExternalCredential)
        {
            ChannelProvider = channelProvider ?? throw new ArgumentNullException(nameof(channelProvider));
            SettingsStorage = settingsStorage;
            CacheStorage = cacheStorage;
            IconStorage = iconStorage ?? new NullIconStorage();
            Formatter = formatter;
            Writer = writer;
            TypeResolver = typeResolver;
            LanguageCode = languageCode;
            DeviceId = deviceId;
            DeviceName = deviceName;
            ClientType = clientType;
            ClientSize = clientSize;
            SlimLogin = slimLogin;
            TypeConverterResolver = typeConverterResolver ?? TypeConverters.FlowClientContextTypeConverters.DefaultResolver;
            EncryptExternalCredential = encryptExternalCredential;
        }

        public IRemoteChannelProvider ChannelProvider { get; }
        public IPersistentStorage SettingsStorage { get; }
        public IPersistentStorage CacheStorage { get; }
        public IIconStorage IconStorage { get; }
        public Formatter Formatter { get; }
        public Writer Writer { get; }
        public IUnpackingTypeResolver TypeResolver { get; }
        public string LanguageCode { get; }
        public string DeviceId { get; }
        public string DeviceName { get; }
        public SharedClientType ClientType { get; }
        public SharedClientSize ClientSize { get; }
        public bool SlimLogin { get; }
        public Func<Type, TypeConverter> TypeConverterResolver { get; }

        /// <summary>Packs and unpacks with the client's formats (a new context without services).</summary>
        public PackingContext CreatePackingContext() => new PackingContext(Formatter, Writer, TypeResolver, TypeConverterResolver);
        public EncryptExternalCredential EncryptExternalCredential { get; }
    }
}

namespace ElbeRix.Flow.Client.TypeConverters
{
    public static class FlowClientContextTypeConverters
    {
        /// <summary>The component model's converter of each type.</summary>
        public static Func<Type, TypeConverter> DefaultResolver { get; } = TypeDescriptor.GetConverter;
    }
}
