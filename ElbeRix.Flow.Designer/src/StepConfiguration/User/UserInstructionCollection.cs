/*
 * Holds the settings of a user-facing step: its instructions, layout, pin, auto-forward and back
 * options, background colour and an optional souvenir section. FindProblemsAsync checks the step
 * in a fixed order: pin rules, duplicate input targets, the auto-forward template, each
 * instruction's own checks, and finally the souvenir strings. The souvenir strings are checked
 * against a variable space extended with the variables this step's own inputs produce. GetOutput
 * returns the input instructions' variables unless the step is pinned, and SearchForText stops at
 * the first match it finds.
 */
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Search;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Connector.Designer;

using ElbeRix.Framework.Util;
namespace ElbeRix.Flow.Designer.StepConfiguration.User {
	[Serializable]
	public class UserInstructionCollection : IStepConfiguration {

		public InstructionBase[] Instructions { get; set; }

		public int[][] Layout { get; set; }

		public bool IsPinned { get; set; }

		public string IconStringName { get; set; }

		public bool AllowReloading { get; set; }

		public bool AllowAutoForward { get; set; }

        public AutoForwardDelay AutoForwardDelay { get; set; }

        public string AutoForwardTemplate { get; set; }

		public bool PreventUserBack { get; set; }

		public string BackgroundColor { get; set; }

		private int backgroundColorIndex = -1;

		/// <summary>
		/// A value of -1 means unset. While it is unset and a BackgroundColor hex code exists, each
		/// read looks the index up in the default theme, so a configuration holding only a hex code
		/// still yields an index. Setting -1 again restores that lookup.
		/// </summary>
		public int BackgroundColorIndex {
			get {
				if (backgroundColorIndex == -1 && !string.IsNullOrEmpty(BackgroundColor)) {
					return SharedTheme.DefaultTheme.IndexForHexCodeOrDefault(BackgroundColor);
				}
				return backgroundColorIndex;
			}
			set {
				backgroundColorIndex = value;
			}
		}

		public UserStepSouvenirConfiguration SouvenirConfiguration { get; set; }
		/// <inheritdoc />
		public async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(ImageItem step, IVariableSpace variableSpace,
			IConnectorProvider connectorProvider,
			IDictionary<Guid, VersionDependencyAnalysisContext> versionContexts) {
			if (IsPinned && step.OutboundConnections.Count() > 1) {
				yield return WorkflowProblem.Blocker("A pinned step can only have one outgoing arrow.", step);
			}

			if (IsPinned && Instructions.Any(i => !i.IsReadOnly)) {
				yield return WorkflowProblem.Blocker("A pinned step can only contain read-only items.", step);
			}

			// Only input instructions are compared, by Target. Targets a, b, a give one blocker,
			// however many repeats there are.
			if (HasDuplicatedVariableName(Instructions.OfType<InputInstructionBase>())) {
				yield return WorkflowProblem.Blocker("Variable name was used more than once.", step);
			}

			// This calls the two-parameter overload, which checks only the auto-forward template.
			await foreach (var workflowProblem in FindProblemsAsync(step, variableSpace)) {
				yield return workflowProblem;
			}

			await foreach (var workflowProblem in Instructions.ToAsyncEnumerable()
				.SelectMany(i => i.FindProblemsAsync(variableSpace, step))) {
				yield return workflowProblem;
			}

			// Without a souvenir there is nothing left to check, so the extended variable space is
			// never built.
			if (SouvenirConfiguration is null) yield break;

			// Souvenir titles, values and text may refer to variables collected on this same step,
			// so they are checked against a space that includes them.
			var variableSpaceWithCurrentItems = await GetVariableSpaceIncludingCurrentItems(variableSpace);
			await foreach (var workflowProblem in SouvenirConfiguration.Details.ToAsyncEnumerable()
				.SelectMany(x => TemplateStringAnalysis.FindProblemsAsync(x.Title, variableSpaceWithCurrentItems,
					step))) {
				yield return workflowProblem;
			}

			await foreach (var workflowProblem in SouvenirConfiguration.Details.ToAsyncEnumerable()
				.SelectMany(x => TemplateStringAnalysis.FindProblemsAsync(x.Value, variableSpaceWithCurrentItems,
					step))) {
				yield return workflowProblem;
			}

			await foreach (var workflowProblem in TemplateStringAnalysis.FindProblemsAsync(SouvenirConfiguration.Text,
				variableSpaceWithCurrentItems, step)) {
				yield return workflowProblem;
			}
        }

        /// <inheritdoc />
        public async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(ImageItem step,
			IVariableSpace variableSpace) {
			await foreach (var workflowProblem in TemplateStringAnalysis.FindProblemsAsync(
				TemplateString.Parse(AutoForwardTemplate), variableSpace, step)) {
				yield return workflowProblem;
			}
		}

        /// <inheritdoc />
        public async ValueTask<WorkflowVariableCollection> GetOutput(ImageItem step, IVariableSpace variableSpace,
			IConnectorProvider connectorProvider) {
			// A pinned step holds only read-only items, so it contributes no variables.
			if (IsPinned) {
				return WorkflowVariableCollection.Empty();
			}

			// Distinct by Target keeps one instruction per target, so duplicated targets, already
			// reported as a blocker, are not yielded twice.
			return await WorkflowVariableCollection.Create(Instructions
				.OfType<InputInstructionBase>().Distinct(x => x.Target)
				.ToAsyncEnumerable()
				.SelectMany(i => i.GetYieldedVariables(variableSpace)));
		}

		/// <inheritdoc />
		public bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText) {
			// The search order is instructions, then souvenir, then the auto-forward template. The
			// first hit decides matchingText.
			if (Instructions != null) {
				foreach (InstructionBase current in Instructions) {
					if (current.SearchForText(searchTerm, out matchingText)) {
						return true;
					}
				}
			}

			if (SouvenirConfiguration != null
			    && SouvenirConfiguration.SearchForText(searchTerm, out matchingText)) {
				return true;
			}

			if (WorkflowSearch.TryMatchString(AutoForwardTemplate, searchTerm, out matchingText)) {
				return true;
			}

			// The out parameter must be assigned on the no-match path.
			matchingText = null;
			return false;
		}

		private static bool HasDuplicatedVariableName(IEnumerable<InputInstructionBase> input) {
			var instructions = input.Select(i => i.Target).ToList();

			// Comparing counts finds any repeat: targets a, b, a give 3 against 2, so the result
			// is true.
			return instructions.Count != instructions.Distinct().Count();
		}

		/// <summary>
		/// Creates a variable space including those produced by the input instructions
		/// </summary>
		private async ValueTask<WorkflowVariableCollection> GetVariableSpaceIncludingCurrentItems(
			IVariableSpace currentVariableSpace) {
			// Starts from the incoming space so that instructions can still resolve variables from
			// earlier steps.
			WorkflowVariableCollection newVariableSpace = new(currentVariableSpace);

			// Inputs without a target are skipped. Because newVariableSpace is passed in, each
			// instruction sees the variables added by earlier ones.
			foreach (var instruction in Instructions.OfType<InputInstructionBase>()
				.Where(i => !string.IsNullOrEmpty(i.Target))) {
				// A throwing instruction only loses its own variables, and the remaining
				// instructions still contribute theirs.
				try {
					var variablesProducedFromCurrentInstruction = instruction.GetYieldedVariables(newVariableSpace);
					await newVariableSpace.AddRangeAsync(variablesProducedFromCurrentInstruction);
				} catch (Exception) {
					// ignored
				}
			}

			return newVariableSpace;
		}
	}
}
