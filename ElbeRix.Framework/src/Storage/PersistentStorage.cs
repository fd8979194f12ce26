/*
 * Stores named byte-stream entries in nested sectors on top of a pluggable store.
 * PersistentStorage holds a store and a "/"-separated folder prefix. Each of its methods checks
 * the name, joins it to the prefix and hands the path to the store. Subsector returns a new
 * PersistentStorage over the same store with a longer prefix, so all sectors share one store.
 * FileStore maps these paths to files and folders under a root and writes each entry through a
 * temporary file. InMemoryStorage keeps entries as byte arrays in a dictionary, with a set of
 * known folders, both under one lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Framework.Storage
{
    /// <summary>
    /// A path on disk that is known only when asked for.
    /// </summary>
    public interface IDiskPath
    {
        ValueTask<string> GetPath();
    }

    /// <summary>
    /// A sector of named entries (byte streams) and named subsectors.
    /// </summary>
    public interface IPersistentStorage
    {
        IEnumerable<string> Entries { get; }
        bool CanGetDiskPaths { get; }
        IPersistentStorage Subsector(string name);
        ValueTask DeleteSubsector(string name);

        /// <summary>
        /// Deletes every subsector whose name the predicate does not keep.
        /// </summary>
        ValueTask CombSubsectors(Func<string, bool> keep);

        bool ContainsEntry(string name);
        ValueTask<Stream> ReadEntry(string name);
        ValueTask WriteEntry(string name, Func<Stream, ValueTask> writer);
        ValueTask DeleteEntry(string name);
        ValueTask DeleteAll();
        /// <summary>
        /// MemoryStore throws NotSupportedException here, and CanGetDiskPaths tells callers this in
        /// advance.
        /// </summary>
        IDiskPath GetDiskPath(string name, bool createDirectory);
    }

    /// <summary>
    /// Where a persistent storage keeps its data; paths are "/"-separated and relative to the store's root.
    /// </summary>
    public interface ISectorStore
    {
        bool CanGetDiskPaths { get; }
        IEnumerable<string> ListEntries(string folder);
        IEnumerable<string> ListFolders(string folder);
        bool Exists(string path);
        ValueTask<Stream> Read(string path);
        ValueTask Write(string path, Func<Stream, ValueTask> writer);
        ValueTask Delete(string path);
        ValueTask DeleteFolder(string folder);
        string GetDiskPath(string path, bool createDirectory);
    }

    public class PersistentStorage : IPersistentStorage
    {
        private readonly ISectorStore _store;
        /// <summary>
        /// The prefix is "" at the root; otherwise it is a "/"-joined path with no leading or
        /// trailing slash, such as "a/b".
        /// </summary>
        private readonly string _folder;

        /// <param name="store">the store</param>
        /// <param name="createRoot">create the store's root folder when it can be had on disk</param>
        public PersistentStorage(ISectorStore store, bool createRoot) : this(store, "")
        {
            // GetDiskPath("") gives the store's root folder, and CreateDirectory does nothing when
            // that folder already exists.
            if (createRoot && store.CanGetDiskPaths)
                Directory.CreateDirectory(store.GetDiskPath("", false));
        }

        private PersistentStorage(ISectorStore store, string folder)
        {
            _store = store;
            _folder = folder;
        }

        private string PathOf(string name)
        {
            // Rejecting empty names, separators, "." and ".." keeps each name one level inside
            // this sector, so it cannot reach a parent or a nested sector. At the root, "b" gives
            // "b"; in sector "a" it gives "a/b".
            if (string.IsNullOrEmpty(name) || name.IndexOfAny(new[] { '/', '\\' }) >= 0 || name == "." || name == "..")
                throw new ArgumentException("Not a valid storage name: " + name, nameof(name));
            return _folder.Length == 0 ? name : _folder + "/" + name;
        }

        /// <summary>
        /// Lists only this sector's direct entries, not those of its subsectors.
        /// </summary>
        public IEnumerable<string> Entries => _store.ListEntries(_folder);
        public bool CanGetDiskPaths => _store.CanGetDiskPaths;
        /// <summary>
        /// Nothing is created here. With the memory store, a subsector appears in listings only
        /// once an entry is written under it.
        /// </summary>
        public IPersistentStorage Subsector(string name) => new PersistentStorage(_store, PathOf(name));
        public ValueTask DeleteSubsector(string name) => _store.DeleteFolder(PathOf(name));

        /// <summary>
        /// The names are copied first so that deleting does not change the sequence being read. The
        /// keep predicate gets each bare subsector name.
        /// </summary>
        public async ValueTask CombSubsectors(Func<string, bool> keep)
        {
            foreach (var folder in _store.ListFolders(_folder).Where(f => !keep(f)).ToList())
                await _store.DeleteFolder(PathOf(folder));
        }

        public bool ContainsEntry(string name) => _store.Exists(PathOf(name));
        public ValueTask<Stream> ReadEntry(string name) => _store.Read(PathOf(name));
        public ValueTask WriteEntry(string name, Func<Stream, ValueTask> writer) => _store.Write(PathOf(name), writer);
        public ValueTask DeleteEntry(string name) => _store.Delete(PathOf(name));

        /// <summary>
        /// Entries are deleted before subsectors, each from a copied list, and the sector's own
        /// folder stays.
        /// </summary>
        public async ValueTask DeleteAll()
        {
            foreach (var entry in Entries.ToList())
                await DeleteEntry(entry);
            foreach (var folder in _store.ListFolders(_folder).ToList())
                await DeleteSubsector(folder);
        }

        /// <summary>
        /// The disk path is worked out, and its directory created, now rather than when GetPath is
        /// called.
        /// </summary>
        public IDiskPath GetDiskPath(string name, bool createDirectory) => new DiskPath(_store.GetDiskPath(PathOf(name), createDirectory));

        private sealed class DiskPath : IDiskPath
        {
            private readonly string _path;

            public DiskPath(string path)
            {
                _path = path;
            }

            public ValueTask<string> GetPath() => new ValueTask<string>(_path);
        }
    }

    /// <summary>
    /// Keeps sectors in folders and entries in files under a root folder.
    /// </summary>
    public class FileStore : ISectorStore
    {
        private readonly string _root;

        public FileStore(string root)
        {
            _root = root;
        }

        /// <summary>
        /// The empty path is the root. Other paths have '/' replaced with the platform separator,
        /// so "a/b" under root "/data" on Unix becomes "/data/a/b".
        /// </summary>
        private string Full(string path) => path.Length == 0 ? _root : Path.Combine(_root, path.Replace('/', Path.DirectorySeparatorChar));

        public bool CanGetDiskPaths => true;

        /// <summary>
        /// A missing folder lists as empty rather than throwing, and only bare names are returned,
        /// without the folder.
        /// </summary>
        public IEnumerable<string> ListEntries(string folder)
            => Directory.Exists(Full(folder)) ? Directory.GetFiles(Full(folder)).Select(Path.GetFileName) : Enumerable.Empty<string>();

        public IEnumerable<string> ListFolders(string folder)
            => Directory.Exists(Full(folder)) ? Directory.GetDirectories(Full(folder)).Select(Path.GetFileName) : Enumerable.Empty<string>();

        public bool Exists(string path) => File.Exists(Full(path));

        /// <summary>
        /// FileShare.Read lets other readers in; the caller owns the stream and must dispose it.
        /// </summary>
        public ValueTask<Stream> Read(string path) => new ValueTask<Stream>(new FileStream(Full(path), FileMode.Open, FileAccess.Read, FileShare.Read));

        /// <summary>
        /// Writes to a temporary file first, so a failed write leaves the old entry in place.
        /// </summary>
        public async ValueTask Write(string path, Func<Stream, ValueTask> writer)
        {
            // The parent folders are created first, so writing into a new subsector needs no
            // setup.
            var full = Full(path);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            var temporary = full + ".tmp";
            // The using block closes the temporary file before it is moved. The writer gets a
            // wrapper, so disposing its stream does not close the file early. If the writer
            // throws, the old entry is not touched.
            using (var stream = new FileStream(temporary, FileMode.Create, FileAccess.Write, FileShare.None))
                await writer(new KeepOpenWriteStream(stream));
            // File.Move does not overwrite an existing file, so the old entry is deleted first.
            if (File.Exists(full))
                File.Delete(full);
            File.Move(temporary, full);
        }

        /// <summary>
        /// A missing entry is no error; default is a completed ValueTask.
        /// </summary>
        public ValueTask Delete(string path)
        {
            if (File.Exists(Full(path)))
                File.Delete(Full(path));
            return default;
        }

        /// <summary>
        /// Deletes the folder with everything inside it.
        /// </summary>
        public ValueTask DeleteFolder(string folder)
        {
            if (Directory.Exists(Full(folder)))
                Directory.Delete(Full(folder), true);
            return default;
        }

        public string GetDiskPath(string path, bool createDirectory)
        {
            var full = Full(path);
            // The parent of the path is created, not the path itself, since the path may name a
            // file. "a/b.db" creates root/a, while "" creates the root itself.
            if (createDirectory)
                Directory.CreateDirectory(path.Length == 0 ? full : Path.GetDirectoryName(full));
            return full;
        }

        /// <summary>
        /// Writers may close the stream they are given; the file itself is closed by the store.
        /// </summary>
        private sealed class KeepOpenWriteStream : Stream
        {
            private readonly Stream _inner;

            public KeepOpenWriteStream(Stream inner)
            {
                _inner = inner;
            }

            public override bool CanRead => false;
            public override bool CanSeek => false;
            public override bool CanWrite => true;
            public override long Length => _inner.Length;
            public override long Position { get => _inner.Position; set => throw new NotSupportedException(); }
            public override void Flush() => _inner.Flush();
            public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
            public override void Write(byte[] buffer, int offset, int count) => _inner.Write(buffer, offset, count);

            /// <summary>
            /// Disposing only flushes the file stream; the store's using block closes it after the
            /// writer returns. Reading and seeking are refused, and Position can be read but not
            /// set.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                    _inner.Flush();
                base.Dispose(disposing);
            }
        }
    }

    /// <summary>
    /// A persistent storage that lives in memory only, for local runs.
    /// </summary>
    public class InMemoryStorage : PersistentStorage
    {
        /// <summary>
        /// createRoot is false because there is no disk folder to create.
        /// </summary>
        public InMemoryStorage() : base(new MemoryStore(), false)
        {
        }

        private sealed class MemoryStore : ISectorStore
        {
            /// <summary>
            /// Keys are full paths, and _folders holds every folder that has held an entry, along
            /// with its ancestors. Both collections are guarded by the one lock on _entries.
            /// </summary>
            private readonly Dictionary<string, byte[]> _entries = new Dictionary<string, byte[]>();
            private readonly HashSet<string> _folders = new HashSet<string>();

            /// <summary>
            /// "a/b/c" has parent "a/b" and name "c"; a path without "/" has parent "", the root.
            /// </summary>
            private static string Parent(string path) => path.Contains("/") ? path.Substring(0, path.LastIndexOf('/')) : "";
            private static string Name(string path) => path.Substring(path.LastIndexOf('/') + 1);

            public bool CanGetDiskPaths => false;

            /// <summary>
            /// Returns direct children only, copied under the lock so the caller gets a snapshot.
            /// </summary>
            public IEnumerable<string> ListEntries(string folder)
            {
                lock (_entries)
                    return _entries.Keys.Where(k => Parent(k) == folder).Select(Name).ToList();
            }

            public IEnumerable<string> ListFolders(string folder)
            {
                lock (_entries)
                    return _folders.Where(f => Parent(f) == folder).Select(Name).ToList();
            }

            public bool Exists(string path)
            {
                lock (_entries)
                    return _entries.ContainsKey(path);
            }

            /// <summary>
            /// The stream is read-only over the stored array. Write replaces arrays instead of
            /// changing them, so an open reader keeps the content it started with.
            /// </summary>
            public ValueTask<Stream> Read(string path)
            {
                lock (_entries)
                {
                    if (!_entries.TryGetValue(path, out var bytes))
                        throw new FileNotFoundException("No entry " + path);
                    return new ValueTask<Stream>(new MemoryStream(bytes, false));
                }
            }

            /// <summary>
            /// The writer fills a private stream outside the lock, so a failing writer stores
            /// nothing. MemoryStream.ToArray still works even if the writer disposed the stream.
            /// Writing "a/b/c" records the folders "a/b" and "a".
            /// </summary>
            public async ValueTask Write(string path, Func<Stream, ValueTask> writer)
            {
                var stream = new MemoryStream();
                await writer(stream);
                lock (_entries)
                {
                    _entries[path] = stream.ToArray();
                    for (var folder = Parent(path); folder.Length > 0; folder = Parent(folder))
                        _folders.Add(folder);
                }
            }

            /// <summary>
            /// Removing a missing entry does nothing.
            /// </summary>
            public ValueTask Delete(string path)
            {
                lock (_entries)
                    _entries.Remove(path);
                return default;
            }

            public ValueTask DeleteFolder(string folder)
            {
                lock (_entries)
                {
                    // The trailing "/" keeps a sibling such as "ab" from matching when "a" is
                    // deleted.
                    foreach (var key in _entries.Keys.Where(k => k.StartsWith(folder + "/")).ToList())
                        _entries.Remove(key);
                    _folders.RemoveWhere(f => f == folder || f.StartsWith(folder + "/"));
                }
                return default;
            }

            /// <summary>
            /// CanGetDiskPaths is false for this store, so callers can check before asking.
            /// </summary>
            public string GetDiskPath(string path, bool createDirectory) => throw new NotSupportedException("In-memory storage has no disk paths.");
        }
    }
}
