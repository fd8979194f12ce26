using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Designer.Helpers
{
    public interface IPublishService
    {
        /// <summary>
        /// Compiles and publishes the given object.
        /// </summary>
        Task<bool> CompileAndPublishUnopenVersion(string name, Guid objectIdentifier, Guid versionIdentifier, bool doPublish = true, bool reloadServerObjects = true);
    }
}
