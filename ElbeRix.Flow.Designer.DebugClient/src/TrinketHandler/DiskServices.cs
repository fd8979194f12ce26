/*
 * Wraps the WinForms save dialog and file writing behind the interfaces the trinket handlers use
 * to save binary data.
 */
namespace ElbeRix.Flow.Designer.DebugClient.TrinketHandler
{
    using System.IO;
    using System.Windows.Forms;

    public class SaveFileDialogService : ISaveFileDialogService
    {
        public string ShowDialog(string defaultFilename)
        {
            using var saveFileDialog = new SaveFileDialog
            {
                FileName = defaultFilename
            };
            // A cancelled dialog yields an empty string, which the save flow treats as no file
            // chosen.
            return saveFileDialog.ShowDialog() == DialogResult.OK ? saveFileDialog.FileName : string.Empty;
        }

    }

    public class FileService : IFileService
    {
        public void WriteAllBytes(string path, byte[] bytes)
        {
            System.IO.File.WriteAllBytes(path, bytes);
        }
    }
}
