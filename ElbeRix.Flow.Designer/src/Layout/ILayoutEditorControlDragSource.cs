/*
 * Gives the layout editor an instruction for dragged data by its id, and a unique name for each
 * variable type.
 */
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Designer.Layout
{
    public interface ILayoutEditorControlDragSource
    {
        InstructionBase InstructionForDragData(string dataId);
        string GetUniqueName(WorkflowVariable.VariableType type);
    }
}
