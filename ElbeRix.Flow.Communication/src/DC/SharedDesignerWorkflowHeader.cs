/*
 * Carries a workflow's header for the designer side: identity and version Guids, seed settings,
 * start roles, lane and start flags, schema variable names, input and output kinds, and connector
 * instances for run time and for seeding. The empty constructor leaves every property at its
 * default so a caller or serialiser can fill them through setters. The long constructor assigns
 * each argument to its matching property in one step. No member checks or derives anything, so
 * keeping flags, lists and Guids consistent is up to whoever builds the object.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedDesignerWorkflowHeader
    {
        public Guid ApplicationPackageId { get; set; }
        public bool CanBeStartedWithoutParameters { get; set; }
        public bool HasSwimlanes { get; set; }
        public Guid Identity { get; set; }
        public string OutputVariableCollectionSchemaVariable { get; set; }
        public SharedPredefinedWorkflowInput PredefinedWorkflowInput { get; set; }
        /// <summary>
        /// Run-time and seed connector instances are kept in separate sequences, and either can be
        /// null after the empty constructor.
        /// </summary>
        public IEnumerable<SharedConnectorInstance> RunTimeConnectorInstances { get; set; }
        public IEnumerable<SharedConnectorInstance> SeedConnectorInstances { get; set; }
        public string SeedKeyName { get; set; }
        public string StartParametersSchemaVariable { get; set; }
        public bool UseSQLiteTables { get; set; }
        public Guid Version { get; set; }
        public string WorkflowName { get; set; }
        public SharedDesignerWorkflowHeader()
        {
        }

        /// <summary>
        /// Arguments are positional, and neighbours often share a type (several Guids, strings and
        /// bools in a row), so two swapped arguments still compile. Lists and sequences are stored
        /// by reference and not copied, so later changes the caller makes to them show through
        /// here.
        /// </summary>
        public SharedDesignerWorkflowHeader(Guid identity, Guid version, Guid seedWorkflowVersion, string seedKeyName, List<string> rolesWhichCanStartWorkflow,
            bool hasSwimlanes, bool canBeStartedWithoutParameters, List<Guid> suitcaseVersionIdentifiers, bool startsInOfflineLane, bool startsInMachineLane,
            string workflowName, string startParametersSchemaVariable, string outputVariableCollectionSchemaVariable, SharedPredefinedWorkflowInput predefinedWorkflowInput,
            SharedWorkflowOutputType workflowOutputType, bool useSQLiteTables, Guid applicationPackageId,
            IEnumerable<SharedConnectorInstance> runTimeConnectorInstances, IEnumerable<SharedConnectorInstance> seedConnectorInstances)
        {
            Identity = identity;
            Version = version;
            // The only argument stored under a different name: seedWorkflowVersion becomes
            // SeedWorkflowVersionOrEmpty.
            SeedWorkflowVersionOrEmpty = seedWorkflowVersion;
            SeedKeyName = seedKeyName;
            RolesWhichCanStartWorkflow = rolesWhichCanStartWorkflow;
            HasSwimlanes = hasSwimlanes;
            CanBeStartedWithoutParameters = canBeStartedWithoutParameters;
            SuitcaseVersionIdentifiers = suitcaseVersionIdentifiers;
            StartsInOfflineLane = startsInOfflineLane;
            StartsInMachineLane = startsInMachineLane;
            WorkflowName = workflowName;
            StartParametersSchemaVariable = startParametersSchemaVariable;
            OutputVariableCollectionSchemaVariable = outputVariableCollectionSchemaVariable;
            PredefinedWorkflowInput = predefinedWorkflowInput;
            WorkflowOutputType = workflowOutputType;
            UseSQLiteTables = useSQLiteTables;
            ApplicationPackageId = applicationPackageId;
            RunTimeConnectorInstances = runTimeConnectorInstances;
            SeedConnectorInstances = seedConnectorInstances;
        }

        /// <summary>
        /// These are declared after the constructors but the long constructor sets them like the
        /// others; the empty one leaves Guid.Empty, null, false and the None output type.
        /// </summary>
        public Guid SeedWorkflowVersionOrEmpty { get; set; }
        public List<string> RolesWhichCanStartWorkflow { get; set; }
        public List<Guid> SuitcaseVersionIdentifiers { get; set; }
        public bool StartsInOfflineLane { get; set; }
        public bool StartsInMachineLane { get; set; }
        public SharedWorkflowOutputType WorkflowOutputType { get; set; }
    }
}
