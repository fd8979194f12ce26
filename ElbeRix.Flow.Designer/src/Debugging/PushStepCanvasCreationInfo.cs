using System;

namespace ElbeRix.Flow.Designer.Debugging
{
    /// <summary>The canvas tab the debugger waits for while a push step opens its workflow, and whether opening it failed.</summary>
    public class PushStepCanvasCreationInfo
    {
        public Guid VersionIdentifier { get; set; }

        public bool IsCreationFailed { get; set; }
    }
}
