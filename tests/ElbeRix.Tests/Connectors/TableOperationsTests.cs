/*
 * Exercises the first two operations of the table-operations connector on an in-memory table of
 * four rows. Table and Record build trinkets from plain values. Run looks up an operation by its
 * index in the metadata tree, maps each supplied input to the variable of the same name, and runs
 * the connector on the task serialized to XML. Each test then checks the rows that come out and
 * the TotalCount.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.Connector.TableOperations;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    public class TableOperationsTests
    {
        /// <summary>
        /// Each row's values go through SimpleTrinket.ConvertToTrinket, so rows are written as
        /// plain objects whose positions follow the field names.
        /// </summary>
        private static TableTrinket Table(string[] fields, params object[][] rows) =>
            new TableTrinket(new MemoryTableTrinketDataProvider(fields, rows.Select(r => r.Select(SimpleTrinket.ConvertToTrinket).ToArray())));

        /// <summary>
        /// A value that is already a Trinket, such as a nested table, is kept as it is, and
        /// anything else is converted. A repeated key makes ToDictionary throw.
        /// </summary>
        private static RecordTrinket Record(params (string Key, object Value)[] fields) =>
            new RecordTrinket(fields.ToDictionary(f => f.Key, f => f.Value as Trinket ?? SimpleTrinket.ConvertToTrinket(f.Value)));

        /// <summary>
        /// Column order that every search predicate row below fills by position.
        /// </summary>
        private static readonly string[] PredicateFields = { "Key", "Value", "Operator", "Editor", "Logic" };

        /// <summary>Runs one of the connector's operations with its inputs mapped to same-named variables.</summary>
        private static async Task<RecordTrinket> Run(int operationIndex, Dictionary<string, Trinket> input)
        {
            // Operations are picked by position in the first root node's list, so indexes 0 and 1
            // depend on the order the metadata service returns them in.
            var operation = new MetadataService().GetRootNodes(new GetRootNodesRequest()).ApiTreeNodes[0].Operations[operationIndex];
            foreach (var parameter in operation.Inputs.Where(i => input.ContainsKey(i.Identifier)))
            {
                // A mapping expression of {Identifier} makes the input read the entry of the same
                // name from the dictionary passed to ConnectorRun.Run. Inputs the dictionary does
                // not hold are left unmapped.
                parameter.RuntimeValue = new RuntimeConfiguration { Mode = RuntimeMode.Mapping, MappingExpression = "{" + parameter.Identifier + "}" };
            }
            // The task is serialized with null for the other two MethodCallTask arguments, and the
            // answer is cast to a record holding OutputTable and TotalCount.
            return (RecordTrinket)await ConnectorRun.Run(new TableOperationsConnector(), new MethodCallTask(operation, null, null).ToXml(), input);
        }

        /// <summary>
        /// Four rows whose qty values are 3, 1, 0 and 5, in that order.
        /// </summary>
        private static TableTrinket People() => Table(new[] { "name", "qty" }, new object[] { "ann", 3 }, new object[] { "bob", 1 }, new object[] { "cy", 0 }, new object[] { "dan", 5 });

        [Fact]
        public async Task SearchesSortsAndPagesTheTable()
        {
            // Worked case: qty >= 1 keeps the rows with qty 3, 1 and 5, so TotalCount is 3.
            // Sorting by name in descending order puts "dan", "bob", "ann" in that order, and page
            // 1 of size 2 returns "dan" and "bob". This shows that pages count from 1 and that
            // TotalCount is taken before paging.
            var settings = Record(("PageNumber", 1), ("PageSize", 2),
                ("Search", Table(PredicateFields, new object[] { "qty", "1", "GreaterThanOrEqualTo", "NumberRange", "And" })),
                ("Sort", Table(new[] { "Code", "OrderBy" }, new object[] { "name", "desc" })));

            var result = await Run(0, new Dictionary<string, Trinket> { { "InputTable", People() }, { "QuerySettings", settings } });

            Assert.Equal(new[] { "dan", "bob" }, (await ((TableTrinket)result["OutputTable"]).ToRecords()).Select(r => r["name"].ToString()));
            Assert.Equal("3", result["TotalCount"].ToString());
        }

        [Fact]
        public async Task PortalPreSearchGroupJoinsItsConditionsWithItsLogic()
        {
            // The two conditions start with "a" and with "C". Only the "ann" and "cy" rows match,
            // so the matching evidently ignores case.
            var group = Table(PredicateFields, new object[] { "name", "a", "StartsWith", "String", "And" }, new object[] { "name", "C", "StartsWith", "String", "And" });
            // The pre-search is a table of groups, where each row carries a Logic and a Predicates
            // table. The group's Or joins its two conditions, even though each condition row says
            // And.
            var preSearch = new TableTrinket(new MemoryTableTrinketDataProvider(new[] { new Dictionary<string, Trinket> { { "Logic", StringTrinket.Create("Or") }, { "Predicates", group } } }));
            // Sort has only a Code column. With no OrderBy the rows come out ascending by qty, so
            // the row with qty 0 comes before the row with qty 3.
            var settings = Record(("Sort", Table(new[] { "Code" }, new object[] { "qty" })));

            // Operation 1 also takes PreSearch. No paging settings are given, and both matching
            // rows come back with a TotalCount of 2.
            var result = await Run(1, new Dictionary<string, Trinket> { { "InputTable", People() }, { "PreSearch", preSearch }, { "QuerySettings", settings } });

            Assert.Equal(new[] { "cy", "ann" }, (await ((TableTrinket)result["OutputTable"]).ToRecords()).Select(r => r["name"].ToString()));
            Assert.Equal("2", result["TotalCount"].ToString());
        }
    }
}
