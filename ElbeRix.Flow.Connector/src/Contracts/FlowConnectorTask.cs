using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Search;

namespace ElbeRix.Flow.Connector
{
    /// <summary>
    /// Shared helpers of connector tasks whose settings are template strings ("text {variable}"):
    /// the variables the templates use become the task's parameters.
    /// </summary>
    public abstract class FlowConnectorTask
    {
        public virtual string DesignerDescription => GetType().Name;

        public virtual IAuthorizationRequirements GetTaskAuthorizationRequirements(IAuthorizationConfiguration configuration = null)
        {
            return null;
        }

        /// <summary>
        /// One parameter per variable the templates use, named like the variable and valued "{variable}".
        /// With ignoreErrors a template that does not resolve is skipped (FindErrors reports it).
        /// </summary>
        protected async Task<IEnumerable<TaskParameterTemplate>> GetParameterTemplates(IEnumerable<TemplateString> templates, IVariableSpace variableSpace, bool ignoreErrors = false)
        {
            var names = new List<string>();
            foreach (var template in templates.Where(t => t != null))
            {
                try
                {
                    names.AddRange((await template.TryGetResolvedVariablesOrEmpty(variableSpace)).Select(v => new VariableUsage(v.Type, v.Name).ToString()));
                }
                catch (Exception) when (ignoreErrors)
                {
                }
            }

            return names.Distinct().Select(n => new TaskParameterTemplate(n, TemplateString.Parse("{" + n + "}"))).ToList();
        }

        /// <summary>A blocking error for every template whose expressions do not check.</summary>
        protected IEnumerable<TaskConfigurationError> FindErrors(IEnumerable<TemplateString> templates, IVariableSpace variableSpace)
        {
            var errors = new List<TaskConfigurationError>();
            foreach (var template in templates.Where(t => t != null))
            {
                try
                {
                    Task.Run(async () => await template.CheckExpressionsForTrinketOutput(variableSpace)).GetAwaiter().GetResult();
                }
                catch (Exception ex)
                {
                    errors.Add(new TaskConfigurationError("Expression Error: " + ex.Message, true, null));
                }
            }

            return errors;
        }

        /// <summary>Searches the texts of the given templates in order and returns the first match.</summary>
        protected bool TrySearch(IEnumerable<TemplateString> templates, SearchCondition searchCondition, out SearchMatch searchMatch)
        {
            foreach (var template in templates.Where(t => t != null))
            {
                if (WorkflowSearch.TryMatchString(template.Text, searchCondition, out searchMatch))
                {
                    return true;
                }
            }

            searchMatch = null;
            return false;
        }
    }
}
