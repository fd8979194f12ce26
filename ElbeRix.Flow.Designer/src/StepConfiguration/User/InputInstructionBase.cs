/*
 * Base for steps that store user input in a variable named by Target. GetYieldedVariables exposes
 * that name as one simple variable. Problem finding adds a blocker after the base class's problems
 * when the name is not valid, and InvalidConfiguration reports the same check synchronously.
 * Subclasses supply TargetType and call OnTargetTypeChanged to raise TargetTypeChanged.
 */
namespace ElbeRix.Flow.Designer.StepConfiguration.User;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CanvasItems;
using ElbeRix.Controls.PropertyGrid;
using Framework;
using Framework.Search;
using ElbeRix.Framework.Util;
using Analysis;
using Engine.Model.Variables;

[Serializable]
public abstract class InputInstructionBase : InstructionBase
{
    [UnlocalizedCategory("\t\tOutput")]
    [Description("The name of the variable created by this instruction.")]
    [FriendlyName("Target Variable")]
    public string Target { get; set; }

    /// <summary>
    /// Keeps the event's delegate field out of serialization, so subscribers are not saved with the
    /// instruction.
    /// </summary>
    [field: NonSerialized]
    public event EventHandler TargetTypeChanged;

    internal virtual IAsyncEnumerable<WorkflowVariable> GetYieldedVariables(IVariableSpace variableSpace)
    {
        // Builds the variable from Target without validating it; an invalid name is reported only
        // through FindProblems and InvalidConfiguration.
        return new SimpleVariable(Target).Yield().ToAsyncEnumerable();
    }

    /// <summary>
    /// Returns the enum's default value unless a subclass overrides it.
    /// </summary>
    internal virtual WorkflowVariable.VariableType TargetType { get { return default; } }

    protected void OnTargetTypeChanged()
    {
        // Passes null as the event arguments, so handlers must not read them.
        TargetTypeChanged?.Invoke(this, null);
    }

    public override bool IsReadOnly
    {
        get { return false; } 
    }

    public override IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, ImageItem parent)
    {
        return FindProblems(variableSpace, parent);
    }

    private async IAsyncEnumerable<WorkflowProblem> FindProblems(IVariableSpace variableSpace, ImageItem parent)
    {
        await foreach (var p in base.FindProblemsAsync(variableSpace, parent))
            yield return p;

        // A null or disallowed Target yields one blocker that is tied to the Target property.
        if (!WorkflowVariable.IsValidName(Target))
            yield return WorkflowProblem.Blocker($"The variable name '{Target}' is not allowed.", parent)
                .ToInstructionProblem(this, nameof(Target));
    }

    public virtual bool InvalidConfiguration
    {
        // Uses the same name check as FindProblems, so both always agree on whether the target is
        // valid.
        get { return !WorkflowVariable.IsValidName(Target); }
    }

    public override bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
    {
        // Target is searched with an extra true flag that the condition search does not pass.
        if (WorkflowSearch.TryMatchString(Target, searchTerm, true, out matchingText))
            return true;

        if (WorkflowSearch.TryMatchString(ConditionToHideTemplate, searchTerm, out matchingText))
            return true;

        matchingText = null;
        return false;
    }
}
