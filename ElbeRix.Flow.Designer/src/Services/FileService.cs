/*
 * Picks the file to import. A non-null default path is returned as is, without showing a dialog;
 * otherwise an open-file dialog, filtered to the supported extensions, asks the user.
 */
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.Services
{
    public static class FileService
    {
        public static string GetImportFilePathOrNull(string defaultExportPath)
        {
            string path = defaultExportPath;

            if (path != null)
            {
                return path;
            }

            using (var ofd = new OpenFileDialog())
            {
                ofd.Filter =
                    "All supported files|*.mflow;*.flow;*.wap;*.apppkg|Flow menu (*.mflow)|*.mflow" + 
                    "|Flow file (*.flow)|*.flow|Workflow Archive files (*.wap)|*.wap|" +
                    "Application package files (*.apppkg) | *.apppkg";
                ofd.Title = "Import";

                // A cancelled dialog leaves path null, so the caller receives null.
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    path = ofd.FileName;
                }
            }

            return path;
        }
    }
}
