/*
 * Holds the settings for moving a workflow into a new swimlane: the task name, an optional group
 * push notification, and user and role override expressions. Parameters exposes the two override
 * expressions by name, with null mapped to an empty string. CreateSwitchVariableSpace chains a
 * collection named "previousSwimlaneUser" in front of a given variable space. FindProblemsAsync
 * joins the analyses of all four strings into one lazy sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Designer.StepConfiguration.User;

[Serializable]
public class SwimlaneSwitchConfiguration
{
    public bool SendGroupPushNotifications { get; set; }
    public DesignerLocalizedString GroupPushNotification { get; set; }
    public DesignerLocalizedString TaskName { get; set; }
    public string UserOverrideExpression { get; set; }
    public string RoleOverrideExpression { get; set; }

    /// <summary>The switch's expressions by name (the new lane's perspective is the user override), for the analysis.</summary>
    [System.Xml.Serialization.XmlIgnore]
    public IReadOnlyDictionary<string, string> Parameters => new Dictionary<string, string>
    {
        [SequenceArrowPresenter.NewSwimlanePerspectiveParameterName] = UserOverrideExpression ?? string.Empty,
        ["RoleOverride"] = RoleOverrideExpression ?? string.Empty
    };

    /// <summary>
    /// Builds a space that adds a "previousSwimlaneUser" collection ahead of the outer one passed
    /// in.
    /// </summary>
    public static IVariableSpace CreateSwitchVariableSpace(IVariableSpace outer) =>
        new ChainedVariableSpace(new WorkflowVariableCollection("previousSwimlaneUser"), outer);

    public IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(ImageItem step, IVariableSpace variableSpace)
    {
        // None of these sequences is enumerated here. The analysis runs only when the caller
        // iterates the combined result.
        var nameProblems = TemplateStringAnalysis.FindProblemsAsync(TaskName, variableSpace, step);

        // The notification text is analysed whether or not SendGroupPushNotifications is set.
        var pushNotificationProblems = TemplateStringAnalysis.FindProblemsAsync(GroupPushNotification, variableSpace, step);

        // An override that parses as exactly one expression is checked as a bare expression.
        // Anything else, such as literal text mixed with expressions, is checked as a template
        // string.
        var parsedUserOverrideExpression = TemplateString.Parse(UserOverrideExpression);
        var userOverrideProblems = parsedUserOverrideExpression.IsSingleExpression ?
            TemplateStringAnalysis.FindExpressionProblemsAsync(parsedUserOverrideExpression.GetSingleExpression(), variableSpace, step) :
            TemplateStringAnalysis.FindProblemsAsync(parsedUserOverrideExpression, variableSpace, step);

        var parsedRoleOverrideExpression = TemplateString.Parse(RoleOverrideExpression);
        var roleOverrideProblems = parsedRoleOverrideExpression.IsSingleExpression ?
            TemplateStringAnalysis.FindExpressionProblemsAsync(parsedRoleOverrideExpression.GetSingleExpression(), variableSpace, step) :
            TemplateStringAnalysis.FindProblemsAsync(parsedRoleOverrideExpression, variableSpace, step);

        // Concat keeps the order fixed: name, push notification, user override, then role
        // override.
        return nameProblems.Concat(pushNotificationProblems).Concat(userOverrideProblems).Concat(roleOverrideProblems);
    }
}
