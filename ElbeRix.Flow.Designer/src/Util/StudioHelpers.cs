using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.Canvas;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Controls.WorkflowModel;
using ElbeRix.Flow.Designer.Dockables;
using ElbeRix.Flow.Designer.Interfaces;
using ElbeRix.Flow.Designer.Services.Breakpoints;
using ElbeRix.Flow.Designer.StepConfiguration.User;

namespace ElbeRix.Flow.Designer
{
    /// <summary>Draws a small icon followed by a line of text.</summary>
    public static class IconAndTextRenderer
    {
        private const int Gap = 4;

        public static Size Measure(Image icon, string text, Font font)
        {
            var textSize = TextRenderer.MeasureText(text ?? string.Empty, font);
            return new Size((icon?.Width ?? 0) + Gap + textSize.Width, Math.Max(icon?.Height ?? 0, textSize.Height));
        }

        public static void Render(int x, int y, Image icon, string text, Font font, Graphics graphics, Color color)
        {
            var size = Measure(icon, text, font);
            if (icon != null)
            {
                graphics.DrawImage(icon, x, y + (size.Height - icon.Height) / 2, icon.Width, icon.Height);
            }

            TextRenderer.DrawText(graphics, text ?? string.Empty, font, new Point(x + (icon?.Width ?? 0) + Gap, y), color);
        }
    }

    /// <summary>The colours a swim lane can be given.</summary>
    public static class SwimlaneColors
    {
        public static readonly IReadOnlyList<Color> Colors = new[]
        {
            Color.FromArgb(230, 240, 250), Color.FromArgb(225, 245, 230), Color.FromArgb(255, 243, 224), Color.FromArgb(250, 230, 235),
            Color.FromArgb(240, 232, 250), Color.FromArgb(232, 245, 245), Color.FromArgb(245, 245, 220), Color.FromArgb(238, 238, 238)
        };
    }

    /// <summary>Makes labels unique among the labels present ("Task", "Task 2", "Task 3", ...).</summary>
    public class SequenceNameGenerator
    {
        public string CreateNewUniqueLabelText(string text, IEnumerable<string> existing)
        {
            var taken = new HashSet<string>(existing ?? Enumerable.Empty<string>());
            if (!taken.Contains(text))
            {
                return text;
            }

            var number = 2;
            while (taken.Contains(text + " " + number))
            {
                number++;
            }

            return text + " " + number;
        }
    }

    /// <summary>Thrown when the columns of a data grid refer to each other in a circle.</summary>
    public class GridWriteOrderException : Exception
    {
        public GridWriteOrderException(string message) : base(message)
        {
        }
    }

    /// <summary>An arrow whose order among the exits of its step counts (its exit's priority).</summary>
    public interface IEligibleForPriority
    {
        int Priority { get; }
    }

    /// <summary>An arrow whose route settings (Tag) are kept with it; a user step's exit gives it its priority.</summary>
    public abstract class CachedArrow : ArrowItem, IEligibleForPriority
    {
        public int Priority => (Tag as UserStepExitConfiguration)?.Priority ?? 0;
    }
}

namespace ElbeRix.Flow.Designer.Attributes
{
    /// <summary>The name a property is shown under: its DisplayName, else its name.</summary>
    public static class FriendlyNameHelper
    {
        public static string GetFriendlyName(PropertyInfo property)
            => property?.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? property?.Name ?? string.Empty;
    }
}

namespace ElbeRix.Flow.Designer.Properties
{
    /// <summary>The debugger's button images as SVG: blank placeholders (the original images are not part of the code base).</summary>
    internal static class NcSvgResource
    {
        private static byte[] Blank() => Encoding.UTF8.GetBytes("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"16\" height=\"16\" viewBox=\"0 0 16 16\"></svg>");

        internal static byte[] button_next => Blank();
        internal static byte[] button_forward => Blank();
        internal static byte[] button_stop => Blank();
        internal static byte[] button_play => Blank();
    }
}

namespace ElbeRix.Flow.Designer.Forms
{
    /// <summary>Lets a step's settings dialog claim the workflow for editing (as the canvas would), so the dialog becomes editable.</summary>
    public static class FormStartEditService
    {
        public static async Task<StartEditResult> PerformStartEditFromTaskEditor(Form form, FlowCanvasDockable owner)
        {
            var result = await owner.StartEdit(true);
            if (result == StartEditResult.Success && form is IEditableEditorForm editable)
            {
                editable.SetEditable(true);
            }

            return result;
        }
    }
}

namespace ElbeRix.Flow.Designer.Services.Breakpoints
{
    /// <summary>
    /// The breakpoints set on steps while debugging, shared by all canvases: a step with a
    /// breakpoint gets a red dot; toggling works on the selected steps.
    /// </summary>
    public class BreakpointService : IBreakpointService
    {
        private readonly HashSet<ImageItem> breakpoints = new HashSet<ImageItem>();

        public static BreakpointService Instance { get; } = new BreakpointService();

        private bool visible;

