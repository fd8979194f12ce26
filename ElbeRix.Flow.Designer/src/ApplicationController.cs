using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using Microsoft.VisualBasic.ApplicationServices;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Designer.Communication;
using ElbeRix.Flow.Designer.Forms;
using Elberix.Flow.Studio.Common;
using Elberix.Flow.Studio.Common.Communication;
using Elberix.Flow.Studio.Common.Presenter;
using ElbeRix.Framework.Util;

using Logger = ElbeRix.Framework.DotNet.Log.Logger;
namespace ElbeRix.Flow.Designer
{
    internal class ApplicationController : WindowsFormsApplicationBase
    {
        private readonly MainForm flowMainForm;
        /// <summary>
        /// Null until a session is known; the crash report form receives it as it is, so it can
        /// still be null if the crash happens before connecting.
        /// </summary>
        private SharedServerInfo latestServerInfoOrNull;
        private readonly LoginService loginService;
        private readonly ILogger _logger;
        private IAdminSession adminSession;

        private StudioServiceHost host;
        /// <summary>
        /// Identifies this instance to the launcher and the server, and forms the last segment of
        /// the named-pipe address.
        /// </summary>
        private readonly Guid sittingKey;
        private Guid? startingWorkflowId;

        private bool launcherKeepAlive;
        private const int LAUNCHER_CHECKUP_INTERVAL = 30 * 1000;
        private System.Threading.Timer launcherConnectionTimer;
        private readonly System.Threading.ReaderWriterLockSlim keepAliveLock = new System.Threading.ReaderWriterLockSlim();
        private readonly string serverUrl;
        /// <summary>
        /// One hour (1000 * 60 * 60 ms), handed to the DesignerClientProvider.
        /// </summary>
        private readonly TimeSpan SERVER_CLIENT_INTERVAL = TimeSpan.FromMilliseconds(1000 * 60 * 60);

        public ApplicationController(ILogger logger, Guid sittingKey, string serverUrl)
        {
            _logger = logger;
            UnhandledException += OnUnhandledException;
            this.sittingKey = sittingKey;
            this.serverUrl = serverUrl;
            IsSingleInstance = false;
            loginService = new LoginService(new DesignerClientProvider(LoginCommon.GetDeviceId(), LoginCommon.GetDeviceName(), SERVER_CLIENT_INTERVAL));
            flowMainForm = new MainForm();
        }

        public ApplicationController(ILogger logger, IAdminSession session)
        {
            _logger = logger;
            UnhandledException += OnUnhandledException;
            sittingKey = session.FlowSession.SittingKey;
            adminSession = session;
            IsSingleInstance = false;
            loginService = new LoginService(new DesignerClientProvider(LoginCommon.GetDeviceId(), LoginCommon.GetDeviceName(), SERVER_CLIENT_INTERVAL));
            latestServerInfoOrNull = adminSession.FlowSession.FlowServerContact.ServerInfo;
            flowMainForm = new MainForm();
            host = new StudioServiceHost(adminSession, flowMainForm, OnKeepAlive, new Uri[]
            {
                new Uri($"net.pipe://localhost/ElberixFlowStudio/{sittingKey}")
            });
            host.Open();
        }

