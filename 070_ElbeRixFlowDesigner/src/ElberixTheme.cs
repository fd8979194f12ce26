using System;
using System.Drawing;
using System.Linq;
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
    }
}
