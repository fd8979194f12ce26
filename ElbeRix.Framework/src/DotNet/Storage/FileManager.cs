/*
 * Wraps file, directory, text, stream and zip operations behind IFileManager so callers can work
 * against the interface, and FileManager forwards each call to System.IO and
 * System.IO.Compression. Text is read and written as UTF-8 through one shared encoding.
 * CreateZipFile builds the archive on disk and closes it, and only then reopens the finished file
 * for the caller's action.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading.Tasks;

namespace ElbeRix.Framework.DotNet.Storage
{
    /// <summary>
    /// File system work behind an interface, so it can be replaced in tests.
    /// </summary>
    public interface IFileManager
    {
        bool FileExists(string path);
        bool DirectoryExists(string path);
        void EnsureDirectoryExists(string path);
        void DeleteDirectory(string path, bool recursive);

        /// <summary>
        /// The files of the folder that match the pattern, or null when there is no such folder.
        /// </summary>
        IEnumerable<string> GetFilesFromPath(string path, string searchPattern);

        string GetFileNameWithoutExtension(string path);

        /// <summary>
        /// The path with the file name (not the extension) replaced.
        /// </summary>
        string GetFilePathWithNewName(string path, string newName);

        string GetFileData(string path);
        string ReadFileToString(string path);
        void SaveFile(string data, string path);
        void WriteStreamToFile(Stream stream, string path);
        ValueTask StreamFuncToFile(Func<Stream, ValueTask> writer, string path);

        /// <summary>
        /// Writes a zip with the given files (path, entry name) and texts (entry name, content), then hands the
        /// zip to the action to read.
        /// </summary>
        void CreateZipFile(Action<Stream> readZip, string zipFilePath, IEnumerable<Tuple<string, string>> fileEntries, IEnumerable<Tuple<string, string>> stringEntries);

        void ExtractZipFileToDirectory(string zipFilePath, string directory);
    }

    public class FileManager : IFileManager
    {
        /// <summary>
        /// The false turns off the byte-order mark, so saved text starts with its content.
        /// </summary>
        private static readonly Encoding Utf8 = new UTF8Encoding(false);

        public bool FileExists(string path) => File.Exists(path);
        public bool DirectoryExists(string path) => Directory.Exists(path);
        public void EnsureDirectoryExists(string path) => Directory.CreateDirectory(path);
        public void DeleteDirectory(string path, bool recursive) => Directory.Delete(path, recursive);

        /// <summary>
        /// A missing folder gives null, not an empty list, so callers must check for null before
        /// enumerating.
        /// </summary>
        public IEnumerable<string> GetFilesFromPath(string path, string searchPattern)
            => Directory.Exists(path) ? Directory.GetFiles(path, searchPattern) : null;

        public string GetFileNameWithoutExtension(string path) => Path.GetFileNameWithoutExtension(path);

        /// <summary>
        /// Example: path C:\data\report.json with newName summary gives C:\data\summary.json,
        /// keeping the folder and extension.
        /// </summary>
        public string GetFilePathWithNewName(string path, string newName)
            => Path.Combine(Path.GetDirectoryName(path) ?? string.Empty, newName + Path.GetExtension(path));

        public string GetFileData(string path) => File.ReadAllText(path, Utf8);
        public string ReadFileToString(string path) => File.ReadAllText(path, Utf8);
        public void SaveFile(string data, string path) => File.WriteAllText(path, data, Utf8);

        public void WriteStreamToFile(Stream stream, string path)
        {
            // File.Create overwrites an existing file, and copying starts at the stream's current
            // position, so a stream just written to must be rewound first.
            using (var file = File.Create(path))
                stream.CopyTo(file);
        }

        public async ValueTask StreamFuncToFile(Func<Stream, ValueTask> writer, string path)
        {
            // The file stays open until the writer's task completes and is disposed even when the
            // writer throws.
            using (var file = File.Create(path))
                await writer(file);
        }

        public void CreateZipFile(Action<Stream> readZip, string zipFilePath, IEnumerable<Tuple<string, string>> fileEntries, IEnumerable<Tuple<string, string>> stringEntries)
        {
            using (var zip = ZipFile.Open(zipFilePath, ZipArchiveMode.Create))
            {
                foreach (var file in fileEntries)
                    zip.CreateEntryFromFile(file.Item1, file.Item2);
                // Here Item1 is the entry name and Item2 the text, while in fileEntries Item1 is
                // the source path and Item2 the entry name.
                foreach (var text in stringEntries)
                {
                    // Disposing the writer closes the entry before the next one is created, since
                    // an archive in Create mode allows only one open entry at a time.
                    using (var writer = new StreamWriter(zip.CreateEntry(text.Item1).Open(), Utf8))
                        writer.Write(text.Item2);
                }
            }
            // Runs after the archive is disposed, so the file on disk is a complete zip when
            // readZip reads it.
            using (var stream = File.OpenRead(zipFilePath))
                readZip(stream);
        }

        public void ExtractZipFileToDirectory(string zipFilePath, string directory) => ZipFile.ExtractToDirectory(zipFilePath, directory);
    }
}
