/*
 * Builds the variable spaces that workflow analysis checks names against. There are three kinds:
 * the system globals from the connector provider and its custom properties, one space per swim
 * lane made from the outputs of its suitcase items, and a lookup of each step's scope analysis by
 * workflow version. Every global built here is flagged as a system variable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Analysis;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Designer.Compilation;
using ElbeRix.Flow.Designer.WorkflowConfiguration;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine;

namespace ElbeRix.Flow.Designer.Analysis
{
    internal partial class WorkflowAnalysis : ICanAnalyzeWorkflowStepVariableUsages
    {
        /// <summary>
        /// Finds the entry whose key equals the step's workflow version by a linear scan. With no
        /// match, FirstOrDefault gives the default of VariableScopeAnalysis.
        /// </summary>
        private VariableScopeAnalysis GetScopeAnalysis(WorkflowStep s)
        {
            return scopeAnalysis.Where(analysis => analysis.Key == s.Workflow.Version).Select(analysis => analysis.Value).FirstOrDefault();
        }
        
        private static IReadOnlyDictionary<Guid, IVariableSpace> CreateSwimlaneGlobals(IEnumerable<Swimlane> swimlanes)
        {
            // Keys the lanes by identifier. ToDictionary throws on two lanes with the same
            // identifier.
            return swimlanes.ToDictionary(s => s.Identifier, CreateSwimlaneGlobals);
        }        
        
        private static IVariableSpace CreateSwimlaneGlobals(Swimlane lane)
        {
            // A suitcase item counts only when its configuration exists and reports output. The
            // null-conditional check makes a null configuration skip the item rather than throw.
            return new WorkflowVariableCollection(lane.BoundedItems.OfType<SuitcaseItem>().Where(i => i.Configuration?.HasOutput == true).Select(i => i.Configuration.CreateOutput()));
        }

        private static WorkflowVariableCollection CreateGlobals(IConnectorProvider connectorProvider)
        {
            // Fixed system variables. The clientTypes record lists every WorkflowClientTypes name
            // except "WindowsCE". The systemUsers record holds the names of connector
            // configurations that require authentication, turned into keys.
            IEnumerable<WorkflowVariable> globals = new WorkflowVariable[]
                {
                    new SimpleVariable("userId") {IsSystemVariable = true},
                    new SimpleVariable("deviceId") {IsSystemVariable = true},
                    new RecordVariable("encodings", new[] {"UTF8", "UTF16", "Windows1252", "ASCII"})
                        {IsSystemVariable = true},
                    new SimpleVariable("clientType") {IsSystemVariable = true},
                    new RecordVariable("clientTypes",
                        Enum.GetNames(typeof(WorkflowClientTypes)).Where(c => c != "WindowsCE"))
                        {IsSystemVariable = true},
                    new SimpleVariable("clientSize") {IsSystemVariable = true},
                    new RecordVariable("clientSizes",
                        Enum.GetNames(typeof(WorkflowClientSizes))) {IsSystemVariable = true},
                    new RecordVariable("systemUsers",
                        connectorProvider.Configurations
                            .Where(i => i.RequiresAuthentication)
                            .Select(i => i.Name)
                            .With(MakeValidUniqueKeys)) {IsSystemVariable = true},
                    new RecordVariable("openIdLogin", new[] {"AccessToken", "IdentityToken"})
                        {IsSystemVariable = true}
                };

            // The user record is added only if at least one user-scoped property exists.
            // Properties whose names are not valid variable names are dropped, so the record can
            // still end up with no fields.
            if (connectorProvider.CustomProperties.Any(p => p.Scope == SharedCustomPropertyScope.User))
            {
                globals = globals.Concat(new RecordVariable[]
                {
                    new RecordVariable("user",
                        connectorProvider.CustomProperties.Where(p => p.Scope == SharedCustomPropertyScope.User && WorkflowVariable.IsValidVariableName(p.Name, false)).Select(PropertyToVariable)) {IsSystemVariable = true}
                });
            }

            if (connectorProvider.CustomProperties.Any(p => p.Scope == SharedCustomPropertyScope.Environment))
            {
                globals = globals.Concat(new RecordVariable[]
                {
                    new RecordVariable("environment",
                        connectorProvider.CustomProperties.Where(p => p.Scope == SharedCustomPropertyScope.Environment && WorkflowVariable.IsValidVariableName(p.Name, false)).Select(PropertyToVariable)) {IsSystemVariable = true}
                });
            }
            

            // The roles and users tables are always added, whatever the provider holds.
            globals = globals.Concat(new TableVariable[]
            {
                new TableVariable("roles",
                    new[] {"roletree", "name", "path", "parentPath", "isMember"}) {IsSystemVariable = true},                new TableVariable("users", new[] { "userId", "name", "email", "isActive" }) { IsSystemVariable = true }
            });

            // Leaves one variable per name, so a custom record cannot stand beside a fixed global
            // of the same name.
            return new WorkflowVariableCollection(globals.Distinct(v=>v.Name));
        }

        private static IEnumerable<string> MakeValidUniqueKeys(IEnumerable<string> list)
        {
            // Sorting first makes the keys independent of the order the connectors come in. Names
            // are normalized before MakeUnique runs on them.
            return list.OrderBy(x => x, StringComparer.InvariantCulture).Select(WorkflowVariable.NormalizeName).MakeUnique();
        }
        
        private static WorkflowVariable PropertyToVariable(SharedCustomProperty property)
        {
            // Maps a custom property to a variable by its type. A table property takes its columns
            // from ColumnArray, and any other type throws, which stops CreateGlobals.
            switch (property.Type)
            {
                case SharedCustomPropertyType.Simple:
                    return new SimpleVariable(property.Name) {IsSystemVariable = true};
                case SharedCustomPropertyType.Table:
                    return new TableVariable(property.Name, property.ColumnArray()) {IsSystemVariable = true};
                default:
                    throw new ApplicationException("Should not happen.");
            }
        }
    }
}
