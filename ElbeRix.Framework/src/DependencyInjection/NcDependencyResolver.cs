using System;
using Autofac;

namespace ElbeRix.Framework.DependencyInjection
{
    public interface INcDependencyResolver
    {
        T Resolve<T>();
        bool IsRegistered<T>();
    }

    /// <summary>
    /// The process-wide resolver: hands every request to the resolver the host registered at start.
    /// </summary>
    public class NcDependencyResolver
    {
        private INcDependencyResolver _resolver;

        public static NcDependencyResolver Instance { get; } = new NcDependencyResolver();

        public void RegisterResolver(INcDependencyResolver resolver)
        {
            _resolver = resolver ?? throw new ArgumentNullException(nameof(resolver));
        }

        public T Resolve<T>()
        {
            if (_resolver == null)
                throw new InvalidOperationException("No dependency resolver is registered; the host registers one at start.");
            return _resolver.Resolve<T>();
        }
    }
}

namespace ElbeRix.Framework.DotNet.DependencyInjection
{
    using ElbeRix.Framework.DependencyInjection;

    /// <summary>
    /// Builds one Autofac container from the derived class's registrations and publishes it to the
    /// shared resolver.
    /// </summary>
    public abstract class AutofacBootstraper : INcDependencyResolver
    {
        protected static AutofacBootstraper Instance { get; set; }

        public static IContainer Container { get; private set; }

        protected ContainerBuilder Builder { get; private set; }

        protected abstract void Register();

        /// <summary>
        /// Registers, builds and publishes the container of the current Instance.
        /// </summary>
        protected static void Run()
        {
            Instance.Builder = new ContainerBuilder();
            Instance.Register();
            Container = Instance.Builder.Build();
            NcDependencyResolver.Instance.RegisterResolver(Instance);
        }

        public T Resolve<T>() => Container.Resolve<T>();

        public bool IsRegistered<T>() => Container.IsRegistered<T>();
    }
}
