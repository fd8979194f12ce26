/*
 * Picture box that shows a workflow icon rendered from an icon string and a workflow colour.
 * Setting ImageString or calling SetWorkflowColor re-parses the string with IconChoice.FromString
 * and renders its background and foreground icons at the control's width. When neither icon is
 * present, the default icon is rendered instead.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.IconPicker;
using ElbeRix.Flow.Designer.Model.Util;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Designer.Controls
{
    public class WorkflowIconControl : PictureBox
    {
        private string imageString;
        private Color backColor;

        public string ImageString
        {
            get => imageString;
            set
            {
                // An unchanged string skips parsing and re-rendering.
                if (value == imageString)
                {
                    return;
                }

                imageString = value;
                var icon = IconChoice.FromString(imageString);
                Bind(icon.Background, icon.Foreground, backColor.ToSome(), IconComposition.IconPreviewRenderer);
            }
        }

        private static readonly IconCodeName DefaultIcon = new IconCodeName("default");

        public void SetWorkflowColor(Color color)
        {
            // Colours that are only almost equal count as unchanged and do not trigger a
            // re-render.
            if (!ColorHelper.AlmostEqual(backColor, color))
            {
                backColor = color;
                var icon = IconChoice.FromString(imageString);
                Bind(icon.Background, icon.Foreground, backColor.ToSome(), IconComposition.IconPreviewRenderer);
            }
        }

        public bool OvalMode { get; set; }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                EmptyImage?.Dispose();
            }

            base.Dispose(disposing);
        }

        private void Bind(IMaybe<IconCodeName> big, IMaybe<IconCodeName> small, IMaybe<Color> color, IconPreviewRenderer renderer)
        {
            // With no icons, BindNothing calls back into Bind with DefaultIcon as the big icon.
            // That call is then not None, so it goes on to render.
            if (big.IsNone() && small.IsNone())
            {
                BindNothing(color, renderer);
                return;
            }

            // Rendered at the control's current Width.
            Image = renderer.Render(big, small, color, Width);
        }

        private void BindNothing(IMaybe<Color> color, IconPreviewRenderer renderer)
        {
            Bind(DefaultIcon.ToSome(), Actually.No<IconCodeName>(), color, renderer);
        }

        [Browsable(false)]
        [DefaultValue(null)]
        public Image EmptyImage { get; set; } = new Bitmap(1, 1);
    }
}
