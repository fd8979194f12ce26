using System;
using System.IO;

namespace ElbeRix.Flow.Connector
{
    /// <summary>
    /// A folder of files that belongs to one connector (type), e.g. previews or downloaded metadata.
    /// </summary>
    public interface IFlowConnectorPrivateStorage
    {
        /// <summary>Narrows the storage to a sub folder, e.g. one per system or instance.</summary>
        void SetSubPath(string subPath);

        string GetAbsolutPath(string relativePath);

        bool Exists(string path);

        void Delete(string path);

        /// <summary>Opens a stored file (path relative to the storage) for reading.</summary>
        Stream OpenRead(string path);

        /// <summary>Creates or overwrites a stored file (path relative to the storage).</summary>
        Stream OpenWrite(string path);
    }

    /// <summary>
    /// Keeps the files under the local application data folder, in a folder named after the connector type.
    /// </summary>
    public class FlowConnectorPrivateStorage : IFlowConnectorPrivateStorage
    {
        private readonly string rootPath;
        private string subPath = string.Empty;

        public FlowConnectorPrivateStorage(IFlowConnector connector)
            : this(connector?.GetType().FullName ?? "Unknown")
        {
        }

        /// <summary>A storage in the folder of the given name, e.g. a connector service's id.</summary>
        public FlowConnectorPrivateStorage(string folderName)
        {
            var baseFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            if (string.IsNullOrEmpty(baseFolder))
            {
                baseFolder = Path.GetTempPath();
            }

            rootPath = Path.Combine(baseFolder, "ElbeRix", "ConnectorStorage", folderName);
        }

        public void SetSubPath(string subPath)
        {
            this.subPath = subPath ?? string.Empty;
        }

        public string GetAbsolutPath(string relativePath)
        {
            var folder = Path.Combine(rootPath, subPath);
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, relativePath ?? string.Empty);
        }

        public bool Exists(string path)
        {
            path = GetAbsolutPath(path);
            return File.Exists(path) || Directory.Exists(path);
        }

        public Stream OpenRead(string path)
        {
            return File.OpenRead(GetAbsolutPath(path));
        }

        public Stream OpenWrite(string path)
        {
            return File.Create(GetAbsolutPath(path));
        }

        public void Delete(string path)
        {
            path = GetAbsolutPath(path);
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
            else if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>Empties the current (sub) folder of the storage.</summary>
        public void DeleteAllFiles()
        {
            var folder = new DirectoryInfo(GetAbsolutPath(string.Empty));
            foreach (var file in folder.GetFiles())
            {
                file.Delete();
            }

            foreach (var directory in folder.GetDirectories())
            {
                directory.Delete(true);
            }
        }
    }
}
