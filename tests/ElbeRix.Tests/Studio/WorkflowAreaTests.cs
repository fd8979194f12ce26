/*
 * Checks that saving a workflow on sign-out reaches the server before the save call returns. The
 * test signs an admin into the shared server fixture, builds the designer's container and main
 * form, and starts a session. Through reflection it reaches the form's internal workflow area and
 * that area's presenter, then creates an "Orders" workflow and starts a new version of it. It
 * opens that version in an editor, adds a start step, saves on the calling thread and reads the
 * stored version back from the server. The constructor switches off the Windows Forms
 * synchronization context before the form is built, and Dispose switches it back on.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Designer;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Controls.WorkflowModel;
using ElbeRix.Flow.Designer.Forms;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Flow.Designer.Presenter.Helpers;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Tests.Server;
using Xunit;

namespace ElbeRix.Tests.Studio
{
    /// <summary>The main form's workflow area (WorkflowArea, reached by reflection as it is internal) on the admin session of the running server.</summary>
    [Collection("Server")]
    public class WorkflowAreaTests : IDisposable
    {
        /// <summary>
        /// Finds the non-public instance members used below: the WorkflowArea property, the
        /// _presenter field and the area's internal methods.
        /// </summary>
        private const BindingFlags Inner = BindingFlags.Instance | BindingFlags.NonPublic;
        private readonly ServerFixture server;

        public WorkflowAreaTests(ServerFixture server)
        {
            this.server = server;
            // A control made on the test's thread would make its awaits wait for a message loop that never runs.
            WindowsFormsSynchronizationContext.AutoInstall = false;
        }

        /// <summary>
        /// xUnit disposes the class after each test, so the global AutoInstall setting is back to
        /// its default for whatever runs next.
        /// </summary>
        public void Dispose() => WindowsFormsSynchronizationContext.AutoInstall = true;

        /// <summary>Signing out saves each open workflow on the calling thread: once that save returns, the edit is on the server.</summary>
        [Fact]
        public async Task TheSaveOnSignOutReturnsOnceTheEditIsOnTheServer()
        {
            var admin = await server.StudioSignIn("workflow-area-tests");
            Flow.Designer.Ioc.Bootstrapper.Create();
            using (var form = new MainForm())
            {
                SessionHandler.Current.StartSession(admin);
                try
                {
                    var area = typeof(MainForm).GetProperty("WorkflowArea", Inner).GetValue(form);
                    var presenter = (WorkflowDocumentPresenter)area.GetType().GetField("_presenter", Inner).GetValue(area);
                    var id = await presenter.CreateServerObjectFromTemplateAsync("Orders", ServerObjectType.Workflow, SharedPredefinedWorkflowInput.None, SharedWorkflowOutputType.NotDefined, Guid.Empty, 0, null, "en", false,
                        ModelSerializer.InitialWorkflowContent(SharedWorkflowOutputType.NotDefined, SharedPredefinedWorkflowInput.None, new WorkflowProperties()), Guid.Empty);
                    // The new version is based on the latest version's identifier, and this
                    // version is both opened in the editor and read back below.
                    var version = await presenter.StartNewVersionAsync(id, presenter.GetLatestFlowServerObjectVersion(id).VersionIdentifier, false);
                    var editor = (WorkflowModelControl)area.GetType().GetMethod("CreateNewWorkflowEditor", Inner)
                        .Invoke(area, new object[] { false, new OpenObjectEventArgs(id, version, "Orders", 1, Task.FromResult<string>(null)) });
                    var start = new InitialStepItem { Center = new PointF(100, 100), Tag = new InitialStepConfiguration() };
                    // The start step gives the editor content to save, and its Key is what the
                    // assertion later looks for in the stored data.
                    editor.ObjectCanvas.Add(start, false);

                    // Invoke returns an object, so the result is cast to bool, and true is
                    // required before the server is queried.
                    Assert.True((bool)area.GetType().GetMethod("SaveServerObjectOnCallingThread", Inner).Invoke(area, new object[] { editor }));
                    var stored = await admin.WorkflowAdminSession.GetWorkflowData(version, false, false);
                    Assert.Contains(start.Key.ToString(), stored);
                }
                finally
                {
                    // Ending the session in finally means a failed assertion does not leave the
                    // admin signed in for later tests in the Server collection.
                    SessionHandler.Current.EndSession(true);
                }
            }
        }
    }
}
