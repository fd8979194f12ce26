using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

// These types sit in the ElbeRix.Flow.Connector assembly (not in ElbeRix.Flow.ApiConnector, which
// references it) because the Database connector of this assembly calls its executor process through them.
namespace ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime
{
    /// <summary>
    /// A client of a service contract T: each call runs one operation of the service.
    /// </summary>
    public interface IWcfClient<T> : IDisposable where T : class
    {
        TResult Call<TResult>(Expression<Func<T, TResult>> call);
    }

    /// <summary>
    /// Calls a service object in this process.
    /// </summary>
    public class LocalClient<T> : IWcfClient<T> where T : class
    {
        private readonly T service;

        public LocalClient(T service)
        {
            this.service = service ?? throw new ArgumentNullException(nameof(service));
        }

        public TResult Call<TResult>(Expression<Func<T, TResult>> call)
        {
            return call.Compile()(service);
        }

        public void Dispose()
        {
            (service as IDisposable)?.Dispose();
        }
    }

    /// <summary>
    /// Settings a WcfClient applies to its channel factory.
    /// </summary>
    public class ChannelFactoryBuilder
    {
        private readonly ClientCredentials clientCredentialsOrNull;
        private readonly IEnumerable<IEndpointBehavior> endpointBehaviors;
        private readonly string dnsIdentityOrNull;

        public ChannelFactoryBuilder(ClientCredentials clientCredentialsOrNull, IEnumerable<IEndpointBehavior> endpointBehaviors, string dnsIdentityOrNull)
        {
            this.clientCredentialsOrNull = clientCredentialsOrNull;
            this.endpointBehaviors = endpointBehaviors ?? new IEndpointBehavior[0];
            this.dnsIdentityOrNull = dnsIdentityOrNull;
        }

        public ChannelFactory<T> Build<T>(Binding binding, string address)
        {
            var endpoint = string.IsNullOrEmpty(dnsIdentityOrNull)
                ? new EndpointAddress(address)
                : new EndpointAddress(new Uri(address), EndpointIdentity.CreateDnsIdentity(dnsIdentityOrNull));
            var factory = new ChannelFactory<T>(binding, endpoint);
            if (clientCredentialsOrNull != null)
            {
                factory.Endpoint.Behaviors.Remove<ClientCredentials>();
                factory.Endpoint.Behaviors.Add(clientCredentialsOrNull);
            }

            foreach (var behavior in endpointBehaviors)
            {
                factory.Endpoint.Behaviors.Add(behavior);
            }

            return factory;
        }
    }

    /// <summary>
    /// Calls a WCF service; every call opens a channel and closes it again (aborting it on failure).
    /// </summary>
    public class WcfClient<T> : IWcfClient<T> where T : class
    {
        private readonly ChannelFactory<T> factory;

        public WcfClient(ChannelFactoryBuilder builder, Binding binding, string address)
        {
            factory = builder.Build<T>(binding, address);
        }

        public TResult Call<TResult>(Expression<Func<T, TResult>> call)
        {
            var channel = factory.CreateChannel();
            var communicationObject = (ICommunicationObject)channel;
            try
            {
                var result = call.Compile()(channel);
                communicationObject.Close();
                return result;
            }
            catch
            {
                communicationObject.Abort();
                throw;
            }
        }

        public void Dispose()
        {
            try
            {
                factory.Close();
            }
            catch (CommunicationException)
            {
                factory.Abort();
            }
            catch (TimeoutException)
            {
                factory.Abort();
            }
        }
    }
}
