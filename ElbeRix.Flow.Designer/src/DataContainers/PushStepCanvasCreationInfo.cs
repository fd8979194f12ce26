/*
 * Carries a version identifier and a flag telling whether creation failed.
 */
using System;

namespace ElbeRix.Flow.Designer.DataContainers
{
    public class PushStepCanvasCreationInfo
    {
        public Guid VersionIdentifier { get; set; }
        public bool IsCreationFailed { get; set; }
    }
}
