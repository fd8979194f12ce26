/*
 * Builds the Windows Forms views of one debugged execution. DebuggerControl shows a header with
 * the current step's icon and label, a scrolling panel of step controls, and a tree of the
 * execution's variables. UserStepTesterControl turns a user step's items into tester controls and
 * its exits into buttons that raise Done. PinnedStepTesterControl adds a clickable title and its
 * swim lane's colour. Pinned steps are toggled in DebuggerControl's list and are stacked into the
 * panel again on each SetStep call, so a toggle shows only after the next SetStep.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step;

namespace ElbeRix.Flow.Designer.DebugClient.UI.Controls
{
    /// <summary>
    /// One debugged execution: the current step (icon, label and its tester control) above the
    /// variables of the execution, pinned variables first, and the common trinkets.
    /// </summary>
    public class DebuggerControl : UserControl
    {
        /// <summary>
        /// Names of variables listed first and in bold. The set passed in is kept by reference, so
        /// later changes by the caller show on the next SetTrinkets.
        /// </summary>
        private readonly HashSet<string> pinnedVariables;
        private readonly PictureBox stepIcon = new PictureBox { Size = new Size(32, 32), SizeMode = PictureBoxSizeMode.Zoom };
        private readonly Label stepLabel = new Label { AutoSize = true, Font = new Font(DefaultFont, FontStyle.Bold), Padding = new Padding(4, 10, 0, 0) };
        private readonly Panel stepPanel = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
        private readonly TreeView variables = new TreeView { Dock = DockStyle.Fill };
        /// <summary>
        /// Toggling only edits this list; the panel changes on the next SetStep.
        /// </summary>
        private readonly List<PinnedStepTesterControl> pinnedSteps = new List<PinnedStepTesterControl>();

        public DebuggerControl(DebugExecutionHandlers handlers, IAdminSession session, HashSet<string> pinnedVariables)
        {
            Handlers = handlers;
            Session = session;
            // A null set becomes an empty one of this control's own, so nothing is pinned.
            this.pinnedVariables = pinnedVariables ?? new HashSet<string>();
            var header = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 40 };
            header.Controls.Add(stepIcon);
            header.Controls.Add(stepLabel);
            var split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            // The Fill panel is added before the Top header because docking lays out later-added
            // controls first. The header therefore takes the top and the panel fills the rest;
            // swapping the two adds would let the panel run under the header.
            split.Panel1.Controls.Add(stepPanel);
            split.Panel1.Controls.Add(header);
            split.Panel2.Controls.Add(variables);
            Controls.Add(split);
        }

        /// <summary>Names this execution's tab and track in the debug session.</summary>
        public Guid Identity { get; } = Guid.NewGuid();

        /// <summary>
        /// Matches the 32-pixel stepIcon; the Zoom mode scales other icon sizes to fit.
        /// </summary>
        public int WantedIconSize => 32;

        public DebugExecutionHandlers Handlers { get; }

        public IAdminSession Session { get; }

        public void SetStep(Control control, Bitmap icon, string text)
        {
            stepIcon.Image = icon;
            stepLabel.Text = text ?? string.Empty;
            SetStep(control);
        }

        /// <summary>Shows the control of a step that waits (a join) under the last step's header.</summary>
        public void SetStep(Control control)
        {
            // Clear removes the old controls without disposing them, which lets pinned controls be
            // added again below.
            stepPanel.Controls.Clear();
            control.Dock = DockStyle.Top;
            stepPanel.Controls.Add(control);
            // The current control is skipped by reference, so a pinned step that is also the
            // current one is added only once.
            foreach (var pinned in pinnedSteps.Where(p => p != control))
            {
                pinned.Dock = DockStyle.Top;
                stepPanel.Controls.Add(pinned);
            }
        }

        /// <summary>A step without user input where the run is held (a breakpoint, Next, the end): no control, only which step.</summary>
        public void SetStepNoUserAction(Bitmap icon, string text) => SetStep(new Label { Text = "Paused", AutoSize = true }, icon, text);

        /// <summary>
        /// Pinned steps stay in the list and come back with the next SetStep.
        /// </summary>
        public void SetStepFinished()
        {
            stepIcon.Image = null;
            stepLabel.Text = "Finished";
            stepPanel.Controls.Clear();
        }

        /// <summary>A pinned step stays shown under the current step until it is clicked again.</summary>
        public void PinnedStepToggle(PinnedStepTesterControl control)
        {
            // Remove returns false when the control is absent, so one call adds or removes it and
            // a control is never listed twice.
            if (!pinnedSteps.Remove(control))
            {
                pinnedSteps.Add(control);
            }
        }

        public void SetTrinkets(ITrinketSpace trinkets, ITrinketSpace commonTrinkets)
        {
            var named = Read(trinkets);
            var common = Read(commonTrinkets);
            variables.BeginUpdate();
            variables.Nodes.Clear();
            // Ordering by the negated flag puts pinned names first because false sorts before
            // true; each group is then sorted by name. With pinned {"b"} and names a, b, c, the
            // order is b, a, c.
            foreach (var trinket in named.OrderBy(t => !pinnedVariables.Contains(t.Name)).ThenBy(t => t.Name))
            {
                var node = variables.Nodes.Add(trinket.ToString());
                if (pinnedVariables.Contains(trinket.Name))
                {
                    node.NodeFont = new Font(variables.Font, FontStyle.Bold);
                }
            }

            // The Common node is added only when the common space has trinkets, and its children
            // keep the order the space returned.
            if (common.Count > 0)
            {
                var commonNode = variables.Nodes.Add("Common");
                foreach (var trinket in common)
                {
                    commonNode.Nodes.Add(trinket.ToString());
                }
            }

            variables.EndUpdate();
        }

        /// <summary>
        /// A null space gives an empty list. Otherwise the async read runs on a thread-pool task
        /// while the caller blocks on it. Running it through Task.Run keeps its continuations off
        /// the UI thread, which GetResult is holding. Exceptions from the read are rethrown here.
        /// </summary>
        private static List<NamedTrinket> Read(ITrinketSpace space)
            => space == null ? new List<NamedTrinket>() : Task.Run(async () => (await space.ToNamedTrinkets()).ToList()).GetAwaiter().GetResult();
    }

    /// <summary>
    /// A user step under test: its items as tester controls and one button per way out, enabled
    /// once every item is acceptable; choosing a way out raises Done.
    /// </summary>
    public class UserStepTesterControl : UserControl
    {
        private readonly DebugExecutionHandlers executionHandlers;
        private readonly FlowLayoutPanel panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, WrapContents = false, Dock = DockStyle.Fill };
        /// <summary>
        /// Each button is paired with the exit it selects. A null exit marks the fallback Next
        /// button.
        /// </summary>
        private readonly List<(Button Button, UserStepExit Exit)> buttons = new List<(Button, UserStepExit)>();
        private UserStepInstance instance;

        public UserStepTesterControl(DebugExecutionHandlers executionHandlers)
        {
            this.executionHandlers = executionHandlers;
            AutoSize = true;
            Controls.Add(panel);
        }

        public event EventHandler Done;

        public UserStepTesterControl Bind(UserStepInstance stepInstance)
        {
            instance = stepInstance;
            // instance is assigned first because UpdateInputAcceptable, passed here as the items'
            // callback, reads it.
            panel.Controls.AddRange(ItemToTesterControlMapper.Map(stepInstance.Items, executionHandlers, UpdateInputAcceptable).ToArray());
            var exits = new FlowLayoutPanel { AutoSize = true };
            foreach (var exit in stepInstance.Exits)
            {
                // A way out with no text in the run's language (an arrow left untitled) still needs a readable button.
                var button = new Button { Text = string.IsNullOrEmpty(exit.Text) ? "Next" : exit.Text, AutoSize = true };
                button.Click += (s, e) =>
                {
                    // The exit is selected before Done is raised, so Done handlers already see the
                    // choice.
                    stepInstance.SelectExit(exit);
                    Done?.Invoke(this, EventArgs.Empty);
                };
                buttons.Add((button, exit));
                exits.Controls.Add(button);
            }

            // With no exits, a single Next button raises Done without selecting any exit.
            if (stepInstance.Exits.Count == 0)
            {
                var next = new Button { Text = "Next", AutoSize = true };
                next.Click += (s, e) => Done?.Invoke(this, EventArgs.Empty);
                buttons.Add((next, null));
                exits.Controls.Add(next);
            }

            panel.Controls.Add(exits);
            // Sets the starting state of every button before the user changes any item.
            UpdateInputAcceptable();
            return this;
        }

        private void UpdateInputAcceptable()
        {
            foreach (var (button, exit) in buttons)
            {
                // A button is enabled only if its exit is enabled and the instance reports
                // acceptable output; the Next fallback has no exit to check. An enabled exit with
                // IsOutputAcceptable false stays disabled.
                button.Enabled = (exit == null || exit.Enabled) && instance.IsOutputAcceptable;
            }
        }
    }

    /// <summary>A pinned step: its label (in its swim lane's colour) and, once clicked open, its items.</summary>
    public class PinnedStepTesterControl : UserStepTesterControl
    {
        public PinnedStepTesterControl(DebugExecutionHandlers executionHandlers, Swimlane swimlane) : base(executionHandlers)
        {
            Swimlane = swimlane;
            // Without a swim lane the control keeps its current background colour.
            BackColor = swimlane?.BackColor ?? BackColor;
        }

        public Swimlane Swimlane { get; }

        public event EventHandler PinnedStepClicked;

        public PinnedStepTesterControl Bind(PinnedStepInstance instance, string text)
        {
            var title = new LinkLabel { Text = text, AutoSize = true, Dock = DockStyle.Top };
            // Clicking only raises PinnedStepClicked; any toggling is left to its handlers.
            title.LinkClicked += (s, e) => PinnedStepClicked?.Invoke(this, EventArgs.Empty);
            Bind(instance);
            // The title is added after the Fill panel, so it is docked first and sits above the
            // items.
            Controls.Add(title);
            return this;
        }
    }
}
