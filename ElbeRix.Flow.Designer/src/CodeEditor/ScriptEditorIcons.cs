using System.Drawing;

namespace ElbeRix.Flow.Designer.CodeEditor
{
    /// <summary>The icons of the script editor's variable kinds (blank placeholders: the images are not part of the code base).</summary>
    public static class ScriptEditorIcons
    {
        public static Bitmap FlowScriptIcon { get; } = (Bitmap)ImageManager.GetImage("CodeEditor", "flowscript.png");

        public static Bitmap VariableIcon { get; } = (Bitmap)ImageManager.GetImage("CodeEditor", "variable.png");

        public static Bitmap RecordIcon { get; } = (Bitmap)ImageManager.GetImage("CodeEditor", "record.png");

        public static Bitmap TableIcon { get; } = (Bitmap)ImageManager.GetImage("CodeEditor", "table.png");

        public static Bitmap TableWithOneRowIcon { get; } = (Bitmap)ImageManager.GetImage("CodeEditor", "table_one_row.png");
    }
}