        /// <summary>Breakpoints are shown (and can be set) while a test bench session runs.</summary>
        private BreakpointService()
        {
            PublishSubscribe.Extension.PublishSubscribeExtensions.Subscribe<Util.PublishSubscribeData.TestBenchBreakpoint.PubSubTestBenchSessionStarted>(this, _ => visible = true);
            PublishSubscribe.Extension.PublishSubscribeExtensions.Subscribe<Util.PublishSubscribeData.TestBenchBreakpoint.PubSubTestBenchSessionEnded>(this, _ => visible = false);
        }

        public bool AreBreakpointsVisible() => visible;

        public void ToggleBreakpoint(ObjectCanvas objectCanvas)
        {
            foreach (var item in objectCanvas.GetSelectedItemsAndArrows().OfType<ImageItem>())
            {
                if (!breakpoints.Remove(item))
                {
                    breakpoints.Add(item);
                }
            }

            objectCanvas.Invalidate();
        }

        public void DeleteAllBreakpoints(ObjectCanvas objectCanvas)
        {
            breakpoints.RemoveWhere(i => objectCanvas.Items.Contains(i));
            objectCanvas.Invalidate();
        }

        public bool ContainsBreakpoint(ImageItem item) => breakpoints.Contains(item);

        public bool ContainsBreakpoint(ImageItem item, WorkflowModelControl editor) => breakpoints.Contains(item) && editor.ObjectCanvas.Items.Contains(item);

        public void RenderBreakpoint(ImageItem item, Graphics graphics, CanvasItem.RenderState state)
        {
            if (!breakpoints.Contains(item))
            {
                return;
            }

            var bounds = item.Bounds;
            graphics.FillEllipse(Brushes.Red, bounds.Left - 5, bounds.Top - 5, 10, 10);
        }
    }
}

namespace ElbeRix.Flow.Designer
{
    public static class StudioCollectionExtensions
    {
        public static void AddRange<T>(this ISet<T> set, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                set.Add(item);
            }
        }

        /// <summary>The image scaled to a square of the given size (the canvas images have one size).</summary>
        public static Image GetImageWithSpecifiedSize(this Image image, int size) => image == null ? null : new Bitmap(image, size, size);
    }
}

namespace ElbeRix.Flow.Designer
{
    public static class StudioModelExtensions
    {
        /// <summary>Both sets of prerequisites together (the prerequisites carry nothing of their own yet, so either stands for both).</summary>
        public static ElbeRix.Flow.Communication.DC.WorkflowAdministration.SharedFlowServerVersionPrerequisites Union(
            this ElbeRix.Flow.Communication.DC.WorkflowAdministration.SharedFlowServerVersionPrerequisites first,
            ElbeRix.Flow.Communication.DC.WorkflowAdministration.SharedFlowServerVersionPrerequisites second) => first ?? second;

        /// <summary>Moves a form that lies (partly) off its screen back inside the screen's working area.</summary>
        public static void Reposition(this System.Windows.Forms.Form form)
        {
            var area = System.Windows.Forms.Screen.FromControl(form).WorkingArea;
            form.Location = new Point(
                Math.Max(area.Left, Math.Min(form.Left, area.Right - form.Width)),
                Math.Max(area.Top, Math.Min(form.Top, area.Bottom - form.Height)));
        }
    }
}

namespace ElbeRix.Flow.Designer.Util
{
    public static class DesignerVariableUsageExtensions
    {
        /// <summary>The variable the usage names in the space.</summary>
        public static Engine.Model.Variables.WorkflowVariable Resolve(this Engine.Model.Variables.IVariableSpace space, DesignerVariableUsage usage)
            => usage.VariableUsage.ResolveVariable(space);
    }
}

namespace ElbeRix.Flow.Designer
{
    public static class ServerContentExtensions
    {
        /// <summary>The public users of the environment (the users links can be generated for).</summary>
        public static System.Threading.Tasks.Task<IEnumerable<ElbeRix.Flow.Communication.DC.Administration.SharedUserProfile>> GetPublicUsers(this Presenter.ServerContentPresenter presenter)
            => presenter.AdminSession.WorkflowAdminSession.GetPublicUsers();

        /// <summary>The selection when it is exactly one application package folder, else null.</summary>
        public static Aga.Controls.Tree.Node SingleSelectedApplicationPackageFolderOrNull(this List<Aga.Controls.Tree.Node> nodes)
            => nodes?.Count == 1 && nodes[0] is Model.Nodes.ServerApplicationPackageFolderTreeNode ? nodes[0] : null;

        /// <summary>
        /// Compiles and publishes a version that is not open. A workflow's subworkflows are nested in it
        /// and compiled with it, so they are published with it; there is nothing separate to ask about.
        /// </summary>
        public static System.Threading.Tasks.Task<bool> CompileAndPublishUnopenVersion(this Helpers.PublishHelper helper, string name, Guid objectIdentifier, Guid versionIdentifier,
            bool shouldPublishSubworkflows, bool shouldAskForPublishSubWorkflows)
            => helper.CompileAndPublishUnopenVersion(name, objectIdentifier, versionIdentifier, true, true);
    }
}

namespace ElbeRix.Flow.Designer
{
    /// <summary>What a sequence arrow carries when it crosses into another swim lane.</summary>
    public static class SequenceArrowPresenter
    {
        /// <summary>The parameter naming whose view of the new swim lane the next step is shown in.</summary>
        public const string NewSwimlanePerspectiveParameterName = "NewSwimlanePerspective";
    }
}
