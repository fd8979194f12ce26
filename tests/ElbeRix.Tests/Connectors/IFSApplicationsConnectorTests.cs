/*
 * Runs methods of the connector end to end against a server simulated by IfsSystem. The
 * constructor writes the configuration file, seeds IfsSystem with a user, one logical unit with
 * four attributes and two methods, and only then initializes the connector with the same settings
 * dictionary that each metadata request reuses. Operation walks the metadata tree from module to
 * logical unit to operation and attaches its parameters. Run maps values to inputs, turns the
 * operation into a step through its XML form and executes it. The single test depends on call
 * order: order A1, created first, is read by every later call and removed before the last one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.Connector.IFSApplications10;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Diagnostic;
using Ifs.Fnd;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    /// <summary>
    /// The IFS Applications 10 connector as the server drives it: methods browsed through its metadata service and run
    /// as steps against the stand-in IFS (a customer order logical unit, a function and a procedure over it).
    /// </summary>
    public class IFSApplicationsConnectorTests : IDisposable
    {
        /// <summary>
        /// Static, so every test instance uses this one address; the constructor calls
        /// IfsSystem.Reset on it before seeding again.
        /// </summary>
        private static readonly string Server = "http://localhost:" + ConnectorRun.FreePort();
        private readonly IFSApplicationsConnector connector = new IFSApplicationsConnector();
        private readonly IApiConnectorMetadataService metadata;
        /// <summary>
        /// Passed to Initialize and also as Configuration in every metadata request, so browsing
        /// and running see the same server and user.
        /// </summary>
        private readonly Dictionary<string, string> settings = new() { { "serverName", Server }, { "user", "ifsapp" }, { "password", "secret" } };

        /// <summary>The site's IFS configuration, beside the connector contracts: IFS calls run in this AppDomain, the client assemblies are in the build folder.</summary>
        private readonly string configurationFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(ElbeRix.Flow.Connector.Configuration.IFSConfiguration).Assembly.Location), ElbeRix.Flow.Connector.Configuration.IFSConfiguration.FileName);

        public IFSApplicationsConnectorTests()
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            // Both AssemblyFolder attributes point at the test's base directory; the file must
            // exist before the connector is initialized at the end of the constructor.
            System.IO.File.WriteAllText(configurationFile, $"<IFSConfiguration OwnAppDomainRequired=\"false\"><IFS10 AssemblyFolder=\"{folder}\" /><IFSApplications10 AssemblyFolder=\"{folder}\" /></IFSConfiguration>");
            IfsSystem.Reset(Server);
            IfsSystem.AddUser(Server, "ifsapp", "secret");
            // ORDER and CustomerOrder are the exact identifiers that Operation later selects with
            // Single.
            IfsSystem.AddLogicalUnit(Server, "ORDER", "Customer Orders", "CustomerOrder",
                ("ORDER_NO", "Order No", "STRING(12)", "KMI-L"), ("CUSTOMER_NO", "Customer", "STRING(20)", "AMIU-"),
                ("QTY", "Quantity", "NUMBER", "A-IU-"), ("PRICE", "Price", "NUMBER", "A-IU-"));
            // Get_Total multiplies QTY by PRICE for one order; after Modify__ sets QTY to 4 with
            // PRICE 10 it returns 40.
            IfsSystem.AddMethod(Server, "CustomerOrder", "CustomerOrder", "CUSTOMER_ORDER_API", "Get_Total", new[] { ("ORDER_NO_", "VARCHAR2", "IN") }, "NUMBER",
                "SELECT QTY * PRICE FROM CUSTOMER_ORDER WHERE ORDER_NO = :ORDER_NO_");
            // Set_Discount has no return type and hands back NEW_PRICE_ as an output: with PRICE
            // 10 and PERCENT_ 25 the update gives 10 * (100 - 25) / 100 = 7.5.
            IfsSystem.AddMethod(Server, "CustomerOrder", "CustomerOrder", "CUSTOMER_ORDER_API", "Set_Discount",
                new[] { ("ORDER_NO_", "VARCHAR2", "IN"), ("PERCENT_", "NUMBER", "IN"), ("NEW_PRICE_", "NUMBER", "OUT") }, null,
                "UPDATE CUSTOMER_ORDER SET PRICE = PRICE * (100 - :PERCENT_) / 100 WHERE ORDER_NO = :ORDER_NO_; SELECT PRICE AS NEW_PRICE_ FROM CUSTOMER_ORDER WHERE ORDER_NO = :ORDER_NO_");
            connector.Initialize(settings, null, "ifs", null);
            // The cast throws InvalidCastException if the connector's ApiSource does not implement
            // IApiSourceExtended.
            metadata = ((IApiSourceExtended)connector.ApiSource).MetadataService;
        }

        public void Dispose() => System.IO.File.Delete(configurationFile);

        /// <summary>Browses module, logical unit and method as the Studio does, and fills the operation with its parameters.</summary>
        private OperationDescription Operation(string method)
        {
            // Single throws when a node is absent or listed twice, so a browse fault surfaces here
            // rather than in the step.
            var module = metadata.GetRootNodes(new GetRootNodesRequest { Configuration = settings }).ApiTreeNodes.Single(n => n.Identifier == "ORDER");
            var lu = metadata.GetChildNodes(new GetChildNodesRequest { Configuration = settings, ApiTreeNode = module }).ApiTreeNodes.Single(n => n.Identifier == "CustomerOrder");
            var operation = metadata.GetOperations(new GetOperationsRequest { Configuration = settings, ApiTreeNode = lu }).Operations.Single(o => o.Identifier == method);
            var parameters = metadata.GetParameters(new GetParametersRequest { Configuration = settings, Operation = operation }).Parameters;
            // Parameters are split by runtime type; any parameter that is neither an input nor an
            // output description is dropped.
            operation.Inputs = parameters.OfType<InputParameterDescription>().ToList();
            operation.Outputs = parameters.OfType<OutputParamterDescription>().ToList();
            return operation;
        }

        /// <summary>Maps the named inputs (also inside complex inputs) to variables of the same name; the others are left out.</summary>
        private Task<Trinket> Run(OperationDescription operation, params (string Name, object Value)[] values)
        {
            // Recursive local function that closes over values, so nested complex inputs get the
            // same rule as top-level ones.
            void Map(IEnumerable<InputParameterDescription> inputs)
            {
                foreach (var input in inputs)
                {
                    // A named input maps the variable of the same name, e.g. ORDER_NO becomes
                    // "{ORDER_NO}", which the input dictionary below supplies; every other input
                    // is set to Ignore rather than left unconfigured.
                    input.RuntimeValue = values.Any(v => v.Name == input.Identifier)
                        ? new RuntimeConfiguration { Mode = RuntimeMode.Mapping, MappingExpression = "{" + input.Identifier + "}" }
                        : new RuntimeConfiguration { Mode = RuntimeMode.Ignore };
                    Map(input.InputParameterDescriptions);
                }
            }
            Map(operation.Inputs);
            // The step is built by the connector from the task's XML, not from the description
            // object itself.
            var step = connector.ParseTask(new MethodCallTask(operation, null, null).ToXml());
            // Decimals become numeric trinkets and anything else is cast to string, so an int such
            // as 3 would throw InvalidCastException, which is why the test writes 3m; a name given
            // twice makes ToDictionary throw.
            var input = values.ToDictionary(v => v.Name, v => v.Value is decimal d ? NumericTrinket.Create(d) : (Trinket)StringTrinket.Create((string)v.Value));
            // Executes with empty strings, no task authorizations, an in-memory treasurer and
            // in-memory tables.
            return step.Execute(input, "", "", Enumerable.Empty<ITaskAuthorization>(), new InMemoryTreasurer(), null, TableTrinketFactory.StoreInMemoryFactory(), new TimeMeasurement("test"));
        }

        /// <summary>
        /// Parsing and printing in the invariant culture keeps '.' as separator on any machine; a
        /// decimal keeps the scale it parsed, so "7.50" would stay "7.50".
        /// </summary>
        private static string Number(Trinket value) => decimal.Parse(value.ConvertToStringTrinket().Value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);

        [Fact]
        public async Task LogicalUnitMethodsFunctionsAndProceduresRunOnTheServer()
        {
            // CUSTOMER_NO must come back as given, and OBJID must be filled even though no input
            // supplied it.
            var created = ((RecordTrinket)await Run(Operation("New__"), ("ORDER_NO", "A1"), ("CUSTOMER_NO", "C7"), ("QTY", 3m), ("PRICE", 10m))).ToDictionary();
            Assert.Equal("C7", created["CUSTOMER_NO"].ConvertToStringTrinket().Value);
            Assert.False(string.IsNullOrEmpty(created["OBJID"].ConvertToStringTrinket().Value));

            // Only ORDER_NO and QTY are mapped; PRICE is ignored and stays 10, which the total of
            // 4 * 10 = 40 in the next call confirms.
            Assert.Equal(BooleanTrinket.True, await Run(Operation("Modify__"), ("ORDER_NO", "A1"), ("QTY", 4m)));
            Assert.Equal("40", Number(await Run(Operation("Get_Total"), ("ORDER_NO_", "A1"))));
            // The step's result is the NEW_PRICE_ output, 25 percent off 10.
            Assert.Equal("7.5", Number(await Run(Operation("Set_Discount"), ("ORDER_NO_", "A1"), ("PERCENT_", 25m))));
            Assert.Equal(BooleanTrinket.True, await Run(Operation("Remove__"), ("ORDER_NO", "A1")));

            // After Remove__ the order row is gone, so Get_Total's query must fail with "no data
            // found".
            var error = await Assert.ThrowsAnyAsync<Exception>(() => Run(Operation("Get_Total"), ("ORDER_NO_", "A1")));
            Assert.Contains("no data found", error.Message);
        }
    }
}
