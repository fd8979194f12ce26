/*
 * Declares the server object operations shared by core operation presenters: resolving objects by
 * object or version identifier, walking superior objects and versions, expanding version
 * dependencies and reading version data. Each member has the same signature on
 * IBasicAdminPresenter.
 */
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Designer.Presenter.Helpers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Designer.Presenter.Interfaces
{
    public interface ICoreOperationBasePresenter
    {
        Task<SharedFlowServerObject> GetServerObjectFromVersionIdentifier(Guid versionIdentifier);

        Task<IEnumerable<Guid>> GetAllVersionDependenciesAsync(IEnumerable<Guid> versionDependencies);

        IEnumerable<Guid> GetSuperiorObjectIdentifiers(Guid identifier);

        SharedFlowServerObject GetServerObject(Guid serverObjectIdentifier);

        IEnumerable<SharedFlowServerObjectVersion> GetSuperiorVersions(Guid serverObjectIdentifier);

        Task<string> GetVersionDataAsync(Guid versionIdentifier);
    }
}
