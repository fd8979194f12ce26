/*
 * Names a workflow together with its identifier and version identifier.
 */
using System;

namespace ElbeRix.Flow.Designer
{
    class WorkflowEditorTag
    {
        public string Name { get; set; }

        public Guid Identifier { get; set; }

        public Guid VersionIdentifier { get; set; }
    }
}
