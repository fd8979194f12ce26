/*
 * Defines method attributes that Unity policy injection turns into call handlers for the
 * intercepted AX services. Three of them resolve one service from the container and run the
 * intercepted call between that service's Open and Close. The fourth turns any failure into an
 * empty return. Each attribute copies its order argument onto the handler's Order, which the
 * pipeline uses to sequence handlers on the same method.
 */
using System;

using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.InterceptionExtension;

using ElbeRix.Flow.Connector.Dynamics.AX.DynamicsAX;

namespace ElbeRix.Flow.Connector.Dynamics.AX
{
    [AttributeUsage(AttributeTargets.Method)]
    internal class AXMetadataServiceOpenAndCloseAttribute : HandlerAttribute
    {
        private readonly int order;
        public AXMetadataServiceOpenAndCloseAttribute(int order){ this.order = order; }

        public override ICallHandler CreateHandler(IUnityContainer container)
        {
            return new AXMetadataServiceOpenAndCloseHandler(container) { Order = order };
        }

        private class AXMetadataServiceOpenAndCloseHandler : ICallHandler
        {
            private readonly IUnityContainer container;

            public AXMetadataServiceOpenAndCloseHandler(IUnityContainer container){ this.container = container; }
            public IMethodReturn Invoke(IMethodInvocation input, GetNextHandlerDelegate getNext)
            {
                // Resolves the container's single IAXMetadataService, whose underlying instance is
                // the one the intercepted call runs on, so Open prepares the connection that call
                // then uses.
                var svc = container.Resolve<IAXMetadataService>();
                svc.Open();
                // Close runs only when the rest of the pipeline returns. An exception thrown out
                // of getNext skips it, while a failure carried in ret.Exception still reaches
                // Close and is passed back to the caller.
                var ret = getNext().Invoke(input, getNext);
                svc.Close();
                return ret;
            }

            public int Order { get; set; }
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    internal class AXQueryServiceOpenAndCloseAttribute : HandlerAttribute
    {
        private readonly int order;
        public AXQueryServiceOpenAndCloseAttribute(int order){ this.order = order; }

        public override ICallHandler CreateHandler(IUnityContainer container)
        {
            return new AXMetadataServiceOpenAndCloseHandler(container) { Order = order };
        }

        private class AXMetadataServiceOpenAndCloseHandler : ICallHandler
        {
            private readonly IUnityContainer container;

            public AXMetadataServiceOpenAndCloseHandler(IUnityContainer container)
            {
                this.container = container;
            }

            public IMethodReturn Invoke(IMethodInvocation input, GetNextHandlerDelegate getNext)
            { 
                // Follows the same open, invoke and close sequence as the metadata handler, but on
                // the container's IAXQueryService.
                var svc = container.Resolve<IAXQueryService>();
                svc.Open();
                var ret = getNext().Invoke(input, getNext);
                svc.Close();
                return ret;
            }

            public int Order { get; set; }
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    internal class AXConnectorServiceOpenAndCloseAttribute : HandlerAttribute
    {
        private readonly int order;
        public AXConnectorServiceOpenAndCloseAttribute(int order){ this.order = order; }

        public override ICallHandler CreateHandler(IUnityContainer container)
        {
            return new AXMetadataServiceOpenAndCloseHandler(container) { Order = order };
        }

        private class AXMetadataServiceOpenAndCloseHandler : ICallHandler
        {
            private readonly IUnityContainer container;

            public AXMetadataServiceOpenAndCloseHandler(IUnityContainer container)
            {
                this.container = container;
            }

            public IMethodReturn Invoke(IMethodInvocation input, GetNextHandlerDelegate getNext)
            {
                // Applied to ExecuteTableOperation and ExecuteClassMethod, so each of those calls
                // opens its own Axapta session with the configuration as it stands at that moment
                // and disposes it afterwards.
                var svc = container.Resolve<IAXConnectorService>();
                svc.Open();
                var ret = getNext().Invoke(input, getNext);
                svc.Close();
                return ret;
            }

            public int Order { get; set; }
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    internal class AxIgnoreAnyErrors : HandlerAttribute
    {
        private readonly int order;
        public AxIgnoreAnyErrors(int order)
        {
            this.order = order;
        }

        public override ICallHandler CreateHandler(IUnityContainer container)
        {
            return new AxIgnoreAnyErrorsHandler() { Order = order };
        }

        private class AxIgnoreAnyErrorsHandler : ICallHandler
        {
            public IMethodReturn Invoke(IMethodInvocation input, GetNextHandlerDelegate getNext)
            {
                try
                {
                    // A failure reported either way, through ret.Exception or as a thrown
                    // exception, is replaced by a null return value with no output arguments, so
                    // the caller sees no error.
                    var ret = getNext().Invoke(input, getNext);
                    if (ret.Exception != null)
                        return input.CreateMethodReturn(null, new object[0]);
                    return ret;
                }
                catch
                {
                    return input.CreateMethodReturn(null, new object[0]);
                }
            }

            public int Order { get; set; }
        }
    }
}
