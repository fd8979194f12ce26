using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC.ApplicationPackage;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices.ApplicationPackage
{
    /// <summary>
    /// Encrypts and decrypts the stored contents of an application package; fsoVersions limits
    /// which flow server object versions are processed.
    /// </summary>
    public interface IApplicationPackageEncryptionService
    {
        /// <summary>
        /// Encrypts the application package.
        /// </summary>
        /// <param name="applicationPackageSource">The application package source.</param>     
        /// <param name="flowServerObjectSource">The flow server object source.</param>
        /// <param name="serverApplicationPackage">The server application package.</param>
        /// <param name="masterEncryptionKey">The master encryption key.</param>
        /// <param name="userEncryptionKey">The user encryption key.</param>
        /// <param name="randomKey">The random key.</param>
        /// <param name="fsoVersions"></param>
        /// <returns></returns>
        ValueTask<FlowServerResponse<bool?>> EncryptApplicationPackage(IApplicationPackageSource applicationPackageSource, IFlowServerObjectSource flowServerObjectSource, ServerApplicationPackage serverApplicationPackage, string masterEncryptionKey, string userEncryptionKey, string randomKey, List<Guid> fsoVersions);

        /// <summary>
        /// Decrypts the application package.
        /// </summary>
        /// <param name="applicationPackageSource">The application package source.</param>     
        /// <param name="flowServerObjectSource">The flow server object source.</param>
        /// <param name="serverApplicationPackage">The server application package.</param>
        /// <param name="useMasterKey">if set to <c>true</c> use master encryption key.</param>
        /// <param name="randomEncryptionKey">The random encryption key.</param>
        /// <param name="fsoVersions"></param>
        /// <returns></returns>
        ValueTask<FlowServerResponse<bool?>> DecryptApplicationPackage(IApplicationPackageSource applicationPackageSource, IFlowServerObjectSource flowServerObjectSource, ServerApplicationPackage serverApplicationPackage, bool useMasterKey, string randomEncryptionKey, List<Guid> fsoVersions);
    }
}
