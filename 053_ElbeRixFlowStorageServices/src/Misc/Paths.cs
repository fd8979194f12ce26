using System.Configuration;

namespace ElbeRix.Flow.Storage.Services.Misc
{
    /// <summary>
    /// All storage locations derive from the StoragePath setting; with StoragePath "D:\data" the
    /// document database is "D:\data\DocumentStorage\Database\documentStorage.db".
    /// </summary>
    public class Paths
    {
        public static string DocumentStorageDatabasePath
        {
            // A trailing backslash in StoragePath gives a doubled separator.
            get { return ConfigurationManager.AppSettings["StoragePath"] + @"\DocumentStorage\Database\documentStorage.db"; }
        }

        public static string DocumentStorageFilesPath
        {
            get { return ConfigurationManager.AppSettings["StoragePath"] + @"\DocumentStorage\Files"; }
        }

        public static string DocumentStorageDatabaseFolderPath
        {
            get { return ConfigurationManager.AppSettings["StoragePath"] + @"\DocumentStorage\Database"; }
        }

        public static string PostStorageDatabasePath
        {
            get { return ConfigurationManager.AppSettings["StoragePath"] + @"\PostStorage\Database\postStorage.db"; }
        }

        public static string PostStorageFilesPath
        {
            get { return ConfigurationManager.AppSettings["StoragePath"] + @"\PostStorage\Files"; }
        }

        public static string PostStorageDatabaseFolderPath
        {
            get { return ConfigurationManager.AppSettings["StoragePath"] + @"\PostStorage\Database"; }
        }
    }
}
