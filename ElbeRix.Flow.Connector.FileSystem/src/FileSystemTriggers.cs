/*
 * Provides a polling trigger that waits until a file matching a pattern appears in a directory and
 * stops changing, then returns its path. It repeatedly lists the directory and watches the first
 * match until its size and last write time hold still across one settle interval. When the
 * directory has no match, or the file keeps changing for more than ten seconds, it waits a full
 * poll interval and lists again.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.FileSystem
{
    /// <summary>
    /// Provides triggers to base the run of a Flow on for the FileSystem connector
    /// </summary>
    [System.ComponentModel.DisplayName("Triggers")]
    public class FileSystemTriggers : FileSystemMethods
    {
        public FileSystemTriggers(FileSystemCredentials credentials) : base(credentials)
        {
        }

        /// <summary>
        /// The token is checked only at the top of each round and passed to Task.Run; the blocking
        /// sleeps do not observe it, so a cancel takes effect only after the current sleep or
        /// settle watch ends.
        /// </summary>
        [ApiTrigger]
        [System.ComponentModel.DisplayName("Poll for file(s)")]
        public async Task<string> FileSystemPoll(CancellationToken token,
            [ParameterDisplayName("Path to poll")]string pathToPoll,
            [ParameterDisplayName("Search pattern")] string searchPattern,
            [ParameterDisplayName("Poll interval (seconds)")] int pollIntervalInSeconds = 30,
            [ParameterDisplayName("Settle time (ms)")] int settleTimeInMs = 500,
            [ParameterDisplayName("Recursive")] bool recursive = false)
        {
            bool done = false;
            var foundFile = string.Empty;

                var searchOption = recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
                while (!done && !token.IsCancellationRequested)
                {
                    // The listing runs on a thread-pool thread; the returned paths start with
                    // pathToPoll, and a missing directory makes GetFiles throw, which ends the
                    // trigger with that exception.
                    var foundFiles =
                        await Task.Run(() => Directory.GetFiles(pathToPoll, searchPattern, searchOption), token);

                    if (foundFiles.Length == 0)
                    {
                        // Thread.Sleep in favour of Task.Delay
                        Thread.Sleep(pollIntervalInSeconds * 1000);
                        continue;
                    }

                    // Only the first match is watched; GetFiles does not guarantee an order, so
                    // with several matches any one of them may be picked.
                    var fileInfo = new FileInfo(foundFiles.First());
                    var lastModified = fileInfo.LastWriteTime;
                    var initialSize = fileInfo.Length;

                    // The watch lasts about ten seconds at most: with the default 500 ms settle
                    // time, a file still changing after roughly 20 checks is given up for this
                    // round.
                    var startOfWatch = DateTime.Now;
                    var hasSettled = true;
                    while (true)
                    {
                        // Thread.Sleep in favour of Task.Delay
                        Thread.Sleep(settleTimeInMs);

                        fileInfo.Refresh();
                        // Settled means neither size nor last write time changed across one settle
                        // interval; otherwise the new values become the baseline for the next
                        // check.
                        if (fileInfo.LastWriteTime == lastModified && fileInfo.Length == initialSize) break;

                        lastModified = fileInfo.LastWriteTime;
                        initialSize = fileInfo.Length;

                        if ((DateTime.Now - startOfWatch).TotalSeconds > 10)
                        {
                            hasSettled = false;
                            break;
                        }
                    }

                    if (hasSettled)
                    {
                        done = true;
                        // foundFile is set only here, so any exit without a settled file returns
                        // the empty string it started with.
                        foundFile = foundFiles.First();
                    }
                    else
                    {
                        // Thread.Sleep in favour of Task.Delay
                        Thread.Sleep(pollIntervalInSeconds * 1000);
                    }
                }

                return foundFile;
        }
    }
}
