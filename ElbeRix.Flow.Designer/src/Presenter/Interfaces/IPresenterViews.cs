using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Designer.Model;

namespace ElbeRix.Flow.Designer.Presenter.Interfaces
{
    /// <summary>What the dependency tools need of the workflow document presenter.</summary>
    public interface IWorkflowDocumentPresenter
    {
        string GetDisplayName(Guid objectIdentifier);

        SharedFlowServerObjectMetaData GetMetaData(Guid objectIdentifier);

        Task<bool> CommitCurrentVersionAsync(Guid versionIdentifier, string message, bool reloadServerObjects);

        Guid GetCreatedVersionIdentifier(Guid objectIdentifier);

        Task<Guid> GetObjectIdentifierAsync(Guid versionIdentifier);

        Task<string> GetVersionDataAsync(Guid versionIdentifier);

        Task<string> GetVersionInformationAsync(Guid versionIdentifier);

        bool IsFragment(Guid objectIdentifier);

        Task ReloadOnlyServerObjects();

        Task<Guid> RevertCurrentVersionAsync(Guid objectIdentifier, Guid versionIdentifier, bool openLatestVersion);

        Task<Guid> SaveVersionContentAsync(SharedFlowServerVersionData versionData);

        Task<Guid> StartNewVersionFromLatestAsync(Guid identifier);
    }

    /// <summary>The server content tree the server content presenter fills.</summary>
    public interface IServerContentView
    {
        void BindTree(FlowEnvironmentViewModel model);

        void ClearMessage();

        void ShowNoContentMessage();

        void ShowOfflineMessage();

        void UpdateView();
    }

    /// <summary>The version timeline the version presenter fills.</summary>
    public interface IVersionView
    {
        void BindTree(FlowObjectVersionModel model);

        void ClearMessage();

        void Redraw();

        void ShowNoActiveMessage();
    }

    /// <summary>Facts about a version that the dependency analysis asks for.</summary>
    public interface IVersionInformationPresenter
    {
        Task<bool> IsVersionAvailableAsync(Guid versionIdentifier);

        Task<bool> IsLatestVersionAsync(Guid versionIdentifier);

        Task<bool> IsCommittedVersionAsync(Guid versionIdentifier);
    }

    /// <summary>The swimlane dialog the swimlane presenter binds its roles to.</summary>
    public interface ISwimlaneConfigView
    {
        void BindModel(SwimlaneConfigModel model);
    }

    /// <summary>The roles of a swimlane: loaded with the checked ones, then changed by the dialog.</summary>
    public interface ISwimlaneConfigPresenter
    {
        void OnLoad(IEnumerable<string> roles, List<SharedRoleDomain> sharedRoleDomains);

        IEnumerable<string> GetSelectedRoles();

        void ReloadCheckedRoles(IEnumerable<string> roles);

        void SetSelectedRoles(IEnumerable<SharedRole> selectedRoles);
    }
}
