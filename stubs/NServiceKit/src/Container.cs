// Stand-in for the Funq container of NServiceKit and NServiceKit.Configuration's container adapter
// (NServiceKit is not served): services are resolved through the adapter an app host plugs in.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using NServiceKit.Configuration;

namespace NServiceKit.Configuration
{
    /// <summary>Lets another IoC container build the services; returns null for a type it does not know.</summary>
    public interface IContainerAdapter
    {
        T TryResolve<T>();
    }
}

namespace Funq
{
    public class Container
    {
        private static readonly MethodInfo TryResolveMethod = typeof(IContainerAdapter).GetMethod(nameof(IContainerAdapter.TryResolve));

        public IContainerAdapter Adapter { get; set; }

        /// <summary>The adapter's instance of <paramref name="type"/>, or null without adapter or registration.</summary>
        public object TryResolve(Type type)
        {
            if (Adapter == null)
            {
                return null;
            }

            try
            {
                return TryResolveMethod.MakeGenericMethod(type).Invoke(Adapter, null);
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }
    }
}
