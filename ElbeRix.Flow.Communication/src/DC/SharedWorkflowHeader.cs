/*
 * Describes a workflow by identity, version and seed, display data (theme colour, icon, title,
 * description), start roles, lane and start flags, suitcase versions, allowed client types, output
 * type and run-time and seed authentication definitions. The empty constructor leaves everything
 * at its default for object initialisers, which is how
 * SharedFlowServerObjectMetaData.ToSharedWorkflowHeader builds one. The long constructor assigns
 * each argument to its matching property and checks nothing.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedWorkflowHeader
    {
        /// <summary>
        /// Separate from Icon: the constructor and ToSharedWorkflowHeader both set only Icon, so
        /// they leave this null.
        /// </summary>
        public string IconIdentifier { get; set; }
        public SharedWorkflowHeader()
        {
        }

        /// <summary>
        /// Four bools run in a row (canBeStartedWithoutParameters, startsInOfflineLane,
        /// startsInMachineLane, useSQLiteTables), and the order differs from
        /// SharedDesignerWorkflowHeader's constructor, where canBeStartedWithoutParameters comes
        /// before the suitcase identifiers. A swap still compiles.
        /// </summary>
        public SharedWorkflowHeader(Guid identity, Guid version, Guid seedWorkflowVersionOrEmpty, string seedKeyName, string themeColor, string icon,
            SharedMultilanguageString title, SharedMultilanguageString description, List<string> rolesWhichCanStartWorkflow, bool hasSwimlanes,
            IEnumerable<Guid> suitcaseVersionIdentifiers, bool canBeStartedWithoutParameters, bool startsInOfflineLane, bool startsInMachineLane,
            bool useSQLiteTables, Guid applicationPackageID, List<string> allowedClientTypes, SharedWorkflowOutputType workflowOutputType,
            List<SharedClientAuthenticationDefinition> runTimeAuthenticationDefinitions, List<SharedClientAuthenticationDefinition> seedAuthenticationDefinitions)
        {
            Identity = identity;
            Version = version;
            SeedWorkflowVersionOrEmpty = seedWorkflowVersionOrEmpty;
            SeedKeyName = seedKeyName;
            ThemeColor = themeColor;
            Icon = icon;
            Title = title;
            Description = description;
            RolesWhichCanStartWorkflow = rolesWhichCanStartWorkflow;
            HasSwimlanes = hasSwimlanes;
            // Stored as passed, so a lazy query given here runs again on each enumeration;
            // SharedDesignerWorkflowHeader keeps a List<Guid> instead.
            SuitcaseVersionIdentifiers = suitcaseVersionIdentifiers;
            CanBeStartedWithoutParameters = canBeStartedWithoutParameters;
            StartsInOfflineLane = startsInOfflineLane;
            StartsInMachineLane = startsInMachineLane;
            UseSQLiteTables = useSQLiteTables;
            ApplicationPackageID = applicationPackageID;
            AllowedClientTypes = allowedClientTypes;
            WorkflowOutputType = workflowOutputType;
            RunTimeAuthenticationDefinitions = runTimeAuthenticationDefinitions;
            SeedAuthenticationDefinitions = seedAuthenticationDefinitions;
        }

        public Guid Identity { get; set; }
        public Guid Version { get; set; }
        public Guid SeedWorkflowVersionOrEmpty { get; set; }
        public string SeedKeyName { get; set; }
        public string ThemeColor { get; set; }
        public string Icon { get; set; }
        public SharedMultilanguageString Title { get; set; }
        public SharedMultilanguageString Description { get; set; }
        public List<string> RolesWhichCanStartWorkflow { get; set; }
        public bool HasSwimlanes { get; set; }
        public IEnumerable<Guid> SuitcaseVersionIdentifiers { get; set; }
        public bool CanBeStartedWithoutParameters { get; set; }
        public bool StartsInOfflineLane { get; set; }
        public bool StartsInMachineLane { get; set; }
        public bool UseSQLiteTables { get; set; }
        /// <summary>
        /// Spelled ApplicationPackageID, while SharedDesignerWorkflowHeader and
        /// SharedFlowServerObject use ApplicationPackageId; code that copies between them by name
        /// must allow for this.
        /// </summary>
        public Guid ApplicationPackageID { get; set; }
        public List<string> AllowedClientTypes { get; set; }
        public SharedWorkflowOutputType WorkflowOutputType { get; set; }
        public List<SharedClientAuthenticationDefinition> RunTimeAuthenticationDefinitions { get; set; }
        public List<SharedClientAuthenticationDefinition> SeedAuthenticationDefinitions { get; set; }
    }
}
