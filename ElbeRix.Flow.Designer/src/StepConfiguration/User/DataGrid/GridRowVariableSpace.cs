/*
 * Builds the variable space for one data grid row by computing each column's output variable into
 * a local collection and layering that collection over an outer space. Columns are evaluated in
 * the write order from GridInstruction. Each evaluation receives the source row and a chained
 * space over the same locals. If ordering or evaluation throws, only text-configured columns are
 * evaluated, in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid
{
    public class GridRowVariableSpace : ChainedVariableSpace
    {
        /// <summary>
        /// Only the computed row outputs, without the outer variables.
        /// </summary>
        public IVariableSpace RowLocals => Inner;

        /// <summary>The source row given by its column names (simple values).</summary>
        public static ValueTask<GridRowVariableSpace> Create(IReadOnlyList<Column> columns, IVariableSpace outer, IEnumerable<string> sourceColumnNames)
            => Create(columns, outer, new WorkflowVariableCollection(sourceColumnNames ?? Enumerable.Empty<string>()));

        public static async ValueTask<GridRowVariableSpace> Create(
            IReadOnlyList<Column> columns, IVariableSpace outer, IVariableSpace sourceRowSpace)
        {
            var rowSpace = await CreateLocalRowSpace(columns, outer, sourceRowSpace);
            return new GridRowVariableSpace(rowSpace, outer);
        }

        private static async ValueTask<IVariableSpace> CreateLocalRowSpace(IReadOnlyList<Column> columns,
            IVariableSpace outer, IVariableSpace sourceRowSpace)
        {
            var locals = new WorkflowVariableCollection();
            // Wraps the same locals collection, so outputs added below are reachable by columns
            // evaluated later.
            var rowSpace = new ChainedVariableSpace(locals, outer);

            try
            {
                var writeOrder = GridInstruction.GetWriteOrderOrThrow(columns);
                foreach (var id in writeOrder)
                {
                    // First throws if no column matches the id, which falls into the catch.
                    var v = await columns.First(c => c.Identity == id).GetOutputVariableOrNull(sourceRowSpace,
                        rowSpace);
                    if (v != null) locals.Add(v);
                }
            }
            catch // If somehow something is messed up with the order just run it in order.
            {
                // Outputs added before the exception remain in locals.
                await locals.AddRangeAsync(
                    columns.Where(c => c.ConfigurationOrNull is TextColumnConfiguration).ToAsyncEnumerable()
                        .SelectAwait(c => c.GetOutputVariableOrNull(sourceRowSpace, rowSpace)));
            }

            // Returns the bare locals; Create chains them over outer again.
            return locals;
        }

        private GridRowVariableSpace(IVariableSpace inner, IVariableSpace outer) : base(inner, outer)
        {
        }
    }
}
