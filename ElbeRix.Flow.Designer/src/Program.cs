/*
 * Starts the designer. It first sets up WinForms, a resolver that loads assemblies embedded as
 * resources, the dependency container, and a FormRealigner subscribed to display-settings and
 * realignable-form messages. With exactly two arguments it checks them as a session id and a
 * server URL, then connects synchronously. Otherwise it shows a login form and builds the
 * controller from that login's session. When no controller results, Main logs the failure and
 * returns. Otherwise the controller runs with the full command line.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using ElbeRix.Flow.Designer.Interfaces;
using ElbeRix.Flow.Designer.MessagePassing;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Startup;
using ElbeRix.Framework.DependencyInjection;
using ElbeRix.Framework.DotNet.Log;
using Syncfusion.Licensing;

namespace ElbeRix.Flow.Designer
{
    static class Program
    {
        private static IMessageHandler<DesignerDisplaySettings> DesignerDisplaySettingsMessageHandler { get; set; }
        private static IMessageHandler<IRealignableForm> RealignableFormMessageHandler { get; set; }
        private static FormRealigner FormRealigner { get; set; }
        
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] parameters)
        {
            // The handler publishes through DesignerDisplaySettingsMessageHandler, which is
            // assigned further down in Main.
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
            
            // Both calls have to happen before any window is created, and the login form below is
            // the first one.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            ApplicationController controller = null;
            
            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
            
            // Resolves assemblies that are embedded as "ElbeRix.WMD.App.<name>.dll" resources. Any
            // assembly that is not embedded falls back to an already loaded one with the same full
            // name, or to null.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                var executingAssembly = Assembly.GetExecutingAssembly();
                var assemblyName = new AssemblyName(args.Name).Name;
                var resourceName = $"ElbeRix.WMD.App.{assemblyName}.dll";

                using (var stream = executingAssembly.GetManifestResourceStream(resourceName))
                {
                    if (stream == null)
                    {
                        Logger.Log($"[Studio_Main] Tried to load {assemblyName} but didn't find it in the executable.");
                        return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.FullName == args.Name);
                    }
                    Logger.Log($"[Studio_Main] Loaded {stream.Length} bytes.");

                    var assemblyData = new byte[stream.Length];
                    stream.Read(assemblyData, 0, assemblyData.Length);
                    Logger.Log($"[Studio_Main] Loaded {stream.Length} bytes.");

                    // Loads the assembly from the raw bytes of the resource rather than from a
                    // file.
                    return Assembly.Load(assemblyData);
                }
            };

            Logger.Log("[Studio_Main] Trying to create Bootstrapper..");
            var logger = new Log4NetLogger();
            // Builds the container that the Resolve calls below depend on, so this must run before
            // them.
            Ioc.Bootstrapper.Create();
            
            DesignerDisplaySettingsMessageHandler = NcDependencyResolver.Instance.Resolve<IMessageHandler<DesignerDisplaySettings>>();
            RealignableFormMessageHandler = NcDependencyResolver.Instance.Resolve<IMessageHandler<IRealignableForm>>();
            
            // Uses the working area of the screen that contains the point (0, 0).
            FormRealigner = new FormRealigner(Screen.GetWorkingArea(new Point()));

            // The same FormRealigner receives both kinds of message.
            DesignerDisplaySettingsMessageHandler.Subscribe(FormRealigner);
            RealignableFormMessageHandler.Subscribe(FormRealigner);

            AppCenter.Start("YOUR_APPCENTER_APP_SECRET",
                typeof(Analytics), typeof(Crashes));

            Logger.Log("Studio start params: " + parameters.Length);

            // Two arguments mean a session id and a server URL passed in by a launcher. Any other
            // count falls back to an interactive login.
            if (parameters.Length != 2)
            {
                var loginForm = new LoginFormMinimal();

                Application.Run(loginForm);
                // A null Session means the login form closed without a completed login. The
                // controller then stays null and Main returns below.
                if (loginForm.Session != null)
                {
                    controller = new ApplicationController(logger, loginForm.Session);
                }
            }
            else
            {
                Logger.Log("[Studio_Main] Trying to set up app controller...");
                controller = VerifyAndConnect(logger, parameters);
            }

            if (controller == null)
            {
                Logger.Log("[Studio_Main] FAILURE - null appController!");
                return;
            }

            Logger.Log("[Studio_Main] AppController run...");
            // Environment.GetCommandLineArgs includes the executable path as its first element,
            // unlike the parameters array.
            controller.Run(Environment.GetCommandLineArgs());
        }

        private static void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            var message = new Message<DesignerDisplaySettings>(new DesignerDisplaySettings(), MessageChangeType.ChangeOrCreation);
            DesignerDisplaySettingsMessageHandler.Publish(message);
        }


        private static void ShowStartupError(string message)
        {
            Logger.Log($"[Studio_ShowStartupError] {message}");
            // The message box is modal and blocks the calling thread until the user confirms.
            MessageBox.Show($"{message}.\r\n Application will now exit.", "Startup error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Verify the args and set up the application controller
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private static ApplicationController VerifyAndConnect(ILogger logger, string[] parameters)
        {
            // Verify parameters
            if (parameters.Length != 2)
            {
                ShowStartupError("Invalid startup parameters given");
                return null;
            }

            // The first argument must parse as a Guid session id.
            if (!Guid.TryParse(parameters[0], out var sessionId))
            {
                ShowStartupError("Invalid startup parameters given");
                return null;
            }

            try
            {
                // Used only for validation: the Uri constructor throws on a malformed or relative
                // address.
                var _ = new Uri(parameters[1]);
            }
            catch (Exception exception)
            {
                Logger.Log($"[Studio_VerifyAndConnect] Url exception: {exception}");
                ShowStartupError("Invalid startup parameters given");
                return null;
            }

            var controller = new ApplicationController(logger, sessionId, parameters[1]);
            
            // Connect is awaited on a thread-pool thread, and Wait blocks the caller until it
            // finishes. The await therefore does not need to resume on the calling thread.
            Task.Run(async () =>
            {
                try
                {
                    Logger.Log("[Studio_VerifyAndConnect] Connect");
                    await controller.Connect();
                }
                catch (Exception exception)
                {
                    Logger.Log($"[Studio_VerifyAndConnect] Exception {exception}");
                    // Assigns the captured local, so after a failed connect the method returns
                    // null.
                    controller = null;
                    ShowStartupError(exception.Message);
                }
            }).Wait();


            return controller;
        }
    }
}
