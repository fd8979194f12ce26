// Stand-in for Unity 2-4 (Microsoft.Practices.Unity and Microsoft.Practices.Unity.InterceptionExtension): the
// container members and the interface interception with call handlers that the Dynamics AX
// (ElbeRix.Flow.Connector.Dynamics.AX) and IFS Applications (ElbeRix.Flow.Connector.IFSApplications10) connectors use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Microsoft.Practices.Unity.InterceptionExtension;

namespace Microsoft.Practices.Unity
{
    public interface IUnityContainer : IDisposable
    {
        IUnityContainer RegisterType(Type from, Type to, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers);
        IUnityContainer RegisterInstance(Type type, object instance);
        object Resolve(Type type);
        IUnityContainer AddExtension(UnityContainerExtension extension);
    }

    public static class UnityContainerExtensions
    {
        public static IUnityContainer RegisterType<TFrom, TTo>(this IUnityContainer container, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers) where TTo : TFrom =>
            container.RegisterType(typeof(TFrom), typeof(TTo), lifetimeManager, injectionMembers);

        public static IUnityContainer RegisterInstance<T>(this IUnityContainer container, T instance) => container.RegisterInstance(typeof(T), instance);

        /// <summary>
        /// The lifetime manager is ignored and the instance is always held as shared, unlike Unity,
        /// which keeps the instance through the given lifetime manager.
        /// </summary>
        public static IUnityContainer RegisterInstance<T>(this IUnityContainer container, T instance, LifetimeManager lifetimeManager) => container.RegisterInstance(typeof(T), instance);

        public static T Resolve<T>(this IUnityContainer container) => (T)container.Resolve(typeof(T));

        public static IUnityContainer AddNewExtension<T>(this IUnityContainer container) where T : UnityContainerExtension, new() => container.AddExtension(new T());
    }

    /// <summary>
    /// Empty here, and AddExtension only records whether it is Interception, unlike Unity, where an
    /// extension overrides Initialize and is initialised with the container's context when added.
    /// </summary>
    public abstract class UnityContainerExtension
    {
    }

    public abstract class LifetimeManager
    {
        internal abstract bool Shared { get; }
    }

    /// <summary>One instance per container.</summary>
    public class ContainerControlledLifetimeManager : LifetimeManager
    {
        internal override bool Shared => true;
    }

    /// <summary>A new instance on every resolve.</summary>
    public class TransientLifetimeManager : LifetimeManager
    {
        internal override bool Shared => false;
    }

    public abstract class InjectionMember
    {
    }

    [Serializable]
    public class ResolutionFailedException : Exception
    {
        public ResolutionFailedException(Type type, string message) : base($"Resolution of {type} failed: {message}")
        {
        }
    }

    public class UnityContainer : IUnityContainer
    {
        private class Registration
        {
            public Type To;
            public bool Shared;
            public bool Intercepted;
            public object Instance;
        }

        private readonly Dictionary<Type, Registration> registrations = new Dictionary<Type, Registration>();
        private bool interception;

        public IUnityContainer AddExtension(UnityContainerExtension extension)
        {
            interception |= extension is Interception;
            return this;
        }

        public IUnityContainer RegisterType(Type from, Type to, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers)
        {
            registrations[from] = new Registration
            {
                To = to,
                Shared = lifetimeManager?.Shared ?? false,
                Intercepted = interception && from.IsInterface && injectionMembers.Any(m => m is Interceptor<InterfaceInterceptor>),
            };
            return this;
        }

        public IUnityContainer RegisterInstance(Type type, object instance)
        {
            registrations[type] = new Registration { To = instance?.GetType() ?? type, Shared = true, Instance = instance };
            return this;
        }

        public object Resolve(Type type)
        {
            if (type == typeof(IUnityContainer))
            {
                return this;
            }
            if (!registrations.TryGetValue(type, out var registration))
            {
                if (type.IsInterface || type.IsAbstract)
                {
                    throw new ResolutionFailedException(type, "no type is mapped to it");
                }
                return Build(type);
            }
            if (registration.Instance != null)
            {
                return registration.Instance;
            }
            var target = Build(registration.To);
            var instance = registration.Intercepted ? new InterceptingProxy(type, target, this).GetTransparentProxy() : target;
            if (registration.Shared)
            {
                registration.Instance = instance;
            }
            return instance;
        }

        /// <summary>Calls the constructor with the most parameters, resolving each from the container.</summary>
        private object Build(Type type)
        {
            // The InjectionConstructor attribute is not honoured and a tie between equally long
            // constructors is not reported, unlike Unity, which prefers the attributed constructor
            // and fails on an ambiguous longest one.
            var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                ?? throw new ResolutionFailedException(type, "it has no public constructor");
            return constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
        }

        public void Dispose()
        {
            // Only the registrations are dropped, unlike Unity, which also disposes the disposable
            // instances that its container-controlled lifetime managers hold.
            registrations.Clear();
        }
    }
}

namespace Microsoft.Practices.Unity.InterceptionExtension
{
    /// <summary>The container extension that turns interception on.</summary>
    public class Interception : UnityContainerExtension
    {
    }

