using System.Drawing;
using WeifenLuo.WinFormsUI.Docking;

namespace ElbeRix.Flow.Designer
{
    /// <summary>
    /// A DockPanel VS2012 light theme with the active caption, tab and auto-hide strip accents
    /// recoloured to one blue.
    /// </summary>
    public class ElberixTheme : VS2012LightTheme
    {
        public ElberixTheme()
        {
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
