/*
 * Answers per-step questions for workflow analysis: which root variables a step reads, taken from
 * the usedVariablesPerStep map, and which problems a canvas item's step configuration reports
 * against that item's variable space.
 */
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Properties;
using ElbeRix.Flow.Designer.Compilation;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Rules;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Analysis;
using ElbeRix.Flow.Engine.Model.Variables;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.Analysis
{
	internal partial class WorkflowAnalysis : ICanAnalyzeWorkflowStepVariableUsages
	{
		public IEnumerable<string> GetRequiredRootVariables(WorkflowStep step)
		{
			List<string> value;
			IEnumerable<string> result;
			// A step missing from the map yields an empty sequence rather than null, so callers
			// can enumerate the result without checking it.
			if (!usedVariablesPerStep.TryGetValue(step, out value))
			{
				result = Enumerable.Empty<string>();
			}
			else
			{
				result = value;
			}
			return result;
		}

		private async Task<IEnumerable<WorkflowProblem>> InvestigateProblemsAsync(ImageItem item)
		{
			// The variable space is awaited before the problem search starts, and ToListAsync
			// collects every reported problem into one list before returning.
			return await item.GetStepConfigurationOrNull().FindProblemsAsync(item, await GetVariableSpace(item), connectorProvider, versionContexts).ToListAsync();
		}
	}
}
