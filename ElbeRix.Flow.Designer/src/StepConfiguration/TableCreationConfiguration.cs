/*
 * Defines a step that creates a table variable from a fixed DataTable entered at design time. The
 * DataTable's column names become the declared variable's columns in GetOutput. They also become
 * the columns of the runtime trinket built by ToTrinket, in which every cell is turned into a
 * string. Problem checking validates the column names and the target name. Text search scans the
 * target, then the column names, then the cells.
 */
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Search;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Designer.StepConfiguration
{
    [Serializable]
    public class TableCreationConfiguration : IStepConfiguration
    {
        public string Target { get; set; }
        public DataTable Data { get; set; }

        /// <summary>
        /// Each cell goes through ToString, and a null cell becomes an empty string, before being
        /// wrapped by StringTrinket.Create. For example, a row holding 3 and null becomes the
        /// strings "3" and "".
        /// </summary>
        public TableTrinket ToTrinket()
        {
            return new TableTrinket(new MemoryTableTrinketDataProvider(Data.Columns.Cast<DataColumn>().Select(c => c.ColumnName),
                Data.Rows.Cast<DataRow>().Select(r => r.ItemArray.Select(x => x?.ToString() ?? "").Select(x => StringTrinket.Create(x)))));
        }

        public ValueTask<WorkflowVariableCollection> GetOutput(ImageItem step, IVariableSpace variableSpace, ElbeRix.Flow.Connector.Designer.IConnectorProvider connectorProvider)
        {
            // Only the column names are declared, not the rows, so later steps see the table's
            // shape under the name in Target.
            return new ValueTask<WorkflowVariableCollection>(new WorkflowVariableCollection(new TableVariable(Target, Data.Columns.Cast<DataColumn>().Select(c => c.ColumnName))));
        }

        public IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(ImageItem step, IVariableSpace variableSpace, ElbeRix.Flow.Connector.Designer.IConnectorProvider connectorProvider, IDictionary<Guid, VersionDependencyAnalysisContext> versionContexts)
            => FindProblems2(step).ToAsyncEnumerable();

        public IEnumerable<WorkflowProblem> FindProblems2(ImageItem step)
        {
            // Each invalid column name produces its own blocker before the target is checked. A
            // table with two bad columns and a bad target therefore yields three blockers in that
            // order.
            foreach (DataColumn column in Data.Columns)
                if (!WorkflowVariable.IsValidVariableName(column.ColumnName, false))
                    yield return WorkflowProblem.Blocker("'" + column.ColumnName + "' is not a valid column name.", step);
            if (!WorkflowVariable.IsValidVariableName(Target, false))
                yield return WorkflowProblem.Blocker("'" + Target + "' is not a valid variable name.", step);
        }

        public bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
        {
            if (WorkflowSearch.TryMatchString(Target, searchTerm, true, out matchingText))
                return true;
            // Column names are matched with the same extra true argument as the target.
            IEnumerable<string?> columnNames = Data.Columns.Cast<DataColumn>().Select(c => c.ColumnName);
            foreach (string? name in columnNames)
                if (WorkflowSearch.TryMatchString(name, searchTerm, true, out matchingText))
                    return true;
            // Cells are flattened row by row and matched through their ToString text using the
            // overload without the extra argument, so the first matching cell in row order is
            // returned.
            IEnumerable<object> cells = Data.Rows.Cast<DataRow>().SelectMany(row => row.ItemArray);
            foreach (object? cell in cells)
                if (WorkflowSearch.TryMatchString(cell?.ToString(), searchTerm, out matchingText))
                    return true;

            matchingText = null;
            return false;
        }
    }
}
