// Stand-in for the SecureBlackbox units SBArcBase and SBArcZip (the library is not served): zip archives
// written and read with SharpZipLib; a password encrypts the entries with AES-256.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using SBUtils;

namespace SBArcBase
{
    /// <summary>What happens when an added entry has the name of one the archive already holds.</summary>
    public enum TSBArcReplaceMode
    {
        fmAlwaysReplace,
        fmNeverReplace,
        fmReplaceNewer,
        fmReportError
    }

    /// <summary>An archive error (a wrong password, a damaged archive, a refused replacement).</summary>
    public class EElArchiveError : ESecureBlackboxError
    {
        public EElArchiveError(string message, Exception inner = null) : base(message, 0, inner)
        {
        }
    }
}

namespace SBArcZip
{
    using SBArcBase;

    /// <summary>An entry of a zip archive.</summary>
    public class TElZipArchiveDirectoryEntry
    {
        internal TElZipArchiveDirectoryEntry(string name, DateTime modified, byte[] data)
        {
            Name = name;
            ModificationTime = modified;
            Data = data;
        }

        /// <summary>The path of the entry in the archive ('/' separated; a folder ends with '/').</summary>
        public string Name { get; }

        public DateTime ModificationTime { get; }

        internal byte[] Data { get; }
    }

    /// <summary>Asks what to do (action) about an event of the extraction, e.g. 4100 = the target file exists (answer 4100 = overwrite, else skip).</summary>
    public delegate void TSBZipUserActionNeededEvent(object sender, int userActionEvent, string description, TElZipArchiveDirectoryEntry param, ref int action);

    /// <summary>Asks for the stream an entry is extracted to (left null: the entry goes to a file under the destination folder).</summary>
    public delegate void TSBZipExtractionStreamNeededEvent(object sender, TElZipArchiveDirectoryEntry entry, ref Stream stream);

    internal static class Archive
    {
        internal const int FileExistsEvent = 4100;
        internal const int OverwriteAction = 4100;

        public static List<TElZipArchiveDirectoryEntry> Read(string path, string password)
        {
            try
            {
                using (var zip = new ZipFile(File.OpenRead(path)) { IsStreamOwner = true, Password = string.IsNullOrEmpty(password) ? null : password })
                {
                    var result = new List<TElZipArchiveDirectoryEntry>();
                    foreach (ZipEntry entry in zip)
                    {
                        byte[] data = null;
                        if (entry.IsFile)
                        {
                            using (var input = zip.GetInputStream(entry))
                            using (var copy = new MemoryStream())
                            {
                                input.CopyTo(copy);
                                data = copy.ToArray();
                            }
                        }

                        result.Add(new TElZipArchiveDirectoryEntry(entry.Name, entry.DateTime, data));
                    }

                    return result;
                }
            }
            catch (ZipException ex)
            {
                throw new EElArchiveError("Cannot read the archive " + path + ": " + ex.Message, ex);
            }
        }
    }

    /// <summary>Creates or updates a zip archive: Open an existing one (or not), Add, then Compress.</summary>
    public class TElZipWriter : IDisposable
    {
        private readonly List<TElZipArchiveDirectoryEntry> entries = new List<TElZipArchiveDirectoryEntry>();
        private string archivePath;

        public TSBArcReplaceMode ReplaceMode { get; set; } = TSBArcReplaceMode.fmAlwaysReplace;

        /// <summary>0 (store) to 9 (best); larger values count as 9.</summary>
        public uint CompressionLevel { get; set; } = 6;

        public string Password { get; set; }

        /// <summary>Whether the written entries are encrypted with Password.</summary>
        public bool Encrypt { get; set; }

        /// <summary>Reads an existing archive (its encrypted entries with Password) to be updated.</summary>
        public void Open(string path, bool readOnly)
        {
            entries.Clear();
            entries.AddRange(Archive.Read(path, Password));
            archivePath = path;
        }

        /// <summary>Adds the files and subfolders of a folder, named relative to it.</summary>
        public void AddDirContents(string path)
        {
            var root = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            foreach (var directory in Directory.GetDirectories(root, "*", SearchOption.AllDirectories))
            {
                Put(new TElZipArchiveDirectoryEntry(directory.Substring(root.Length).Replace('\\', '/') + "/", Directory.GetLastWriteTime(directory), null));
            }

            foreach (var file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
            {
                Put(new TElZipArchiveDirectoryEntry(file.Substring(root.Length).Replace('\\', '/'), File.GetLastWriteTime(file), File.ReadAllBytes(file)));
            }
        }

        /// <summary>Adds one file under its file name.</summary>
        public void Add(string path)
        {
            Put(new TElZipArchiveDirectoryEntry(Path.GetFileName(path), File.GetLastWriteTime(path), File.ReadAllBytes(path)));
        }

        /// <summary>Adds the rest of a stream under a name.</summary>
        public void Add(Stream stream, string filename)
        {
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                Put(new TElZipArchiveDirectoryEntry(filename.Replace('\\', '/'), DateTime.Now, copy.ToArray()));
            }
        }

