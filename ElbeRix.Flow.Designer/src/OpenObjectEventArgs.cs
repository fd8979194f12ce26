using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Designer.Presenter.Helpers
{
    /// <summary>
    /// A server object version to open (or one that was saved, removed or is being uploaded): its
    /// identifiers, name and number, and the task that loads its content.
    /// </summary>
    public class OpenObjectEventArgs : EventArgs
    {
        public OpenObjectEventArgs(Guid objectIdentifier, Guid versionIdentifier, string name, int versionNumber, Task<string> dataLoadAsyncTask, bool objectLocked = false)
        {
            ObjectIdentifier = objectIdentifier;
            VersionIdentifier = versionIdentifier;
            Name = name;
            VersionNumber = versionNumber;
            DataLoadAsyncTask = dataLoadAsyncTask;
            ObjectLocked = objectLocked;
        }

        /// <summary>Only the version is known.</summary>
        public OpenObjectEventArgs(Guid versionIdentifier)
            : this(Guid.Empty, versionIdentifier, string.Empty, 0, null)
        {
        }

        public Guid ObjectIdentifier { get; }

        public Guid VersionIdentifier { get; }

        public string Name { get; }

        public int VersionNumber { get; }

        /// <summary>Loads the version's content (the workflow XML); null when nothing is to be loaded.</summary>
        public Task<string> DataLoadAsyncTask { get; }

        /// <summary>The object is locked by another user.</summary>
        public bool ObjectLocked { get; }
    }
}
