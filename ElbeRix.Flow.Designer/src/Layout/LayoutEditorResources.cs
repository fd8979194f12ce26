using System.Drawing;

namespace ElbeRix.Flow.Designer.Layout
{
    /// <summary>The layout editor's images: blank placeholders (the original images are not part of the code base).</summary>
    internal static class LayoutEditorResources
    {
        private static Bitmap Image()
        {
            using (var stream = typeof(LayoutEditorResources).Assembly.GetManifestResourceStream("ElbeRix.Flow.Designer.Resources.blank.png"))
                return new Bitmap(stream);
        }

        internal static Bitmap calendar => Image();
        internal static Bitmap clock => Image();
        internal static Bitmap documents => Image();
        internal static Bitmap externalapp => Image();
        internal static Bitmap list => Image();
        internal static Bitmap location => Image();
        internal static Bitmap pencil => Image();
        internal static Bitmap photo => Image();
    }

    /// <summary>How the layout editor paints an instruction: its margin, the label above it and the text in it.</summary>
    internal static class VisualLayoutPaint
    {
        public const int InstructionMarginSize = 4;

        public static readonly Color LabelColor = Color.DimGray;

        public static readonly Font LabelFont = new Font("Segoe UI", 7.5f);

        public static readonly Font TextFont = new Font("Segoe UI", 9f);
    }
}