    public interface IInterceptionBehavior
    {
    }

    public interface IInterceptor
    {
    }

    /// <summary>Runs the handlers that the attributes of the called method ask for.</summary>
    public class PolicyInjectionBehavior : IInterceptionBehavior
    {
    }

    public class InterfaceInterceptor : IInterceptor
    {
    }

    public class InterceptionBehavior<T> : InjectionMember where T : IInterceptionBehavior
    {
    }

    public class Interceptor<T> : InjectionMember where T : IInterceptor
    {
    }

    public delegate IMethodReturn InvokeHandlerDelegate(IMethodInvocation input, GetNextHandlerDelegate getNext);

    public delegate InvokeHandlerDelegate GetNextHandlerDelegate();

    public interface ICallHandler
    {
        IMethodReturn Invoke(IMethodInvocation input, GetNextHandlerDelegate getNext);

        int Order { get; set; }
    }

    public interface IMethodInvocation
    {
        MethodBase MethodBase { get; }
        object Target { get; }
        object[] Arguments { get; }
        IMethodReturn CreateMethodReturn(object returnValue, params object[] outputs);
        IMethodReturn CreateExceptionMethodReturn(Exception ex);
    }

    public interface IMethodReturn
    {
        object ReturnValue { get; set; }
        Exception Exception { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class | AttributeTargets.Interface)]
    public abstract class HandlerAttribute : Attribute
    {
        public int Order { get; set; }

        public abstract ICallHandler CreateHandler(IUnityContainer container);
    }

    internal class MethodReturn : IMethodReturn
    {
        public object ReturnValue { get; set; }
        public Exception Exception { get; set; }
    }

    internal class MethodInvocation : IMethodInvocation
    {
        public MethodBase MethodBase { get; set; }
        public object Target { get; set; }
        public object[] Arguments { get; set; }

        /// <summary>
        /// The outputs are dropped, and ReturnMessage below gets no out arguments, so out and ref
        /// values never reach the caller, unlike Unity, which returns them.
        /// </summary>
        public IMethodReturn CreateMethodReturn(object returnValue, params object[] outputs) => new MethodReturn { ReturnValue = returnValue };

        public IMethodReturn CreateExceptionMethodReturn(Exception ex) => new MethodReturn { Exception = ex };
    }

    /// <summary>
    /// Stands for the interface: a call runs the handlers of the method (attributes on the interface method or on the
    /// implementing method), lowest Order first, each passing on to the next, the last one to the target.
    /// </summary>
    internal class InterceptingProxy : RealProxy, IRemotingTypeInfo
    {
        private readonly Type interfaceType;
        private readonly object target;
        private readonly IUnityContainer container;

        public InterceptingProxy(Type interfaceType, object target, IUnityContainer container) : base(interfaceType)
        {
            this.interfaceType = interfaceType;
            this.target = target;
            this.container = container;
        }

        public string TypeName
        {
            get => interfaceType.FullName;
            set { }
        }

        /// <summary>The proxy also stands for the other interfaces of the target (their calls are intercepted alike).</summary>
        public bool CanCastTo(Type fromType, object o) => fromType.IsInterface && fromType.IsInstanceOfType(target);

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (MethodInfo)call.MethodBase;
            var implementation = Implementation(method);
            // Handler attributes on the interface or on the implementing class are not read, only
            // those on the two methods, unlike Unity's attribute policy, which applies a type's
            // handler attributes to all its methods.
            var handlers = method.GetCustomAttributes<HandlerAttribute>(true)
                .Concat(implementation?.GetCustomAttributes<HandlerAttribute>(true) ?? Enumerable.Empty<HandlerAttribute>())
                .Select(a => a.CreateHandler(container)).OrderBy(h => h.Order).ToList();
            var invocation = new MethodInvocation { MethodBase = method, Target = target, Arguments = call.Args };
            var index = 0;
            GetNextHandlerDelegate getNext = null;
            getNext = () => index < handlers.Count ? handlers[index++].Invoke : ((input, next) => Call(method, input));
            IMethodReturn result;
            try
            {
                result = getNext()(invocation, getNext);
            }
            catch (Exception e)
            {
                result = invocation.CreateExceptionMethodReturn(e);
            }
            return result.Exception != null
                ? new ReturnMessage(result.Exception, call)
                : new ReturnMessage(result.ReturnValue, null, 0, call.LogicalCallContext, call);
        }

        private MethodInfo Implementation(MethodInfo method)
        {
            var declaring = method.DeclaringType;
            if (declaring == null || !declaring.IsInterface || !declaring.IsAssignableFrom(target.GetType()))
            {
                return null;
            }
            var map = target.GetType().GetInterfaceMap(declaring);
            var i = Array.IndexOf(map.InterfaceMethods, method);
            return i >= 0 ? map.TargetMethods[i] : null;
        }

        private IMethodReturn Call(MethodInfo method, IMethodInvocation input)
        {
            try
            {
                return input.CreateMethodReturn(method.Invoke(target, input.Arguments.ToArray()));
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, the handlers see the method's exception; the caller gets it rethrown.
                throw e.InnerException ?? e;
            }
        }
    }
}
