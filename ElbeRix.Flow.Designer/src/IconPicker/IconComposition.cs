/*
 * Models an icon choice as an optional large icon name and an optional small icon name, converts
 * it to and from the "background|foreground" string, and draws it. IconPickerSelector keeps two
 * text boxes. On each edit it rebuilds an IconChoice through the string form. It then redraws its
 * preview through the shared IconPreviewRenderer, which takes the named images from ImageManager
 * at the needed size, and raises IconChanged.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Designer.IconPicker
{
    /// <summary>The name of an icon of the Studio's icon set.</summary>
    public class IconCodeName
    {
        public IconCodeName(string name)
        {
            // Null becomes empty, so Equals and GetHashCode never meet a null name.
            Name = name ?? string.Empty;
        }

        public string Name { get; }

        public override string ToString() => Name;

        /// <summary>
        /// Names are compared case-sensitively, so two instances with the same name are equal.
        /// </summary>
        public override bool Equals(object obj) => obj is IconCodeName other && other.Name == Name;

        public override int GetHashCode() => Name.GetHashCode();
    }

    /// <summary>
    /// The icon of a workflow, sub-task or menu item: a large (background) icon and an optional
    /// small one over its corner. As a string: "background", or "background|foreground".
    /// </summary>
    public class IconChoice
    {
        private const char Separator = '|';

        public IconChoice(IMaybe<IconCodeName> background, IMaybe<IconCodeName> foreground)
        {
            // Null becomes an empty maybe, so TryGetValue can be called on both properties without
            // a null check.
            Background = background ?? Actually.No<IconCodeName>();
            Foreground = foreground ?? Actually.No<IconCodeName>();
        }

        public IMaybe<IconCodeName> Background { get; }

        public IMaybe<IconCodeName> Foreground { get; }

        public static IconChoice FromString(string imageString)
        {
            // Split always yields at least one part, so null or "" gives one empty part and no
            // icons.
            var parts = (imageString ?? string.Empty).Split(Separator);
            // Parts are trimmed and blank ones count as absent, e.g. " a | " gives background "a"
            // and no foreground; anything after a second separator is ignored.
            IMaybe<IconCodeName> Part(int i) => parts.Length > i && parts[i].Trim().Length > 0 ? new IconCodeName(parts[i].Trim()).ToSome() : Actually.No<IconCodeName>();
            return new IconChoice(Part(0), Part(1));
        }

        public override string ToString()
        {
            var background = Background.TryGetValue(out var b) ? b.Name : string.Empty;
            // The separator is written only with a foreground, so a choice with only a small icon
            // gives "|name", which FromString reads back the same way.
            return Foreground.TryGetValue(out var f) ? background + Separator + f.Name : background;
        }
    }

    /// <summary>An icon of an icon source, with the data its source keeps for it.</summary>
    public class Icon<TIconData>
    {
        public Icon(IconCodeName name, TIconData data)
        {
            Name = name;
            Data = data;
        }

        public IconCodeName Name { get; }

        public TIconData Data { get; }
    }

    /// <summary>Draws an image at the size asked for.</summary>
    public class ImageProvider
    {
        private readonly Func<int, Image> draw;

        public ImageProvider(Func<int, Image> draw)
        {
            this.draw = draw;
        }

        public Image GetImage(int size) => draw(size);
    }

    /// <summary>
    /// Draws an icon choice: the background colour as a rounded square, the large icon on it and
    /// the small icon over the lower right corner.
    /// </summary>
    public class IconPreviewRenderer
    {
        public Image Render(string imageString, int size)
        {
            var choice = IconChoice.FromString(imageString);
            // A choice given as a string is drawn without a background colour.
            return Render(choice.Background, choice.Foreground, Actually.No<Color>(), size);
        }

        public Image Render(IMaybe<IconCodeName> big, IMaybe<IconCodeName> small, IMaybe<Color> color, int size)
        {
            // Sizes below one become one, because a Bitmap needs a positive size.
            size = Math.Max(1, size);
            var bitmap = new Bitmap(size, size);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                if (color.TryGetValue(out var background))
                {
                    // The colour fills a circle inscribed in the bitmap, with the diameter size -
                    // 1 keeping its edge inside.
                    using (var brush = new SolidBrush(background))
                        g.FillEllipse(brush, 0, 0, size - 1, size - 1);
                }
                // The large icon covers the whole bitmap; ImageManager's images are cached and
                // shared, so they are only drawn here.
                if (big.TryGetValue(out var bigIcon))
                    g.DrawImage(ImageManager.GetImageBySize(bigIcon.Name, size), 0, 0, size, size);
                if (small.TryGetValue(out var smallIcon))
                {
                    // Half the size, at least one pixel, placed in the lower right corner, e.g.
                    // size 24 gives a 12-pixel icon at (12, 12) and size 1 gives a 1-pixel icon at
                    // (0, 0).
                    var smallSize = Math.Max(1, size / 2);
                    g.DrawImage(ImageManager.GetImageBySize(smallIcon.Name, smallSize), size - smallSize, size - smallSize, smallSize, smallSize);
                }
            }
            // The bitmap is new on each call and belongs to the caller.
            return bitmap;
        }
    }

    /// <summary>The renderers the Studio draws icons with.</summary>
    public static class IconComposition
    {
        /// <summary>
        /// One renderer, shared by every caller; it holds no state.
        /// </summary>
        public static IconPreviewRenderer IconPreviewRenderer { get; } = new IconPreviewRenderer();
    }

    /// <summary>Chooses the large and the small icon by name, with a preview.</summary>
    public class IconPickerSelector : UserControl
    {
        private readonly TextBox backgroundTextBox = new TextBox { Width = 110 };
        private readonly TextBox foregroundTextBox = new TextBox { Width = 110 };
        private readonly PictureBox preview = new PictureBox { Size = new Size(24, 24), SizeMode = PictureBoxSizeMode.Zoom };
        /// <summary>
        /// The background colour from the last Bind, used for every later preview.
        /// </summary>
        private IMaybe<Color> color = Actually.No<Color>();

        public IconPickerSelector()
        {
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };
            panel.Controls.AddRange(new Control[] { preview, backgroundTextBox, foregroundTextBox });
            Controls.Add(panel);
            Height = 30;
            backgroundTextBox.TextChanged += (s, e) => OnIconChanged();
            foregroundTextBox.TextChanged += (s, e) => OnIconChanged();
        }

        /// <summary>Raised when the chosen icons change.</summary>
        public event EventHandler IconChanged;

        public void Bind(IconChoice choice, IMaybe<Color> backgroundColor)
        {
            color = backgroundColor ?? Actually.No<Color>();
            // Changing the texts raises TextChanged, so IconChanged can fire during Bind as well.
            backgroundTextBox.Text = choice.Background.TryGetValue(out var b) ? b.Name : string.Empty;
            foregroundTextBox.Text = choice.Foreground.TryGetValue(out var f) ? f.Name : string.Empty;
            UpdatePreview();
        }

        /// <summary>
        /// Joining with the separator routes the texts through FromString's trimming and blank
        /// handling, e.g. an empty background and "x" give "|x", a choice with only a small icon.
        /// </summary>
        public IconChoice ChosenIcons() => IconChoice.FromString(backgroundTextBox.Text.Trim() + "|" + foregroundTextBox.Text.Trim());

        private void OnIconChanged()
        {
            UpdatePreview();
            IconChanged?.Invoke(this, EventArgs.Empty);
        }

        private void UpdatePreview()
        {
            var choice = ChosenIcons();
            // Rendered at the preview's width of 24 pixels.
            preview.Image = IconComposition.IconPreviewRenderer.Render(choice.Background, choice.Foreground, color, preview.Width);
        }
    }
}
