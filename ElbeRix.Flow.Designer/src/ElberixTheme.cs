using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace ElbeRix.Flow.Designer
{
    /// <summary>
    /// A DockPanel VS2012 light theme with the active caption, tab and auto-hide strip accents
    /// recoloured to one blue.
    /// </summary>
    public class ElberixTheme : ThemeBase
    {
        public ElberixTheme()
        {
            // DockPanelSuite 3.1.1 ships no VS2012 theme: the factories of its built-in default theme are
            // taken over, and the skin the colours go to is created here (3.x no longer draws from it).
            var builtIn = (ThemeBase)Activator.CreateInstance(typeof(ThemeBase).Assembly.GetType("WeifenLuo.WinFormsUI.Docking.DefaultTheme"), true);
            foreach (var property in typeof(DockPanelExtender).GetProperties().Where(p => p.CanWrite))
                property.SetValue(Extender, property.GetValue(builtIn.Extender, null), null);
            Skin = new DockPanelSkin();
            Extender.AutoHideStripFactory = new TabTextAutoHideStripFactory();
            Extender.AutoHideWindowFactory = new FillingAutoHideWindowFactory();
            Extender.DockPaneStripFactory = new TabTextPaneStripFactory();
            Extender.DockPaneCaptionFactory = new TextPaneCaptionFactory();

            var startColor = Color.FromArgb(0, 170, 229);
            // This slightly lighter shade is used only for the end of the inactive document tab
            // gradient.
            var hoverColor = Color.FromArgb(10, 180, 239);
            var endColor = Color.FromArgb(0, 170, 229);

            Skin.AutoHideStripSkin.DockStripGradient.StartColor = startColor;
            Skin.DockPaneStripSkin.ToolWindowGradient.ActiveTabGradient.TextColor = startColor;
            Skin.DockPaneStripSkin.ToolWindowGradient.ActiveCaptionGradient.StartColor = startColor;
            Skin.DockPaneStripSkin.DocumentGradient.ActiveTabGradient.StartColor = startColor;
            Skin.DockPaneStripSkin.ToolWindowGradient.ActiveCaptionGradient.EndColor = endColor;
            Skin.DockPaneStripSkin.DocumentGradient.InactiveTabGradient.EndColor = hoverColor;
        }

        /// <summary>
        /// The default theme's auto-hide strip is zero high and draws no tabs, so auto-hidden panels (the problem list)
        /// could not be opened: this strip shows each panel's tab text along its edge and opens it on a click.
        /// </summary>
        private class TabTextAutoHideStripFactory : DockPanelExtender.IAutoHideStripFactory
        {
            public AutoHideStripBase CreateAutoHideStrip(DockPanel panel) => new TabTextAutoHideStrip(panel);
        }

        private class TabTextAutoHideStrip : AutoHideStripBase
        {
            private static readonly DockState[] Sides = { DockState.DockTopAutoHide, DockState.DockBottomAutoHide, DockState.DockLeftAutoHide, DockState.DockRightAutoHide };

            public TabTextAutoHideStrip(DockPanel panel) : base(panel)
            {
                SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
                // The strip lies over the whole panel, cut to its edges by a Region; Mono's WinForms cuts no window
                // to its Region, so the strip is kept behind the docked windows (each added after it).
                panel.ControlAdded += (sender, e) => SendToBack();
            }

            private IEnumerable<KeyValuePair<IDockContent, Rectangle>> TabBounds()
            {
                foreach (var side in Sides)
                {
                    var strip = GetTabStripRectangle(side);
                    var vertical = side == DockState.DockLeftAutoHide || side == DockState.DockRightAutoHide;
                    var offset = 0;
                    foreach (var tab in GetPanes(side).SelectMany(pane => pane.AutoHideTabs))
                    {
                        var length = TabWidth(Font, tab.Content);
                        yield return new KeyValuePair<IDockContent, Rectangle>(tab.Content, vertical
                            ? new Rectangle(strip.X, strip.Y + offset, strip.Width, length)
                            : new Rectangle(strip.X + offset, strip.Y, length, strip.Height));
                        offset += length;
                    }
                }
            }

            protected override int MeasureHeight() => Font.Height + 8;

            protected override Rectangle GetTabBounds(Tab tab) => TabBounds().FirstOrDefault(t => t.Key == tab.Content).Value;

            protected override IDockContent HitTest(Point point) => TabBounds().FirstOrDefault(t => t.Value.Contains(point)).Key;

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.Clear(SystemColors.Control);
                foreach (var tab in TabBounds())
                    PaintTab(e.Graphics, Font, tab.Key, tab.Value, false);
            }
        }

        /// <summary>The default theme's slide-out window leaves its panel 1x1 pixel: this one fills it.</summary>
        private class FillingAutoHideWindowFactory : DockPanelExtender.IAutoHideWindowFactory
        {
            public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel) => new FillingAutoHideWindow(panel);
        }

        private class FillingAutoHideWindow : DockPanel.AutoHideWindowControl
        {
            public FillingAutoHideWindow(DockPanel panel) : base(panel)
            {
            }

            protected override void OnLayout(LayoutEventArgs levent)
            {
                if (ActivePane != null)
                    ActivePane.Bounds = DisplayingRectangle;
                base.OnLayout(levent);
            }
        }

        private static int TabWidth(Font font, IDockContent content) => TextRenderer.MeasureText(content.DockHandler.TabText, font).Width + 12;

        private static void PaintTab(Graphics graphics, Font font, IDockContent content, Rectangle bounds, bool active)
        {
            if (active)
                graphics.FillRectangle(Brushes.White, bounds);
            ControlPaint.DrawBorder(graphics, bounds, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            TextRenderer.DrawText(graphics, content.DockHandler.TabText, font, bounds, active ? Color.FromArgb(0, 170, 229) : SystemColors.ControlText);
        }

        /// <summary>The default theme's pane tab strip is zero high: this one shows the tabs (documents, and tool windows
        /// sharing a pane) side by side; a click picks one.</summary>
        private class TabTextPaneStripFactory : DockPanelExtender.IDockPaneStripFactory
        {
            public DockPaneStripBase CreateDockPaneStrip(DockPane pane) => new TabTextPaneStrip(pane);
        }

        private class TabTextPaneStrip : DockPaneStripBase
        {
            public TabTextPaneStrip(DockPane pane) : base(pane)
            {
                SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            }

            private List<Rectangle> TabBounds()
            {
                var x = 0;
                return Tabs.Select(tab =>
                {
                    var width = TabWidth(Font, tab.Content);
                    x += width;
                    return new Rectangle(x - width, 0, width, Height - 1);
                }).ToList();
            }

            protected override int MeasureHeight() => Appearance == DockPane.AppearanceStyle.ToolWindow && Tabs.Count <= 1 ? 0 : Font.Height + 8;

            protected override void EnsureTabVisible(IDockContent content)
            {
            }

            protected override int HitTest(Point point) => TabBounds().FindIndex(bounds => bounds.Contains(point));

            public override GraphicsPath GetOutline(int index)
            {
                var path = new GraphicsPath();
                path.AddRectangle(RectangleToScreen(TabBounds()[index]));
                return path;
            }

            protected override Rectangle GetTabBounds(Tab tab) => TabBounds()[Tabs.IndexOf(tab)];

            protected override void OnRefreshChanges() => Invalidate();

            // Under Mono a middle press that closes the last document takes the strip away before the release, which the X11
            // backend then never sees: the button stays held in every later click (the server content opened nothing on a
            // double-click). There the tab closes on the release.
            protected override void OnMouseDown(MouseEventArgs e)
            {
                if (e.Button != MouseButtons.Middle || Type.GetType("Mono.Runtime") == null)
                    base.OnMouseDown(e);
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                if (e.Button == MouseButtons.Middle && Type.GetType("Mono.Runtime") != null)
                    TryCloseTab(HitTest());
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.Clear(SystemColors.Control);
                var bounds = TabBounds();
                for (var i = 0; i < bounds.Count; i++)
                    PaintTab(e.Graphics, Font, Tabs[i].Content, bounds[i], Tabs[i].Content == DockPane.ActiveContent);
            }
        }

        /// <summary>The default theme's pane caption is 1 pixel high: this one shows the panel's title.</summary>
        private class TextPaneCaptionFactory : DockPanelExtender.IDockPaneCaptionFactory
        {
            public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane) => new TextPaneCaption(pane);
        }

        private class TextPaneCaption : DockPaneCaptionBase
        {
            public TextPaneCaption(DockPane pane) : base(pane)
            {
                SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            }

            protected override int MeasureHeight() => Font.Height + 6;

            protected override void OnRefreshChanges() => Invalidate();

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.Clear(DockPane.IsActivated ? Color.FromArgb(0, 170, 229) : SystemColors.ControlLight);
                TextRenderer.DrawText(e.Graphics, DockPane.ActiveContent?.DockHandler.TabText, Font, ClientRectangle,
                    DockPane.IsActivated ? Color.White : SystemColors.ControlText, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            }
        }
    }
}
