using ElbeRix.Flow.Server.DC.ApplicationPackage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices.ApplicationPackage
{
    /// <summary>
    /// Writes and reads application package files and publishes the workflows they contain.
    /// </summary>
    public interface IApplicationPackageFileService
    {
        /// <summary>
        /// Creates the application package file.
        /// </summary>
        /// <param name="serverApplicationPackageFile">The server application package file.</param>
        /// <param name="streamAction">The stream action.</param>
        /// <param name="fsoVersions"></param>
        ValueTask CreateApplicationPackageFile(ServerApplicationPackageFile serverApplicationPackageFile, Action<Stream> streamAction, List<Guid> fsoVersions);

        /// <summary>
        /// Extracts the application package file.
        /// </summary>
        /// <param name="funcStream">The function stream.</param>        
        /// <returns></returns>
        ValueTask<string> ExtractApplicationPackageFile(Func<Stream, ValueTask> funcStream);

        ValueTask PublishWorkflows(string importFolderPath, ServerApplicationPackageFile serverApplicationPackageFile);

        ValueTask<bool> AreAllWorkflowsInCorrectStateForExport(ServerApplicationPackageFile serverApplicationPackageFile);
    }
}
