/*
 * Models a verb sub-task inside a user step of a workflow designer. It holds the title, pills,
 * icon, run setting, variable mappings and output variables as editable, serializable properties.
 * The Template getter turns this state into an engine VerbSubTaskTemplate, and GetYieldedVariables
 * exposes the outputs as a table variable named by Target for later steps. SearchForText and
 * FindProblemsAsync both inspect the title first, then the pills, then defer to the base
 * instruction, so search and validation cover the same text fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using ElbeRix.Framework;
using ElbeRix.Framework.Search;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Extensions;
using ElbeRix.Flow.Designer.Search;
using System.Threading.Tasks;
using static ElbeRix.Framework.Util.Monads;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    [Serializable]
    [FriendlyName("Verb Sub-Task")]
    [HelpKeyword("flow-studio/applications/workflow/user-step/verb-sub-task")]
    public class VerbSubTaskItem : InputInstructionBase, ISubTaskItem
    {
        /// <summary>
        /// Target value assigned by the parameterless constructor, so a newly created sub-task
        /// already has a named output table.
        /// </summary>
        public const String DEFAULT_UPGRADED_TARGET_NAME = "DefaultTargetName";

        public VerbSubTaskItem()
        {
            this.Target = DEFAULT_UPGRADED_TARGET_NAME;
        }

        [UnlocalizedCategory("\t\tAppearance")]
        public DesignerLocalizedString Title { get; set; } = new DesignerLocalizedString();

        [Browsable(false)]
        public SerializableVariableMappingCollection VariableMappings { get; set; } = new SerializableVariableMappingCollection();

        [Browsable(false)]
        public List<String> WorkflowOutputVariables { get; set; } = new List<string>();

        [Browsable(false)]
        public SerializableWorkflowVariableCollection OutputVariableCollection { get; set; } = new SerializableWorkflowVariableCollection();

        [Browsable(false)]
        public SerializableWorkflowVariableCollection StartParameters { get; set; } = new SerializableWorkflowVariableCollection();

        [Browsable(false)]
        public Guid VersionIdentifier { get; set; }

        [UnlocalizedCategory("\tConfiguration")]
        public List<DesignerLocalizedString> Pills { get; set; } = new List<DesignerLocalizedString>();

        /// <summary>
        /// Gets how many columns to span in Workflow Design view panel.
        /// </summary>
        public override int WantedColumnSpan => 4;

        [Browsable(false)]
        public List<Guid> SubTaskDependencies { get; set; }

        [UnlocalizedCategory("\t\tAppearance")]
        [FriendlyName("Icon")]
        public String IconString { get; set; }

        [UnlocalizedCategory("\tConfiguration")]
        [FriendlyName("Allow Multiple Runs")]
        public bool AllowMultipleInvokes { get; set; }

        /// <summary>
        /// A new template is built on every read from the current property values. Title and pills
        /// become localized template strings. Pills for which IsAllEmptyText is true are left out,
        /// and the rest keep their list order. The wrapped WorkflowVariableCollection and
        /// VariableMappingCollection are passed in rather than their serializable holders.
        /// </summary>
        public ElbeRix.Flow.Engine.Model.UI.VerbSubTaskTemplate Template
        {
            get
            {
                return new ElbeRix.Flow.Engine.Model.UI.VerbSubTaskTemplate(this.Title.ToLocalizedTemplateString(),
                                                                             this.VersionIdentifier,
                                                                             this.Target,
                                                                             this.OutputVariableCollection.WorkflowVariableCollection,
                                                                             this.IconString,
                                                                             this.AllowMultipleInvokes,
                                                                             this.VariableMappings.VariableMappingCollection,
                                                                             this.Pills.Where(b => !b.IsAllEmptyText()).Select(p => p.ToLocalizedTemplateString()));
            }
        }

        /// <summary>
        /// Declared as Table to agree with GetYieldedVariables, which publishes Target as a
        /// TableVariable.
        /// </summary>
        internal override WorkflowVariable.VariableType TargetType
            => WorkflowVariable.VariableType.Table;

        internal override IAsyncEnumerable<WorkflowVariable> GetYieldedVariables(IVariableSpace variableSpace)
        {
            // A null output collection yields no variables instead of throwing. Otherwise exactly
            // one table variable is produced, named by Target and built from the output
            // collection's variables.
            if (this.OutputVariableCollection == null)
            {
                return AsyncEnumerable.Empty<WorkflowVariable>();
            }

            return Yield(new TableVariable(this.Target, this.OutputVariableCollection.WorkflowVariableCollection)).ToAsyncEnumerable();
        }

        /// <summary>
        /// Get the text label for the currently configured task.
        /// </summary>
        /// <param name="defaultLanguageCode">Default language code.</param>
        /// <returns>Text label or empty text.</returns>
        public string GetTextLabel(string defaultLanguageCode)
        {
            // Prefers the title in the given language and falls back to the first stored string of
            // any language. For example, a title with only a German string still labels the task
            // when the default code is English.
            var test = this.Title.GetLanguageStringOrNull(defaultLanguageCode)
                ?? this.Title.Strings.FirstOrDefault();

            // With no strings at all the label is an empty string rather than null. GetCleanText
            // is applied to whichever string was chosen.
            return test == null
                ? string.Empty
                : test.GetCleanText();
        }

        /// <summary>
        /// Looks for search term inside the sub process button.
        /// </summary>
        public override bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
        {
            // The title is checked before the pills, and the pills before the base fields. The
            // first hit returns at once, so matchingText describes only that first match.
            if (DesignerWorkflowSearch.TryMatchString(Title, searchTerm, out matchingText))
            {
                return true;
            }

            foreach (var pill in Pills)
            {
                if (DesignerWorkflowSearch.TryMatchString(pill, searchTerm, out matchingText))
                {
                    return true;
                }
            }

            return base.SearchForText(searchTerm, out matchingText);
        }

        public override async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, ImageItem parent)
        {
            // Title problems are rewrapped as instruction problems tagged with the Title property
            // name.
            await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(this.Title, variableSpace, parent))
            {
                yield return problem.ToInstructionProblem(this, "Title");
            }

            // Pills are skipped when null. Each pill is analysed against PillsVariableSpace built
            // from the given space, not against the raw space. Its problems are yielded as they
            // come, without the instruction wrapping used for the title.
            if (this.Pills != null)
            {
                await foreach (var problem in this.Pills.ToAsyncEnumerable().SelectMany(x => TemplateStringAnalysis.FindProblemsAsync(x, this.PillsVariableSpace(variableSpace), parent)))
                {
                    yield return problem;
                }
            }

            // Base instruction problems come last, after all title and pill problems.
            await foreach (var problem in base.FindProblemsAsync(variableSpace, parent))
            {
                yield return problem;
            }
        }
    }
}
