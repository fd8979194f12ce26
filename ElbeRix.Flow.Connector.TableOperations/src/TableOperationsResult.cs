/*
 * Carries a table operation's result table and an integer filtered count.
 */
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Connector.TableOperations
{
    public class TableOperationsResult
    {
        public TableTrinket ResultData { get; set; }

        public int FilteredCount { get; set; }
    }
}
