using System;

namespace ElbeRix.Flow.Connector.Primavera.Proxies
{
    /// <summary>A new WSE proxy of type T for the credentials, disposed by the caller.</summary>
    internal static class Service<T> where T : IDisposable
    {
        internal static T CreateInstance(P6Helper.PrimaveraCredentials credentials)
        {
            return ServiceProxyHelper.CreateServiceProxy<T>(credentials);
        }
    }

    /// <summary>A new read request of type T on every access, so callers can set Filter and OrderBy.</summary>
    internal static class ReadBasicItems<T>
    {
        internal static T Instance => ServiceProxyHelper.CreateReadItems<T>();
    }
}
