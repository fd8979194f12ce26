using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.Interfaces
{
    /// <summary>Names a plug-in; the code is the [Plugin].[Code] its install writes.</summary>
    public interface IPluginManifest
    {
        string Code { get; }

        string Description { get; }
    }

    public interface IInstallable
    {
        /// <summary>Writes the plug-in's rows into the portal database; an empty list or null means success.</summary>
        IList<IError> Install();
    }

    /// <summary>The texts of a portlet that can be translated, keyed "{code}-{field}".</summary>
    public interface ITranslatable
    {
        IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int id);

        /// <summary>Gives a copied portlet new codes; returns old code to new code.</summary>
        IReadOnlyDictionary<string, string> SetNewObjectIdsForPortletProperties(int portletId);
    }

    /// <summary>What a portlet refers to outside itself, reported on export and rewritten on import.</summary>
    public interface IChangeable
    {
        void SetNewQueryIdsForPortletProperties(int portletId, IReadOnlyDictionary<Guid, Guid> mappings);

        void SetNewWorkflowIds(int portletId, IReadOnlyDictionary<Guid, Workflow> mappings);

        IReadOnlyDictionary<Guid, Workflow> GetAssociatedWorkflows(int id);

        IReadOnlyList<string> GetAssociatedListOfValues(int id);

        void SetNewPortletIds(int portletId, Dictionary<int, int> portletIdsDictionary);
    }

    public interface IConfigurable
    {
        /// <summary>The configuration a new portlet of this plug-in starts with.</summary>
        string GetEmptyConfigurationObject();

        void ValidateModel(int id);
    }

    /// <summary>A plug-in's package: the portal installs it and calls it when portlets are exported, imported or copied.</summary>
    public interface IPluginPackage : IPluginManifest, IInstallable, ITranslatable, IChangeable, IConfigurable
    {
    }

    public interface IError
    {
        string Message { get; }
    }

    /// <summary>One upgrade step of a plug-in; the portal runs the steps in the order of their versions.</summary>
    public interface IMigration
    {
        Version MigrationVersion { get; }

        void Execute();
    }

    /// <summary>A workflow a portlet refers to, with the role it plays there.</summary>
    public class Workflow
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string RootElementName { get; set; }

        public WorkflowType WorkflowType { get; set; }
    }

    public enum WorkflowType
    {
        Custom,
        DoubleClick,
        Application,
        Crud,
        DropTask,
        CreateTask,
        CreateDependency,
        DeleteDependency,
        DropMarker,
        CreateNewMarker,
        OverlayDataSource
    }
}
