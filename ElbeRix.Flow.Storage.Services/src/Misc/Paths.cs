/*
 * Derives every storage location from the StoragePath app setting, which is read again on each
 * access. The document store and the post store each get a Database folder holding one .db file
 * and a Files folder beneath the storage root.
 */
using System;
using System.Configuration;
using System.IO;

namespace ElbeRix.Flow.Storage.Services.Misc
{
    public class Paths
    {
        /// <summary>
        /// The StoragePath setting; a relative one is taken from the application folder.
        /// </summary>
        private static string StoragePath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["StoragePath"]);

        public static string DocumentStorageDatabasePath
        {
            // Plain string concatenation with backslash separators. For example, a root R gives
            // R\DocumentStorage\Database\documentStorage.db.
            get { return StoragePath + @"\DocumentStorage\Database\documentStorage.db"; }
        }

        public static string DocumentStorageFilesPath
        {
            get { return StoragePath + @"\DocumentStorage\Files"; }
        }

        public static string DocumentStorageDatabaseFolderPath
        {
            get { return StoragePath + @"\DocumentStorage\Database"; }
        }

        public static string PostStorageDatabasePath
        {
            get { return StoragePath + @"\PostStorage\Database\postStorage.db"; }
        }

        public static string PostStorageFilesPath
        {
            get { return StoragePath + @"\PostStorage\Files"; }
        }

        public static string PostStorageDatabaseFolderPath
        {
            get { return StoragePath + @"\PostStorage\Database"; }
        }
    }
}