        /// <summary>
        /// Runs on a timer thread every LAUNCHER_CHECKUP_INTERVAL. If no keep-alive arrived since
        /// the previous tick, it calls Restore with the sitting key, server URL, login and assembly
        /// version, and ignores any failure. The finally block also runs on the early return, so
        /// the flag is reset on every tick and the next tick calls Restore unless OnKeepAlive sets
        /// the flag within the 30 seconds.
        /// </summary>
        private void LauncherConnectionTimerOnTick(object objectState)
        {
            try
            {
                // tells that it wants to change something, but don't block readers
                keepAliveLock.EnterUpgradeableReadLock();
                if (launcherKeepAlive)
                {
                    return;
                }

                LauncherClient client = new LauncherClient();
                client.Restore(sittingKey, serverUrl, adminSession.FlowSession.Login, AssemblyUtil.GetAssemblyVersion(GetType()));
            }
            catch
            {
            }
            finally
            {
                // Moving from the upgradeable read lock to the write lock is allowed, and only one
                // thread can hold the upgradeable lock at a time, so overlapping ticks run one
                // after another.
                keepAliveLock.EnterWriteLock();
                launcherKeepAlive = false;
                keepAliveLock.ExitWriteLock();
                keepAliveLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Callback handed to StudioServiceHost; setting the flag makes the next timer tick skip
        /// Restore.
        /// </summary>
        private void OnKeepAlive()
        {
            keepAliveLock.EnterWriteLock();
            launcherKeepAlive = true;
            keepAliveLock.ExitWriteLock();
        }

        protected override void OnCreateMainForm()
        {
            // An already disposed form is only logged, and MainForm stays unset.
            if (flowMainForm.IsDisposed || flowMainForm.Disposing)
            {
                Logger.Log("[MainForm] Failed to show MainForm, object was disposed!", Array.Empty<object>());
                return;
            }

            flowMainForm.WindowState = FormWindowState.Maximized;
            MainForm = flowMainForm;
            flowMainForm.Closing += FlowMainFormOnClosing;
            flowMainForm.ShowLogin += FlowMainFormOnLogout;
            flowMainForm.AttachAdminSession(adminSession);
            flowMainForm.Show();

            // Only Connect sets startingWorkflowId, and it creates host before that, so host is
            // non-null here.
            if (startingWorkflowId != null)
                host.Instance.OpenWorkflow(startingWorkflowId.Value, false);

            flowMainForm.RemoveOldTreasures(adminSession.FlowSession.SittingKey);
        }
        
        /// <summary>
        /// Shows the crash report modally, then tells the launcher the sitting crashed, then ends
        /// the application through ExitApplication.
        /// </summary>
        private void OnUnhandledException(object sender,
            Microsoft.VisualBasic.ApplicationServices.UnhandledExceptionEventArgs unhandledExceptionEventArgs)
        {
            using (var reportForm = new StudioCrashReportForm(_logger))
            {
                reportForm.Bind(latestServerInfoOrNull, unhandledExceptionEventArgs.Exception);
                reportForm.ShowDialog();

                //Below code inside 'try' block makes Studio close if connector client can connect.
                //Otherwise Record dialog freezes because launcher tries to close Studio gracefully.
                try
                {
                    var launcherClient = new LauncherClient();
                    launcherClient.Crashed(sittingKey);
                }
                catch (Exception)
                {
                    // silently swallow
                }
            }

            unhandledExceptionEventArgs.ExitApplication = true;
        }


        /// <summary>
        /// Must finish before the main form is created, because OnCreateMainForm reads
        /// adminSession. Any exception is logged, reported through StartupFailed once a launcher
        /// client exists, and rethrown. A failure while connecting to the server or opening the
        /// host leaves client null, so nothing reaches the launcher.
        /// </summary>
        internal async Task Connect()
        {
            var client = default(LauncherClient);

            try
            {
                var registerService = await loginService.ConnectToServer(serverUrl);
                var studioSession = await registerService.RestoreSession(sittingKey.ToString());
                adminSession = new AdminSession(studioSession);
                latestServerInfoOrNull = adminSession.FlowSession.FlowServerContact.ServerInfo;

                {
                    Logger.Log($"[Application_Controller_Connect] Creating service host on url: net.pipe://localhost/ElberixFlowStudio/{sittingKey}", Array.Empty<object>());
                    host = new StudioServiceHost(adminSession, flowMainForm, OnKeepAlive, new Uri[]
                    {
                        new Uri($"net.pipe://localhost/ElberixFlowStudio/{sittingKey}")
                    });

                    host.Faulted += (e, s) => Logger.Log("[Application_Controller_Connect] Enter faulted state", Array.Empty<object>());
                    host.Open();
                }

                {
                    Logger.Log("[Application_Controller_Connect] Creating launcher client", Array.Empty<object>());
                    client = new LauncherClient();
                    Logger.Log($"[Application_Controller_Connect] Register {sittingKey}", Array.Empty<object>());
                    var response = client.Register(sittingKey);

                    // The exception message treats a null response as the launcher having no
                    // record of this sitting.
                    if (response == null)
                        throw new InvalidOperationException("Session not found");

                    launcherKeepAlive = true;
                    startingWorkflowId = response.WorkflowId;
                    // Due time 0 runs the first tick at once. Because the flag was set just above,
                    // that tick only clears it, so the first Restore comes 30 seconds later at the
                    // earliest.
                    launcherConnectionTimer = new System.Threading.Timer(LauncherConnectionTimerOnTick, null, 0, LAUNCHER_CHECKUP_INTERVAL);
                    client.HideSplash();
                }
            }
            catch (Exception e)
            {
                Logger.Log($"[Application_Controller_Connect] Exception {e}", Array.Empty<object>());
                client?.StartupFailed(sittingKey, e.Message);
                throw;
            }
        }

        /// <summary>
        /// The form's logout field decides whether the launcher hears Logout or Close; launcher
        /// errors never leave this handler.
        /// </summary>
        private void FlowMainFormOnClosing(object sender, CancelEventArgs cancelEventArgs)
        {
            try
            {
                var client = new LauncherClient();

                if (flowMainForm.logout)
                    client.Logout(sittingKey);
                else
                    client.Close(sittingKey);
            }
            catch (Exception)
            {
                // silently swallow
            }
        }

        /// <summary>
        /// Handles the form's ShowLogin event; Invoke runs Close on the thread that owns the form,
        /// which in turn raises the Closing handler above.
        /// </summary>
        private void FlowMainFormOnLogout(object sender, EventArgs e)
        {
            flowMainForm.BeforeFormClose();
            MainForm.Invoke(new Action(() => MainForm.Close()));
        }
    }
}
