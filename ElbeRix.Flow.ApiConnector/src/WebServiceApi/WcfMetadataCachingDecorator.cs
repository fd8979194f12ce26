using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;

namespace ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime
{
    /// <summary>
    /// Keeps the answers of a metadata service client for the lifetime of the process, per
    /// connector instance and request (the tree of a large system is slow to load).
    /// </summary>
    public class WcfMetadataCachingDecorator : IWcfClient<IApiConnectorMetadataService>
    {
        private static readonly ConcurrentDictionary<string, object> Cache = new ConcurrentDictionary<string, object>();

        private readonly IWcfClient<IApiConnectorMetadataService> inner;
        private readonly string cachePrefix;

        public WcfMetadataCachingDecorator(IWcfClient<IApiConnectorMetadataService> inner, ApiConnectorBase connector, string instanceName, Guid? connectorId = null)
        {
            this.inner = inner;
            cachePrefix = (connector?.GetType().FullName ?? string.Empty) + "|" + instanceName + "|" + connectorId + "|";
        }

        public TResult Call<TResult>(Expression<Func<IApiConnectorMetadataService, TResult>> call)
        {
            var key = KeyOf(call);
            if (key == null)
            {
                return inner.Call(call);
            }

            return (TResult)Cache.GetOrAdd(key, _ => inner.Call(call));
        }

        public void Dispose()
        {
            inner?.Dispose();
        }

        /// <summary>The method name and the serialized request; null when the call cannot be keyed or asks for fresh data.</summary>
        private string KeyOf<TResult>(Expression<Func<IApiConnectorMetadataService, TResult>> call)
        {
            if (!(call.Body is MethodCallExpression method) || method.Arguments.Count != 1)
            {
                return null;
            }

            var request = Expression.Lambda(method.Arguments[0]).Compile().DynamicInvoke() as GetMetadataRequest;
            if (request == null || request.NonCachedDataRequired)
            {
                return null;
            }

            using (var stream = new MemoryStream())
            {
                new NetDataContractSerializer().WriteObject(stream, request);
                return cachePrefix + method.Method.Name + "|" + Convert.ToBase64String(stream.ToArray());
            }
        }
    }
}