        /// <summary>Writes the opened archive back to its file.</summary>
        public void Compress()
        {
            if (archivePath == null)
            {
                throw new EElArchiveError("No archive is open.");
            }

            Compress(archivePath);
        }

        /// <summary>Writes the archive to a file.</summary>
        public void Compress(string path)
        {
            var buffer = new MemoryStream();
            using (var zip = new ZipOutputStream(buffer) { IsStreamOwner = false })
            {
                zip.SetLevel((int)Math.Min(CompressionLevel, 9u));
                if (Encrypt && !string.IsNullOrEmpty(Password))
                {
                    zip.Password = Password;
                }

                foreach (var item in entries)
                {
                    var entry = new ZipEntry(item.Name) { DateTime = item.ModificationTime, IsUnicodeText = true };
                    if (item.Data != null)
                    {
                        entry.Size = item.Data.Length;
                        if (zip.Password != null)
                        {
                            entry.AESKeySize = 256;
                        }
                    }

                    zip.PutNextEntry(entry);
                    if (item.Data != null)
                    {
                        zip.Write(item.Data, 0, item.Data.Length);
                    }

                    zip.CloseEntry();
                }
            }

            File.WriteAllBytes(path, buffer.ToArray());
            archivePath = path;
        }

        public void Close()
        {
            entries.Clear();
            archivePath = null;
        }

        public void Dispose()
        {
            Close();
        }

        private void Put(TElZipArchiveDirectoryEntry entry)
        {
            var index = entries.FindIndex(e => string.Equals(e.Name, entry.Name, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
            {
                entries.Add(entry);
                return;
            }

            switch (ReplaceMode)
            {
                case TSBArcReplaceMode.fmNeverReplace:
                    return;
                case TSBArcReplaceMode.fmReplaceNewer:
                    if (entry.ModificationTime <= entries[index].ModificationTime)
                    {
                        return;
                    }

                    break;
                case TSBArcReplaceMode.fmReportError:
                    throw new EElArchiveError("The archive already holds " + entry.Name + ".");
            }

            entries[index] = entry;
        }
    }

    /// <summary>Reads a zip archive: Open, then Extract the entries that match a mask.</summary>
    public class TElZipReader : IDisposable
    {
        private List<TElZipArchiveDirectoryEntry> entries = new List<TElZipArchiveDirectoryEntry>();

        public string Password { get; set; }

        public event TSBZipUserActionNeededEvent OnUserActionNeeded;

        public event TSBZipExtractionStreamNeededEvent OnExtractionStreamNeeded;

        /// <summary>Reads the archive; an encrypted entry with a wrong or missing Password fails here.</summary>
        public void Open(string path, bool readOnly)
        {
            entries = Archive.Read(path, Password);
        }

        /// <summary>
        /// Extracts the files whose name (or path in the archive) matches the mask, to the stream
        /// OnExtractionStreamNeeded gives or else to their path under the destination folder.
        /// </summary>
        public void Extract(string mask, string destination)
        {
            var root = string.IsNullOrEmpty(destination) ? null : Path.GetFullPath(destination).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            foreach (var entry in entries.Where(e => e.Data != null && (Mask.Matches(e.Name, mask, false) || Mask.Matches(Path.GetFileName(e.Name), mask, false))))
            {
                Stream target = null;
                OnExtractionStreamNeeded?.Invoke(this, entry, ref target);
                if (target != null)
                {
                    target.Write(entry.Data, 0, entry.Data.Length);
                    continue;
                }

                if (root == null)
                {
                    throw new EElArchiveError("No destination for " + entry.Name + ".");
                }

                var file = Path.GetFullPath(Path.Combine(root, entry.Name.Replace('/', Path.DirectorySeparatorChar)));
                if (!file.StartsWith(root, StringComparison.Ordinal))
                {
                    throw new EElArchiveError("The entry " + entry.Name + " points outside the destination folder.");
                }

                if (File.Exists(file))
                {
                    var action = 0;
                    OnUserActionNeeded?.Invoke(this, Archive.FileExistsEvent, "The file " + file + " already exists.", entry, ref action);
                    if (action != Archive.OverwriteAction)
                    {
                        continue;
                    }
                }

                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file, entry.Data);
                File.SetLastWriteTime(file, entry.ModificationTime);
            }
        }

        public void Close()
        {
            entries = new List<TElZipArchiveDirectoryEntry>();
        }

        public void Dispose()
        {
            Close();
        }
    }
}
