using System.IO;

namespace ElbeRix.Framework.FileProvider
{
    /// <summary>
    /// Keeps file contents by id in folders.
    /// </summary>
    public interface IFileProvider
    {
        /// <summary>
        /// The content, or null when there is no such file.
        /// </summary>
        byte[] Get(object id, string folder);

        void Save(object id, byte[] content, string folder);
        void DeleteFile(object id, string folder);
        void DeleteFolder(string folder);
    }

    /// <summary>
    /// One file per id (the id is the file name) in folders of the file system.
    /// </summary>
    public class FileSystemFileProvider : IFileProvider
    {
        private static string FileOf(object id, string folder) => Path.Combine(folder, id.ToString());

        public byte[] Get(object id, string folder)
        {
            var file = FileOf(id, folder);
            return File.Exists(file) ? File.ReadAllBytes(file) : null;
        }

        public void Save(object id, byte[] content, string folder)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(FileOf(id, folder), content ?? new byte[0]);
        }

        public void DeleteFile(object id, string folder)
        {
            var file = FileOf(id, folder);
            if (File.Exists(file))
                File.Delete(file);
        }

        public void DeleteFolder(string folder)
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }
    }
}
