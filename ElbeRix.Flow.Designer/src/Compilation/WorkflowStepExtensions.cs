/*
 * Adds lookup and wiring helpers for workflow steps. ConnectSingleTarget chooses the connection
 * call by the step's runtime type, checking single-connection, user, decision, split and analysis
 * steps in that order and stopping at the first match. A step of none of these types is left
 * unconnected.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.Canvas;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Designer.Compilation {
	
	static class WorkflowStepExtensions {
		public static IEnumerable<Connection> IncomingConnections(this WorkflowStep step) {
			// Scans the connections of every step in the workflow, so the cost grows with the
			// whole workflow, not with this step.
			return step.Workflow.AllSteps.SelectMany(s => s.AllConnections).Where(c => c.Target == step);
		}

		public static Connection FindConnectionOrNull(this WorkflowStep step, WorkflowStep target) {
			return step.AllConnections.FirstOrDefault(c => c.Target == target);
		}

		public static void ConnectSingleTarget(this WorkflowStep step, WorkflowStep target, ConnectableItem.Connection connection, int parallelity, bool isIncluded) {
			if (step is SingleConnectionStep singleConnectionStep) {
				singleConnectionStep.Connect(target, isIncluded);
				return;
			}

			if (step is UserStep userStep) {
				// A null connection, or an arrow tag that is not an exit configuration, leaves the
				// text and condition null and both flags false.
				var exit = connection?.Arrow.Tag as UserStepExitConfiguration;
				var isDefault = exit?.IsDefault ?? false;
				var isAlwaysEnabled = exit?.IsAlwaysEnabled ?? false;
				userStep.Connect(target, exit?.Text.ToLocalizedTemplateString(), exit?.Condition, isDefault, isAlwaysEnabled);
				return;
			}

			if (step is DecisionStep decisionStep) {
				decisionStep.ConnectFallback(target);
				return;
			}

			if (step is SplitStep split) {
				// A target in no lane, or in the split's own lane, continues the split's flow; a
				// target in any other lane is spawned.
				if (connection.TargetSwimlane == null || connection.TargetSwimlane.Identifier == split.Lane.Identity) {
					split.ContinuationConnectionOrNull = Connection.To(target);
				} else {
					split.ConnectSpawn(target);
				}

				return;
			}

			if (step is AnalysisStep analysisStep) {
				analysisStep.Connections.Add(new AnalysisStepConnection(target, parallelity));
			}
		}
	}
}
