/*
 * Appends text lines to a size-limited set of rolling files on disk. GetLogger resolves the folder
 * to a full path and hands out one shared writer per path, so all callers writing to a folder go
 * through the same lock. LogEvent rolls the files when the next line would make log.txt too large,
 * then appends.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;

namespace ElbeRix.Framework.DotNet.Log
{
    public interface ILogWriter
    {
        void LogEvent(string line);
    }

    /// <summary>
    /// Appends lines to "log.txt" in a folder; when the file would pass the size limit it is rolled to
    /// log.1.txt ... log.(count-1).txt, the oldest one dropped. A folder that is not rooted (or starts with "~")
    /// is relative to the application root. One writer per folder.
    /// </summary>
    public class SimpleDiskEventLogger : ILogWriter
    {
        /// <summary>
        /// Keys compare case-insensitively, so paths that differ only in case share one writer.
        /// </summary>
        private static readonly ConcurrentDictionary<string, SimpleDiskEventLogger> Loggers = new ConcurrentDictionary<string, SimpleDiskEventLogger>(StringComparer.OrdinalIgnoreCase);
        private readonly object _lock = new object();
        private readonly string _folder;
        private readonly long _maxSize;
        private readonly int _count;

        private SimpleDiskEventLogger(string folder, long maxSize, int count)
        {
            _folder = folder;
            _maxSize = maxSize;
            // Keeps at least one file; with a count of 1, rolling simply deletes log.txt.
            _count = Math.Max(1, count);
        }

        public static ILogWriter GetLogger(string folder, long maxSize, int count)
        {
            var full = ResolveFolder(folder);
            // The limits from the first call for a folder stay; later calls get that writer with
            // its original limits.
            return Loggers.GetOrAdd(full, f => new SimpleDiskEventLogger(f, maxSize, count));
        }

        private static string ResolveFolder(string folder)
        {
            // Example: "~/App_Data/Diagnostics" loses the "~" and the leading separator, and is
            // then combined with the application root.
            var relative = folder.TrimStart('~').Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
            if (!folder.StartsWith("~") && Path.IsPathRooted(relative))
                return relative;
            relative = relative.TrimStart(Path.DirectorySeparatorChar);
            var root = System.Web.Hosting.HostingEnvironment.IsHosted
                ? System.Web.Hosting.HostingEnvironment.ApplicationPhysicalPath
                : AppDomain.CurrentDomain.BaseDirectory;
            return Path.Combine(root, relative);
        }

        private string FileName(int index) => Path.Combine(_folder, index == 0 ? "log.txt" : $"log.{index}.txt");

        public void LogEvent(string line)
        {
            var bytes = Encoding.UTF8.GetBytes(line + Environment.NewLine);
            lock (_lock)
            {
                Directory.CreateDirectory(_folder);
                var current = new FileInfo(FileName(0));
                // Example: maxSize 100, log.txt at 90 bytes and a 20-byte line gives 110 > 100, so
                // the files roll first; a line larger than the limit still goes whole into a fresh
                // file.
                if (current.Exists && current.Length + bytes.Length > _maxSize)
                    Roll();
                using (var stream = new FileStream(FileName(0), FileMode.Append, FileAccess.Write, FileShare.Read))
                    stream.Write(bytes, 0, bytes.Length);
            }
        }

        private void Roll()
        {
            var oldest = FileName(_count - 1);
            if (File.Exists(oldest))
                File.Delete(oldest);
            // Example with count 5: log.4.txt is deleted, then log.3 moves to log.4 and so on down
            // to log.txt moving to log.1.txt, which leaves no log.txt until the append recreates
            // it.
            for (var i = _count - 2; i >= 0; i--)
            {
                if (File.Exists(FileName(i)))
                    File.Move(FileName(i), FileName(i + 1));
            }
        }
    }
}
