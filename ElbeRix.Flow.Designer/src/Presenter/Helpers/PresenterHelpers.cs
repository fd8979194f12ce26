using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Designer.Presenter.Helpers
{
    public static class PresenterHelpers
    {
        /// <summary>The active machine users, which scheduled and linked workflows can run as.</summary>
        public static async Task<IEnumerable<SharedUserProfile>> GetMachineUsers(this CoreOperationBasePresenter presenter)
        {
            var users = await presenter.AdminSession.BasicAdminSession.GetUserProfiles();
            return (users ?? Enumerable.Empty<SharedUserProfile>()).Where(u => u.Type == SharedUserType.Machine && u.Active).ToList();
        }
    }
}

namespace ElbeRix.Flow.Designer.Presenter.Helpers
{
    using System;
    using Aga.Controls.Tree;
    using ElbeRix.Flow.Designer.Model.Nodes;

    public static class TreeNodeHelpers
    {
        /// <summary>True for the tree row of an application package's settings node.</summary>
        public static bool IsApplicationPackagePackageSetting(this TreeNodeAdv node) => node?.Tag is ServerApplicationPackageTreeNode;

        /// <summary>The package the node lies in; empty outside application packages.</summary>
        public static Guid ApplicationPackageIdOrEmpty(this Node node)
        {
            for (var current = node; current != null; current = current.Parent)
            {
                if (current is ServerApplicationPackageFolderTreeNode packageFolder)
                    return packageFolder.ApplicationPackageIdentifier;
            }
            return Guid.Empty;
        }
    }
}
