using System;
using Aga.Controls.Tree;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Designer.Model.Nodes;

namespace ElbeRix.Flow.Designer.Presenter.Extensions
{
    public static class NodeExtensions
    {
        /// <summary>True for the settings node of an application package.</summary>
        public static bool IsApplicationPackageSettings(this Node node) => node is ServerApplicationPackageTreeNode;

        /// <summary>The user editing the object when that is someone other than <paramref name="login"/>; else null.</summary>
        public static string LockedByOtherUserOrNull(this SharedFlowServerObject serverObject, string login) =>
            !string.IsNullOrEmpty(serverObject.CurrentEditor) && !string.Equals(serverObject.CurrentEditor, login, StringComparison.OrdinalIgnoreCase)
                ? serverObject.CurrentEditor
                : null;
    }
}
