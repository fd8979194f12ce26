/*
 * Runs the M3 connector's steps against an in-memory M3 holding one order program. The constructor
 * resets that M3, registers a user and a program with a list transaction and a single transaction,
 * then initializes the connector. Both transactions derive their answers from the Orders table, so
 * the tests can predict every value. The two Run helpers build a command element, have the
 * connector parse it and execute it with in-memory storage. The tests cover list and single
 * results, a record limit, an iterated single query, an unknown order and the metadata service's
 * listing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.Connector.M3;
using ElbeRix.Flow.Connector.M3.Interface;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Diagnostic;
using Infor.M3.MvxSock;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    /// <summary>
    /// The M3 connector as the server runs a step, against the in-memory M3 of the MvxSock stand-in:
    /// an order program whose transactions compute order lines and totals from the order number given.
    /// </summary>
    public class M3ConnectorTests
    {
        /// <summary>
        /// Order 1001 gives line amounts 4 * 2.5 = 10 and 10 * 0.3 = 3, and a total of 13; any
        /// other order number fails.
        /// </summary>
        private static readonly Dictionary<string, (string Item, int Qty, decimal Price)[]> Orders = new()
        {
            { "1001", new[] { ("BOLT", 4, 2.5m), ("NUT", 10, 0.3m) } },
        };

        /// <summary>
        /// The same settings initialize the connector and go into every metadata request.
        /// </summary>
        private readonly Dictionary<string, string> settings = new()
        {
            { "host", "localhost" }, { "port", "16205" }, { "username", "m3user" }, { "password", "secret" },
        };

        private readonly M3Connector connector = new M3Connector();

        /// <summary>
        /// xUnit builds a new instance for each test, so M3System is reset and the program
        /// re-registered before every test.
        /// </summary>
        public M3ConnectorTests()
        {
            M3System.Reset();
            M3System.Users["m3user"] = "secret";
            // Amounts are formatted with the invariant culture so the connector always receives a
            // "." decimal separator.
            M3System.AddProgram("ZORDMI", "Order lines")
                .AddTransaction("LstLines", "List lines", "M", new[] { M3System.F("ORNO", "Order", "A", true) },
                    new[] { M3System.F("ITNO", "Item"), M3System.F("ORQT", "Quantity", "N"), M3System.F("LNAM", "Line amount", "N") },
                    i => Lines(i["ORNO"]).Select(l => M3System.Rec("ITNO", l.Item, "ORQT", l.Qty.ToString(), "LNAM", (l.Qty * l.Price).ToString(CultureInfo.InvariantCulture))))
                .AddTransaction("GetTotal", "Order total", "S", new[] { M3System.F("ORNO", "Order", "A", true) },
                    new[] { M3System.F("TOTL", "Total", "N") },
                    i => new[] { M3System.Rec("TOTL", Lines(i["ORNO"]).Sum(l => l.Qty * l.Price).ToString(CultureInfo.InvariantCulture)) });
            connector.Initialize(settings, null, "m3", null);
        }

        /// <summary>
        /// The M3Error thrown for an unknown order is what the connector must turn into an
        /// M3Exception carrying the same message.
        /// </summary>
        private static (string Item, int Qty, decimal Price)[] Lines(string order) =>
            Orders.TryGetValue(order, out var lines) ? lines : throw new M3Error($"Order {order} does not exist");

        /// <summary>
        /// Builds a step with one input field, ORNO, set to "{order}", and passes the order number
        /// as the ORNO flow value.
        /// </summary>
        private Task<Trinket> Run(string command, string transaction, string type, string order, params string[] outputs)
        {
            var config = new XElement("command", new XElement(command, new XAttribute("name", "ZORDMI"), new XAttribute("description", ""),
                new XElement("transaction", new XAttribute("name", transaction), new XAttribute("type", type), new XAttribute("description", ""),
                    new XElement("outputFields", outputs.Select(o => new XElement("field", new XAttribute("name", o)))),
                    new XElement("inputFields", new XElement("field", new XAttribute("name", "ORNO"), "{order}")))));
            return connector.ParseTask(config).Execute(new Dictionary<string, Trinket> { { "ORNO", StringTrinket.Create(order) } }, "", "",
                Enumerable.Empty<ITaskAuthorization>(), new InMemoryTreasurer(), null, TableTrinketFactory.StoreInMemoryFactory(), new TimeMeasurement("test"));
        }

        /// <summary>
        /// Takes the inner command as raw XML, for attributes the first overload cannot set.
        /// </summary>
        private Task<Trinket> Run(string command, Dictionary<string, Trinket> input)
        {
            return connector.ParseTask(new XElement("command", XElement.Parse(command))).Execute(input, "", "",
                Enumerable.Empty<ITaskAuthorization>(), new InMemoryTreasurer(), null, TableTrinketFactory.StoreInMemoryFactory(), new TimeMeasurement("test"));
        }

        [Fact]
        public async Task TransactionsReturnTheRecordsAndValueTheServerComputes()
        {
            var lines = await ((TableTrinket)await Run("recordSetQuery", "LstLines", "Multiple", "1001", "ITNO", "LNAM")).ToRecords();
            // Parsing and formatting with "0.##" compares amounts whatever trailing zeros come
            // back, so "10.0" and "10" both give "10".
            Assert.Equal(new[] { "BOLT:10", "NUT:3" },
                lines.Select(r => r["ITNO"].ConvertToStringTrinket().Value + ":" + decimal.Parse(r["LNAM"].ConvertToStringTrinket().Value, CultureInfo.InvariantCulture).ToString("0.##", CultureInfo.InvariantCulture)));

            var total = await Run("singleValueQuery", "GetTotal", "Single", "1001", "TOTL");
            // 4 * 2.5 + 10 * 0.3 = 13, formatted the same way as the line amounts.
            Assert.Equal("13", decimal.Parse(total.ConvertToStringTrinket().Value, CultureInfo.InvariantCulture).ToString("0.##", CultureInfo.InvariantCulture));
        }

        [Fact]
        public async Task ARecordLimitGivesNoMoreRowsThanItAllows()
        {
            // GetLines answers both lines of an order; the stand-in caps only list (M) answers itself.
            M3System.Programs["ZORDMI"].AddTransaction("GetLines", "Order lines", "S", new[] { M3System.F("ORNO", "Order", "A", true) },
                new[] { M3System.F("ITNO", "Item") }, i => Lines(i["ORNO"]).Select(l => M3System.Rec("ITNO", l.Item)));
            // GetLines answers two rows for order 1001, and recordLimit='1' must leave one.
            var lines = await ((TableTrinket)await Run("<recordSetQuery name='ZORDMI' description='' recordLimitEnabled='true' recordLimit='1'>"
                + "<transaction name='GetLines' type='Single' description=''><outputFields><field name='ITNO'/></outputFields>"
                + "<inputFields><field name='ORNO'>{order}</field></inputFields></transaction></recordSetQuery>",
                new Dictionary<string, Trinket> { { "ORNO", StringTrinket.Create("1001") } })).ToRecords();
            Assert.Single(lines);
        }

        [Fact]
        public async Task ALoopedSingleValueQueryGivesItsValueAsNumberLikeTheSingleCall()
        {
            // A one-row table of orders, passed under the "_iterator" key, makes the query run
            // once per row.
            var orders = new TableTrinket(new MemoryTableTrinketDataProvider(new[] { "ORNO" }, new[] { new Trinket[] { StringTrinket.Create("1001") } }));
            var totals = await ((TableTrinket)await Run("<singleValueQuery name='ZORDMI' description='' iterator='orders'>"
                + "<transaction name='GetTotal' type='Single' description=''><outputFields><field name='TOTL' dataType='Number'/></outputFields>"
                + "<inputFields><field name='ORNO'>{order}</field></inputFields></transaction></singleValueQuery>",
                new Dictionary<string, Trinket> { { "_iterator", orders } })).ToRecords();
            // dataType='Number' on TOTL must give a NumericTrinket in the looped result, not a
            // string.
            Assert.IsType<NumericTrinket>(totals.Single()["TOTL"]);
        }

        [Fact]
        public async Task UnknownOrderFailsWithTheServersMessage()
        {
            // Order 999 is not in Orders, so the transaction throws inside the server.
            var error = await Assert.ThrowsAsync<M3Exception>(() => Run("singleValueQuery", "GetTotal", "Single", "999", "TOTL"));
            Assert.Contains("Order 999 does not exist", error.Message);
        }

        [Fact]
        public void MetadataListsProgramsTransactionsAndFields()
        {
            var service = new M3MetadataService();
            var programs = service.GetRootNodes(new GetRootNodesRequest { Configuration = settings }).ApiTreeNodes;
            var program = programs.Single(p => p.Identifier == "ZORDMI");
            var transactions = service.GetOperations(new GetOperationsRequest { Configuration = settings, ApiTreeNode = program }).Operations;
            // Sorted before comparing, so the order in which the service lists transactions does
            // not matter.
            Assert.Equal(new[] { "GetTotal", "LstLines" }, transactions.Select(t => t.Identifier).OrderBy(t => t));
            var fields = service.GetParameters(new GetParametersRequest { Configuration = settings, Operation = transactions.Single(t => t.Identifier == "LstLines") }).Parameters;
            // The fields come with the input ORNO first, then the outputs in the order the
            // transaction declared them.
            Assert.Equal(new[] { "ORNO", "ITNO", "ORQT", "LNAM" }, fields.Select(f => f.Identifier));
        }
    }
}
