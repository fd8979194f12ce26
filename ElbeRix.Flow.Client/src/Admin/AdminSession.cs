using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Remote;

namespace ElbeRix.Flow.Client.Admin
{
    public interface IAdminSession
    {
        IFlowSession FlowSession { get; }
        ServerBusState ServerBusState { get; }
        IWorkflowAdminSession WorkflowAdminSession { get; }
        IBasicAdminSession BasicAdminSession { get; }
        EnvironmentConfigurationSession EnvironmentConfigurationSession { get; }
        MenuConfigurationSession MenuConfigurationSession { get; }
        ApplicationPackageConfigurationSession ApplicationPackageConfigurationSession { get; }
        MonitoringSession MonitoringSession { get; }
        BrandingSession BrandingSession { get; }
        LocalSubscriptionSession LocalSubscriptionSession { get; }
        WorkflowSubscriptionSession GetWorkflowSubscriptionSession(string serverAddress);
    }

    /// <summary>
    /// Everything an administrating client (the Studio, the Flow connector) does on the server, over one signed-in session.
    /// Failures go to <see cref="ServerBusState"/>.
    /// </summary>
    public class AdminSession : IAdminSession
    {
        private readonly AdminCaller caller;

        public AdminSession(IFlowSession flowSession)
        {
            FlowSession = flowSession ?? throw new ArgumentNullException(nameof(flowSession));
            ServerBusState = new ServerBusState(flowSession.Translations);
            caller = new AdminCaller(flowSession, ServerBusState);
            WorkflowAdminSession = new WorkflowAdminSession(caller);
            BasicAdminSession = new BasicAdminSession(caller);
            EnvironmentConfigurationSession = new EnvironmentConfigurationSession(caller);
            MenuConfigurationSession = new MenuConfigurationSession(caller);
            ApplicationPackageConfigurationSession = new ApplicationPackageConfigurationSession(caller);
            MonitoringSession = new MonitoringSession(caller);
            BrandingSession = new BrandingSession(caller);
            LocalSubscriptionSession = new LocalSubscriptionSession(GetWorkflowSubscriptionSession(flowSession.FlowClient.ServerAddress));
        }

        public IFlowSession FlowSession { get; }
        public ServerBusState ServerBusState { get; }
        public IWorkflowAdminSession WorkflowAdminSession { get; }
        public IBasicAdminSession BasicAdminSession { get; }
        public EnvironmentConfigurationSession EnvironmentConfigurationSession { get; }
        public MenuConfigurationSession MenuConfigurationSession { get; }
        public ApplicationPackageConfigurationSession ApplicationPackageConfigurationSession { get; }
        public MonitoringSession MonitoringSession { get; }
        public BrandingSession BrandingSession { get; }
        public LocalSubscriptionSession LocalSubscriptionSession { get; }

        public WorkflowSubscriptionSession GetWorkflowSubscriptionSession(string serverAddress)
        {
            var client = FlowSession.FlowClient;
            return new WorkflowSubscriptionSession(client.ClientContext.ChannelProvider.CreateRemoteChannel(serverAddress), client.Serializer,
                FlowSession.SessionKey, FlowSession.Translations);
        }
    }

    /// <summary>
    /// Something that works on the signed-in session: it gets the session when one starts and lets go of it when it ends.
    /// </summary>
    public interface ISessionDependentObject
    {
        void ProvideSession(IAdminSession adminSession);

        /// <param name="hard">True when the session ended without asking (it was lost), false after a logout.</param>
        void SessionEnded(bool hard);

        /// <summary>False when the object cannot let go of the session now (e.g. unsaved work the user kept).</summary>
        bool TryUnloadSessionDependencies();
    }

    /// <summary>
    /// The Studio's current session and everything that depends on it. Watches the session's sitting:
    /// a sitting taken over on another device raises <see cref="PromptTakeBackSession"/>, an invalid one <see cref="ShowLogin"/>.
    /// </summary>
    public class SessionHandler
    {
        private readonly List<ISessionDependentObject> dependents = new List<ISessionDependentObject>();
        private readonly object sync = new object();

        public static SessionHandler Current { get; } = new SessionHandler();

        public IAdminSession AdminSession { get; private set; }

        public event EventHandler ShowLogin;

        public event EventHandler<string> PromptTakeBackSession;

        public void RegisterSessionDependentObject(ISessionDependentObject dependent)
        {
            IAdminSession session;
            lock (sync)
            {
                if (!dependents.Contains(dependent))
                {
                    dependents.Add(dependent);
                }

                session = AdminSession;
            }

            if (session != null)
            {
                dependent.ProvideSession(session);
            }
        }

        public void UnregisterSessionDependentObject(ISessionDependentObject dependent)
        {
            lock (sync)
            {
                dependents.Remove(dependent);
            }
        }

        public void StartSession(IAdminSession adminSession)
        {
            AdminSession = adminSession;
            adminSession.ServerBusState.SittingLost += OnSittingLost;
            foreach (var dependent in Dependents())
            {
                dependent.ProvideSession(adminSession);
            }
        }

        /// <summary>
        /// Ends the current session: unless <paramref name="hard"/>, every dependent must agree to let go first
        /// (false when one refuses); then the dependents are told and the sitting is logged out.
        /// </summary>
        public bool EndSession(bool hard)
        {
            var session = AdminSession;
            if (session == null)
            {
                return true;
            }

            var all = Dependents();
            if (!hard)
            {
                foreach (var dependent in all)
                {
                    if (!dependent.TryUnloadSessionDependencies())
                    {
                        return false;
                    }
                }
            }

            session.ServerBusState.SittingLost -= OnSittingLost;
            AdminSession = null;
            foreach (var dependent in all)
            {
                dependent.SessionEnded(hard);
            }

            if (!hard)
            {
                Task.Run(async () =>
                {
                    try
                    {
                        await session.FlowSession.LogOut().ConfigureAwait(false);
                    }
                    catch (FlowClientUserMessageException)
                    {
                        // The sitting may already be gone on the server; nothing is left to end.
                    }
                });
            }

            return true;
        }

        /// <summary>Makes the current sitting the active one again after another device took the session.</summary>
        public async Task TakeBackSitting()
        {
            var session = AdminSession ?? throw new InvalidOperationException("There is no session to take back.");
            if (!await session.FlowSession.TakeSession().ConfigureAwait(false))
            {
                throw new FlowClientUserMessageException("The session could not be taken back.");
            }
        }

        private void OnSittingLost(FlowClientUserMessageException exception)
        {
            if (exception.IsInactiveSittingError)
            {
                PromptTakeBackSession?.Invoke(this, exception.Message);
            }
            else
            {
                ShowLogin?.Invoke(this, EventArgs.Empty);
            }
        }

        private List<ISessionDependentObject> Dependents()
        {
            lock (sync)
            {
                return new List<ISessionDependentObject>(dependents);
            }
        }
    }
}
