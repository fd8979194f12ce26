/*
 * A sub task that refers to a version by identifier. It carries an icon, output variable names and
 * collection, start parameters and variable mappings. GetTextLabel gives its label for a supplied
 * default language code.
 */
using ElbeRix.Flow.Designer.Presenter;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    public interface ISubTaskItem
    {
        Guid VersionIdentifier { get; set; }
        string IconString{ get; set; }
        List<string> WorkflowOutputVariables { get; set; }
        SerializableWorkflowVariableCollection OutputVariableCollection { get; set; }
        SerializableWorkflowVariableCollection StartParameters { get; set; }
        SerializableVariableMappingCollection VariableMappings { get; set; }
        string GetTextLabel(string defaultLanguageCode);
    }
}
