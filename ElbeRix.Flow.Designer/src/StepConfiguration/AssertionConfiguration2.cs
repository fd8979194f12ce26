/*
 * Holds the settings of an assertion step: an error message kept in several languages and a
 * nullable collection of flow rules. The step never declares output variables. Problem analysis
 * covers the message template first and then the rules. Text search tries each rule's flow-script
 * form before the message. Only InitializeAllMultilanguageStrings creates ErrorMessage here, so
 * until it or the setter assigns one, the message is null.
 */
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Languages;
using ElbeRix.Flow.Designer.Rules;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;
using ElbeRix.Framework.Search;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Designer.StepConfiguration
{
    [Serializable()]
    public class AssertionConfiguration2 :
        IStepConfiguration, IMultilanguageStringOwner
    {
        public DesignerLocalizedString ErrorMessage { get; set; }

        public FlowRuleCollection? Rules { get; set; }

        public ValueTask<WorkflowVariableCollection> GetOutput(ImageItem step, IVariableSpace variableSpace, IConnectorProvider connectorProvider)
        {
            // Flow Assertion does not declare return variables to itself, so return empty
            return new ValueTask<WorkflowVariableCollection>(WorkflowVariableCollection.Empty());
        }
        
        /// <summary>
        /// Yields exactly one entry, the error message, so language setup that walks this list
        /// touches only that string and none of the rule text.
        /// </summary>
        public IEnumerable<DesignerLocalizedString> AllMultilanguageStrings
        {
            get
            {
                yield return ErrorMessage;
            }
        }

        /// <summary>
        /// Builds a new message for the given languages when none exists yet; otherwise it keeps
        /// the existing object and passes it the new language list through SetLanguages.
        /// </summary>
        public void InitializeAllMultilanguageStrings(IEnumerable<string> languages)
        {
            if (ErrorMessage == null)
            {
                ErrorMessage = new DesignerLocalizedString(languages);
            }
            else
            {
                ErrorMessage.SetLanguages(languages);
            }
        }

        public async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(
            ImageItem step,
            IVariableSpace variableSpace,
            IConnectorProvider connectorProvider,
            IDictionary<Guid, VersionDependencyAnalysisContext> versionContexts)
        {
            // Message problems and rule problems form one concatenated stream, message first, and
            // each problem is yielded as soon as it is produced.
            await foreach (var p in TemplateStringAnalysis.FindProblemsAsync(ErrorMessage, variableSpace, step)
                               .Concat(Rules.FindProblemsAsync(variableSpace, step)))
            {
                yield return p;
            }
        }
        
        public bool SearchForText(SearchCondition searchTerm, out SearchMatch? matchingText)
        {
            // Rules are matched through their flow-script expression text, so the search term has
            // to match that rendered form; the first matching rule ends the search.
            foreach (var rule in this.Rules.Rules)
            {
                if (WorkflowSearch.TryMatchString(rule.ToFlowScriptExpression(), searchTerm, out matchingText))
                    return true;
            }

            // The error message is only checked after no rule matched.
            if (DesignerWorkflowSearch.TryMatchString(ErrorMessage, searchTerm, out matchingText))
                return true;

            // With no match anywhere, the out value is reset to null so callers never see a
            // partial match from an earlier attempt.
            matchingText = null;
            return false;
        }
    }
}
