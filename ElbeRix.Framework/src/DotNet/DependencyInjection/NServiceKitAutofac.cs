using System;
using Autofac;
using Autofac.Core.Lifetime;
using NServiceKit.Configuration;
using NServiceKit.WebHost.Endpoints;

namespace ElbeRix.Framework.DotNet.DependencyInjection
{
    /// <summary>
    /// Lets NServiceKit build its services from Autofac: inside a request from the request's lifetime
    /// scope (so InstancePerRequest registrations resolve), otherwise from the container.
    /// </summary>
    public class AutofacIocAdapter : IContainerAdapter
    {
        private readonly IContainer container;

        public AutofacIocAdapter(IContainer container)
        {
            this.container = container ?? throw new ArgumentNullException(nameof(container));
        }

        public T TryResolve<T>()
        {
            var scope = NServiceKitAutofac.RequestScope ?? container;
            return scope.TryResolve(typeof(T), out var instance) ? (T)instance : default;
        }
    }

    /// <summary>
    /// Gives every request of an NServiceKit app host its own Autofac request lifetime scope.
    /// </summary>
    public static class NServiceKitAutofac
    {
        /// <summary>
        /// The scope of the request the current thread serves; the app host runs a request's filters and service on one thread.
        /// </summary>
        [ThreadStatic]
        private static ILifetimeScope requestScope;

        public static ILifetimeScope RequestScope => requestScope;

        /// <summary>
        /// Begins the request scope before the service is resolved and disposes it (with what it
        /// built) after the service ran or failed.
        /// </summary>
        public static void UseAutofac(IAppHost appHost, IContainer container)
        {
            appHost.RequestFilters.Add((request, response, dto) => requestScope = container.BeginLifetimeScope(MatchingScopeLifetimeTags.RequestLifetimeScopeTag));
            appHost.ResponseFilters.Add((request, response, result) =>
            {
                requestScope?.Dispose();
                requestScope = null;
            });
        }
    }
}
