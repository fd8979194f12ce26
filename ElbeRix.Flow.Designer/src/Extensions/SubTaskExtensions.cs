using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Designer.Extensions
{
    public static class SubTaskExtensions
    {
        /// <summary>The blurbs as engine templates; blurbs without any text are left out.</summary>
        public static List<BlurbTemplate> ToBlurbTemplateList(this IEnumerable<SubTaskItemBlurb> blurbs) =>
            (blurbs ?? Enumerable.Empty<SubTaskItemBlurb>())
                .Where(b => !b.Title.IsAllEmptyText() || !b.Value.IsAllEmptyText())
                .Select(b => new BlurbTemplate(b.Title.ToLocalizedTemplateString(), b.Value.ToLocalizedTemplateString()))
                .ToList();

        /// <summary>The variables the blurbs shown before a sub-task runs can use: a check list's rows (its source table's columns), then those around it.</summary>
        public static IVariableSpace PreBlurbsVariableSpace(this ISubTaskItem subTaskItem, IVariableSpace outerSpace)
        {
            var outer = outerSpace ?? WorkflowVariableCollection.Empty();
            var source = (subTaskItem as CheckListSubTask)?.Source?.VariableUsage;
            var table = source != null && outer.CanResolve(source) ? source.ResolveVariable(outer) as TableVariable : null;
            return table == null ? outer : outer.Chain(table.ToVariableSubspace());
        }

        /// <summary>The variables the blurbs shown after a sub-task ran can use: its output variables, then those around it.</summary>
        public static IVariableSpace PostBlurbsVariableSpace(this ISubTaskItem subTaskItem, IVariableSpace outerSpace) => subTaskItem.PillsVariableSpace(outerSpace);

        /// <summary>The variables a sub-task's pills can show: the sub-task's output variables, then those around it.</summary>
        public static IVariableSpace PillsVariableSpace(this ISubTaskItem subTaskItem, IVariableSpace outerSpace) =>
            (outerSpace ?? WorkflowVariableCollection.Empty()).Chain(subTaskItem.OutputVariableCollection?.WorkflowVariableCollection ?? WorkflowVariableCollection.Empty());
    }
}
