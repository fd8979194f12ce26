/*
 * Lists the kinds of item a workflow canvas can hold, arrows included. No values are set
 * explicitly, so each member's number is its position in the list. Inserting or reordering members
 * changes the numbers of every member after that point.
 */
using ElbeRix.Flow.Designer;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Canvas.Swimlanes.Phases;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using System.ComponentModel;
using System.ServiceModel;



namespace ElbeRix.Flow.Designer.Data
{
    public enum ItemType 
    {
        AssertTaskItem,
        DataArrow,
        DecisionTaskItem,
        AssignmentItem,
        InitialStepItem,
        MachineTaskItem,
        EventItem,
        SequenceArrow,
        UserTaskItem,
        LogPointItem,
        TableItem,
        TagItem,
        VoiceTaskItem,
        EndItem,
        ScriptTaskItem,
        SubworkflowItem,
        CheckpointItem,
        JoinTaskItem,
        IncludedWorkflowItem,
        SuitcaseItem,
        SplitTaskItem,
        LinkedworkflowItem

    }
}
