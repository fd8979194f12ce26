/*
 * Serializable pair of a source path and the name it is published under.
 */
using System;

namespace ElbeRix.Flow.Designer.WorkflowConfiguration
{
    [Serializable]
    public class PublicVariableDefinition
    {
        public string SourcePath { get; set; }
        public string Name { get; set; }
    }
}
