/*
 * Holds a settable callback that runs a subworkflow for a check-list subtask errand and reports a
 * boolean result.
 */
using System.Threading.Tasks;
using RT = ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Designer.DebugClient
{
    public class DebugExecutionHandlers
    {
        public System.Func<RT.SubTask, RT.CheckListSubTaskErrand, Task<bool>> RunSubworkflow { get; set; }
    }
}
