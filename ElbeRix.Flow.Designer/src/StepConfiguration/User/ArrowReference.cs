/*
 * Serializable reference that identifies an arrow by its string identifier.
 */
using System;
using ElbeRix.Flow.Designer.CanvasItems;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    [Serializable]
    public class ArrowReference
    {
        public string ArrowId { get; set; }
    }
}
