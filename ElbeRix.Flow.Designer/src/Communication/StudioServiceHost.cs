/*
 * Hosts StudioService in WCF and supplies its instances from this code instead of letting WCF
 * construct them. The host attaches an instance provider as a behavior on each implemented
 * contract. During dispatch setup, that behavior installs providers on the endpoints. Each
 * provider lazily creates one StudioService from the session, form and keep-alive callback, and
 * reuses it for later calls.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Description;

using Elberix.Flow.Studio.Common.Communication;

using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Designer.Forms;

namespace ElbeRix.Flow.Designer.Communication {
	
	public class StudioServiceHost : ServiceHost {
		private readonly StudioServiceInstanceProvider provider;
		public StudioServiceHost(IAdminSession session, MainForm form, Action onKeepAlive, params Uri[] baseAddress)
			: base(typeof(StudioService), baseAddress) {

			provider = new StudioServiceInstanceProvider(session, form, onKeepAlive);

			foreach (ContractDescription cd in this.ImplementedContracts.Values) {
				cd.Behaviors.Add(provider);
			}

		}

		/// <summary>
		/// Returns the service cached by the host's own provider, creating it on first access.
		/// </summary>
		internal IStudioService Instance => provider.GetInstance() as StudioService;
	}

	public class StudioServiceInstanceProvider : IInstanceProvider, IContractBehavior {
		private IStudioService service;
		private readonly MainForm form;
		private readonly IAdminSession session;
		private readonly Action onKeepAlive;
		public StudioServiceInstanceProvider(IAdminSession session, MainForm form, Action onKeepAlive) {
			this.form = form;
			this.onKeepAlive = onKeepAlive;
			this.session = session;
		}

		public object GetInstance() {
			// The service is created on the first request and kept; ReleaseInstance does nothing,
			// so the same object serves every later call through this provider.
			return service ?? (service = new StudioService(session, form, onKeepAlive));
		}
		public object GetInstance(InstanceContext instanceContext) {
			return GetInstance();
		}
		public object GetInstance(InstanceContext instanceContext, Message message) {
			return GetInstance(instanceContext);
		}

		public void ReleaseInstance(InstanceContext instanceContext, object instance) { }

		public void Validate(ContractDescription contractDescription, ServiceEndpoint endpoint) { }

		public void ApplyDispatchBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, DispatchRuntime dispatchRuntime) {
			foreach (var ed in dispatchRuntime.ChannelDispatcher.Endpoints) {
				// Each endpoint gets a provider built from the same session, form and callback, so
				// WCF obtains service objects through GetInstance.
				ed.DispatchRuntime.InstanceProvider = new StudioServiceInstanceProvider(session, form, onKeepAlive);
			}
		}

		public void ApplyClientBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, ClientRuntime clientRuntime) { }

		public void AddBindingParameters(ContractDescription contractDescription, ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }
	}
}
