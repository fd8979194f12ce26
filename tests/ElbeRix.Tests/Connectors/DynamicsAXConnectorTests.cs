/*
 * Exercises the AX connector the way the server uses it. The constructor calls AxSystem.Reset,
 * then registers one user, a CustTable, a query over that table and a static method that computes
 * from the table's records. It then initializes the connector against AxSystem.ServiceBase and
 * keeps its metadata service. Operations walks that service's tree to find operation descriptions.
 * Run turns one description into a parsed step and executes it with the string inputs that Values
 * builds. xUnit creates a new class instance for each test, so every test starts from its own
 * Reset and setup.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.Connector.Dynamics.AX;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Diagnostic;
using Microsoft.Dynamics;
using Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    /// <summary>
    /// The Dynamics AX connector as the server drives it: operations browsed through its metadata service, run as
    /// steps against the in-memory AOS of the stand-in (a customer table, a query over it and a static method).
    /// </summary>
    public class DynamicsAXConnectorTests
    {
        private readonly AXConnector connector = new AXConnector();
        private readonly IApiConnectorMetadataService metadata;

        public DynamicsAXConnectorTests()
        {
            AxSystem.Reset();
            AxSystem.Users["axuser"] = "secret";
            // The returned table is kept in customers so that the static method's lambda can read
            // its records when the method is called.
            var customers = AxSystem.AddTable("CustTable", new[] { "AccountNum" }, "AccountNum", "Name", "CreditMax");
            AxSystem.AddQuery("CustTableQuery", "CustTable");
            // The lambda finds the one record whose AccountNum equals the first argument and
            // returns that record's CreditMax minus the second argument, both parsed with the
            // invariant culture. Single throws if no record, or more than one, matches. For
            // example, CreditMax 750 and amount 200 give 550.
            AxSystem.AddStaticMethod("CustCredit", "available", Types.Real, new[] { "accountNum", "amount" }, args =>
                decimal.Parse((string)customers.Records.Single(r => (string)r["AccountNum"] == (string)args[0])["CreditMax"], CultureInfo.InvariantCulture)
                - decimal.Parse((string)args[1], CultureInfo.InvariantCulture));
            // These credentials are the connector's configured account, which the last test
            // expects to be used when a step passes an empty user.
            connector.Initialize(new Dictionary<string, string>
            {
                { "serverName", AxSystem.ServiceBase }, { "user", "axuser" }, { "password", "secret" }, { "port", "2712" },
            }, null, "ax", null);
            // The metadata service is reached through the IApiSourceExtended cast, and every
            // lookup in Operations goes through it.
            metadata = ((IApiSourceExtended)connector.ApiSource).MetadataService;
        }

        /// <summary>Walks the tree as the Studio does: root, category, item, and returns the operations found there.</summary>
        private List<OperationDescription> Operations(string root, string item)
        {
            var rootNode = metadata.GetRootNodes(new GetRootNodesRequest()).ApiTreeNodes.Single(n => n.Identifier == root);
            // Categories are matched by prefix: the item name must start with the category's
            // identifier, and exactly one category may match.
            var category = metadata.GetChildNodes(new GetChildNodesRequest { ApiTreeNode = rootNode }).ApiTreeNodes.Single(n => item.StartsWith(n.Identifier));
            // Query operations hang directly on the category node. Tables and classes need one
            // more GetChildNodes step down to the item itself.
            var node = root == "Queries" ? category : metadata.GetChildNodes(new GetChildNodesRequest { ApiTreeNode = category }).ApiTreeNodes.Single(n => n.Identifier == item);
            return metadata.GetOperations(new GetOperationsRequest { ApiTreeNode = node }).Operations;
        }

        /// <summary>Maps the named inputs to variables of the same name; the others are left out of the call.</summary>
        private Task<Trinket> Run(OperationDescription operation, Dictionary<string, Trinket> input, RuntimeMode unused = RuntimeMode.Ignore, string user = "", string password = "")
        {
            // Runtime values are set before ToXml, so they are written into the step's XML. Each
            // input found in the dictionary maps to the variable of the same name in braces. Every
            // other input gets the mode passed in.
            foreach (var parameter in operation.Inputs)
            {
                parameter.RuntimeValue = input.ContainsKey(parameter.Identifier)
                    ? new RuntimeConfiguration { Mode = RuntimeMode.Mapping, MappingExpression = "{" + parameter.Identifier + "}" }
                    : new RuntimeConfiguration { Mode = unused };
            }
            // The description is turned into XML and parsed back, the same round trip a stored
            // step goes through before it runs.
            var step = connector.ParseTask(new MethodCallTask(operation, null, null).ToXml());
            // The user and password are passed for this step only. Empty strings leave the
            // connector's configured account in effect.
            return step.Execute(input, user, password, Enumerable.Empty<ITaskAuthorization>(), new InMemoryTreasurer(), null, TableTrinketFactory.StoreInMemoryFactory(), new TimeMeasurement("test"));
        }

        /// <summary>
        /// Pairs alternate between name and value. Integer division drops a trailing name that has
        /// no value. Values("A","1","B","2") gives A mapped to "1" and B mapped to "2", both as
        /// string trinkets.
        /// </summary>
        private static Dictionary<string, Trinket> Values(params string[] pairs) =>
            Enumerable.Range(0, pairs.Length / 2).ToDictionary(i => pairs[2 * i], i => (Trinket)StringTrinket.Create(pairs[2 * i + 1]));

        [Fact]
        public async Task RecordsAreInsertedUpdatedQueriedAndAStaticMethodComputesFromThem()
        {
            var tableOperations = Operations("Tables", "CustTable");
            // The indexes used below depend on this order: 0 is create, 1 is update, 2 is delete.
            Assert.Equal(new[] { "CreateCustTable", "UpdateCustTable", "DeleteCustTable" }, tableOperations.Select(o => o.Identifier));

            await Run(tableOperations[0], Values("AccountNum", "C-1", "Name", "Acme", "CreditMax", "500"));
            await Run(tableOperations[0], Values("AccountNum", "C-2", "Name", "Bolt Co", "CreditMax", "100"));
            // The update passes only AccountNum and CreditMax. The query below still finds Name as
            // Acme, so fields left out of the update keep their values.
            Assert.Equal(BooleanTrinket.True, await Run(tableOperations[1], Values("AccountNum", "C-1", "CreditMax", "750")));

            var query = Operations("Queries", "CustTableQuery").Single();
            // Here unmapped inputs get NotSet instead of Ignore. The Name filter Ac* matches Acme
            // but not Bolt Co, so exactly one row is expected.
            var rows = await ((TableTrinket)await Run(query, Values("Name", "Ac*"), RuntimeMode.NotSet)).ToRecords();
            Assert.Equal(new[] { "C-1:Acme:750" }, rows.Select(r => string.Join(":", new[] { "AccountNum", "Name", "CreditMax" }.Select(f => r[f].ConvertToStringTrinket().Value))));

            var method = Operations("Classes", "CustCredit").Single();
            // After the update, CreditMax for C-1 is 750, so an amount of 200 leaves 750 - 200 =
            // 550.
            var available = await Run(method, Values("accountNum", "C-1", "amount", "200"));
            // The value is parsed and printed with the invariant culture, so the comparison does
            // not depend on the current culture's decimal separator.
            Assert.Equal("550", decimal.Parse(available.ConvertToStringTrinket().Value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
        }

        [Fact]
        public async Task UpdatingAMissingRecordFailsWithTheAosMessage()
        {
            var update = Operations("Tables", "CustTable").Single(o => o.Identifier == "UpdateCustTable");
            // C-9 was never created in this test, so the update fails with a message from the AOS.
            var error = await Assert.ThrowsAnyAsync<Exception>(() => Run(update, Values("AccountNum", "C-9", "Name", "Nobody")));
            Assert.Contains("record does not exist", error.Message);
            // TestCredentials checks a user and password against the users registered in the
            // constructor.
            Assert.False(connector.TestCredentials("axuser", "wrong"));
            Assert.True(connector.TestCredentials("axuser", "secret"));
        }

        [Fact]
        public async Task AStepRunUnderItsOwnAccountLeavesTheConfiguredAccountToTheNextStep()
        {
            var create = Operations("Tables", "CustTable").Single(o => o.Identifier == "CreateCustTable");
            // The first run supplies its own wrong password and fails. The second run supplies
            // none and succeeds, so the failed step's account did not stay on the connector.
            await Assert.ThrowsAnyAsync<Exception>(() => Run(create, Values("AccountNum", "C-3", "Name", "Crane"), user: "axuser", password: "wrong"));
            Assert.Equal(BooleanTrinket.True, await Run(create, Values("AccountNum", "C-3", "Name", "Crane")));
        }
    }
}
