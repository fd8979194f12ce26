/*
 * Holds a file's creation, last-write and last-access timestamps as three independently settable
 * DateTime values.
 */
using System;

namespace ElbeRix.Flow.Connector.FileSystem
{
    public class DateTimeInfo
    {

        public DateTime CreationTime { get; set; }
        public DateTime LastWriteTime { get; set; }
        public DateTime LastAccessTime { get; set; }

    }

}
