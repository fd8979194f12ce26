/*
 * Builds an in-memory query over a table trinket. The Where methods each add one row test, OrderBy
 * and Paging store the sort and the page, and Execute or FilteredCount read the input rows through
 * its reader, keep those Matches accepts, then sort and page them. Every test reads its cell
 * through Cell and IsNull, so a missing column and a null cell behave alike. Comparisons are typed
 * by the filter value through the static Compare; sorting uses CellComparer, which puts null cells
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.QuerySettings;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>
    /// Collects conditions, sort keys and a page over the rows of a table trinket and applies them in
    /// memory. Conditions join left to right, each with its own logic (the first one's is ignored);
    /// a cell that is missing or empty counts as null.
    /// </summary>
    public class PredicateBuilder
    {
        /// <summary>
        /// Each entry pairs a logic with a row test; list order is the order in which Matches folds
        /// them.
        /// </summary>
        private readonly List<(SharedQuerySearchLogic Logic, Func<IDictionary<string, Trinket>, bool> Test)> conditions =
            new List<(SharedQuerySearchLogic, Func<IDictionary<string, Trinket>, bool>)>();
        private List<SharedQuerySortPredicate> sort = new List<SharedQuerySortPredicate>();
        /// <summary>
        /// Both stay null until Paging is called, and Execute pages only when skip is set.
        /// </summary>
        private int? skip, take;

        /// <summary>
        /// The test receives the cell compared with the value, so c &gt; 0 means the cell is
        /// greater; e.g. WhereGreaterThan with value 5 keeps a cell 7.
        /// </summary>
        public void WhereEquals(SharedQuerySearchLogic logic, string key, Trinket value) => Compare(logic, key, value, c => c == 0);
        /// <summary>
        /// Unlike the ordered comparisons, a null cell counts as not equal and is kept.
        /// </summary>
        public void WhereNotEqual(SharedQuerySearchLogic logic, string key, Trinket value) => Where(logic, key, cell => IsNull(cell) || Compare(value, cell) != 0);
        public void WhereGreaterThan(SharedQuerySearchLogic logic, string key, Trinket value) => Compare(logic, key, value, c => c > 0);
        public void WhereGreaterThanOrEquals(SharedQuerySearchLogic logic, string key, Trinket value) => Compare(logic, key, value, c => c >= 0);
        public void WhereLessThan(SharedQuerySearchLogic logic, string key, Trinket value) => Compare(logic, key, value, c => c < 0);
        public void WhereLessThanOrEquals(SharedQuerySearchLogic logic, string key, Trinket value) => Compare(logic, key, value, c => c <= 0);
        public void WhereIsNull(SharedQuerySearchLogic logic, string key) => Where(logic, key, IsNull);
        public void WhereIsNotNull(SharedQuerySearchLogic logic, string key) => Where(logic, key, cell => !IsNull(cell));
        /// <summary>
        /// Null cells read as empty text, so an empty value makes WhereContains match every row,
        /// and WhereDoesNotContain with a non-empty value keeps null cells.
        /// </summary>
        public void WhereContains(SharedQuerySearchLogic logic, string key, string value) => Text(logic, key, t => t.IndexOf(value ?? "", StringComparison.OrdinalIgnoreCase) >= 0);
        public void WhereDoesNotContain(SharedQuerySearchLogic logic, string key, string value) => Text(logic, key, t => t.IndexOf(value ?? "", StringComparison.OrdinalIgnoreCase) < 0);
        public void WhereStartsWith(SharedQuerySearchLogic logic, string key, string value) => Text(logic, key, t => t.StartsWith(value ?? "", StringComparison.OrdinalIgnoreCase));
        public void WhereEndsWith(SharedQuerySearchLogic logic, string key, string value) => Text(logic, key, t => t.EndsWith(value ?? "", StringComparison.OrdinalIgnoreCase));

        /// <summary>The inner builder's conditions form one condition of this builder.</summary>
        public void SubPredicateBuilder(SharedQuerySearchLogic logic, PredicateBuilder inner) => conditions.Add((logic, inner.Matches));

        /// <summary>Sorts by the columns in order; an OrderBy starting with "desc" sorts that column descending.</summary>
        public void OrderBy(List<SharedQuerySortPredicate> sortPredicates) => sort = sortPredicates ?? new List<SharedQuerySortPredicate>();

        /// <summary>
        /// E.g. Paging(20, 10) returns the 21st to 30th rows after sorting.
        /// </summary>
        public void Paging(int startIndex, int rows)
        {
            skip = startIndex;
            take = rows;
        }

        /// <summary>The matching rows, sorted and paged, with the columns of the input.</summary>
        public async Task<TableTrinket> Execute(TableTrinket input)
        {
            IEnumerable<IDictionary<string, Trinket>> rows = await Filter(input);
            IOrderedEnumerable<IDictionary<string, Trinket>> ordered = null;
            // Predicates without a Code are skipped; the first usable one starts the order and
            // each later one breaks ties through ThenBy.
            foreach (var predicate in sort.Where(p => !string.IsNullOrEmpty(p?.Code)))
            {
                // A null OrderBy, or one not starting with "desc", sorts ascending.
                var descending = predicate.OrderBy?.StartsWith("desc", StringComparison.OrdinalIgnoreCase) == true;
                // A foreach variable is new on each pass, so every key lambda reads its own
                // column.
                Func<IDictionary<string, Trinket>, Trinket> cell = row => Cell(row, predicate.Code);
                ordered = ordered == null
                    ? (descending ? rows.OrderByDescending(cell, CellComparer.Instance) : rows.OrderBy(cell, CellComparer.Instance))
                    : (descending ? ordered.ThenByDescending(cell, CellComparer.Instance) : ordered.ThenBy(cell, CellComparer.Instance));
            }
            // With no usable sort key, rows keep reader order.
            rows = ordered ?? rows;
            if (skip.HasValue)
            {
                // take has a value whenever skip does, since Paging sets both.
                rows = rows.Skip(skip.Value).Take(take.Value);
            }
            // Paged rows are copied into a memory provider, so the result no longer reads from the
            // input.
            return new TableTrinket(new MemoryTableTrinketDataProvider(rows.ToList()), input.FieldNames);
        }

        /// <summary>The number of matching rows, before paging.</summary>
        public async Task<int> FilteredCount(TableTrinket input) => (await Filter(input)).Count;

        /// <summary>
        /// Each row becomes a dictionary of all input fields; the using block disposes the reader
        /// even when a test throws.
        /// </summary>
        private async Task<List<IDictionary<string, Trinket>>> Filter(TableTrinket input)
        {
            var fields = input.FieldNames.ToList();
            var result = new List<IDictionary<string, Trinket>>();
            using (var reader = await input.GetReader())
            {
                while (await reader.Read())
                {
                    // A repeated name in FieldNames would make ToDictionary throw here.
                    var row = fields.ToDictionary(f => f, f => reader[f]);
                    if (Matches(row))
                    {
                        result.Add(row);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Folds left to right with no precedence, e.g. A, Or B, And C gives (A or B) and C. With
        /// no conditions, every row matches.
        /// </summary>
        private bool Matches(IDictionary<string, Trinket> row)
        {
            var result = true;
            for (var i = 0; i < conditions.Count; i++)
            {
                var match = conditions[i].Test(row);
                // Any logic other than Or counts as And.
                result = i == 0 ? match : conditions[i].Logic == SharedQuerySearchLogic.Or ? result || match : result && match;
            }
            return result;
        }

        private void Where(SharedQuerySearchLogic logic, string key, Func<Trinket, bool> test) => conditions.Add((logic, row => test(Cell(row, key))));

        /// <summary>
        /// Null and non-simple cells never match an ordered comparison. Compare gives value against
        /// cell, so negating it gives cell against value, as the test expects.
        /// </summary>
        private void Compare(SharedQuerySearchLogic logic, string key, Trinket value, Func<int, bool> test) =>
            Where(logic, key, cell => !IsNull(cell) && cell is SimpleTrinket && test(-Compare(value, cell)));

        private void Text(SharedQuerySearchLogic logic, string key, Func<string, bool> test) => Where(logic, key, cell => test(IsNull(cell) ? "" : cell.ToString()));

        /// <summary>The filter value against the cell, typed by the value (a number, date or boolean reads the cell as one).</summary>
        private static int Compare(Trinket value, Trinket cell) => value is BooleanTrinket b
            ? b.Value.CompareTo(TrinketConvert.TryParseBoolean(cell.ToString(), out var c) && c)
            : ((SimpleTrinket)value).CompareTo((SimpleTrinket)cell);

        /// <summary>
        /// A null key or a column not in the row gives null, which IsNull treats as empty.
        /// </summary>
        private static Trinket Cell(IDictionary<string, Trinket> row, string key) => key != null && row.TryGetValue(key, out var cell) ? cell : null;

        /// <summary>
        /// A non-simple trinket is never null here, even if it holds no rows.
        /// </summary>
        private static bool IsNull(Trinket cell) => cell == null || cell is SimpleTrinket && string.IsNullOrEmpty(cell.ToString());

        private class CellComparer : IComparer<Trinket>
        {
            public static readonly CellComparer Instance = new CellComparer();

            /// <summary>
            /// Nulls sort first in ascending order. A pair where either side is not simple compares
            /// equal, so OrderBy, being stable, keeps their input order.
            /// </summary>
            public int Compare(Trinket x, Trinket y) => IsNull(x) ? (IsNull(y) ? 0 : -1) : IsNull(y) ? 1
                : x is SimpleTrinket sx && y is SimpleTrinket sy ? sx.CompareTo(sy) : 0;
        }
    }
}
