/*
 * Configuration tied to a specific version: it holds the version identifier, tooltip, output
 * record and output variables. UpdateConfiguration replaces these together with input variables
 * and a machine-dependency flag.
 */
using ElbeRix.Flow.Designer.Data;
using System;

namespace ElbeRix.Flow.Designer.StepConfiguration
{
    public interface IVersionDependency
    {
        string OutputRecord { get; set; }
        SerializableWorkflowVariableCollection OutputVariableCollection { get; set; }
        Guid VersionIdentifier { get; set; }
        string Tooltip { get; set; }
        void UpdateConfiguration(Guid versionIdentifier, string tooltip, SerializableWorkflowVariableCollection output, SerializableWorkflowVariableCollection input, bool isMachineDependency);
    }
}
