/*
 * Holds a timer step's time span as plain text, which the tooltip asks for in HH:MM:SS format.
 */
using ElbeRix.Framework;
using System;
using ElbeRix.Flow.Designer.Forms;
using ElbeRix.Flow.Designer.Util;

namespace ElbeRix.Flow.Designer.StepConfiguration
{
    [Serializable]
    public class TimerEventConfiguration
    {
        [FriendlyName("Time Span")]
        [ToolTipText("Time span in HH:MM:SS format")]
        public string TimeSpan { get; set; }
    }
}
