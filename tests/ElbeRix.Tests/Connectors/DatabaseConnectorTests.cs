/*
 * Runs database connector steps against a MySQL server on the loopback address. The steps are a
 * script that creates a table, an iterated insert, a parameterized query read back as a table, a
 * configuration check and a failing query. Each test instance builds and initializes its own
 * connector in the constructor. The Run helper turns an element name and SQL text into a parsed
 * task and executes it with in-memory support objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Diagnostic;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    /// <summary>
    /// The database connector as the server runs a step, against the MariaDB that .ci/run starts on 127.0.0.1
    /// (database elberix_test, user elberix).
    /// </summary>
    public class DatabaseConnectorTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets a freshly
        /// initialized connector.
        /// </summary>
        private readonly DatabaseConnector connector = new DatabaseConnector();

        public DatabaseConnectorTests()
        {
            connector.Initialize(new Dictionary<string, string>
            {
                { "serverType", "MySql" }, { "userName", "elberix" }, { "password", "elberix" },
                { "instance", "Server=127.0.0.1;Database=elberix_test;Port=3306" },
            }, null, "db", null);
        }

        /// <summary>
        /// Builds an element in the connector's namespace that holds a code child with the SQL
        /// text. The optional iterator attribute names the input the step repeats over, and the
        /// input is copied as in ConnectorRun.
        /// </summary>
        private Task<Trinket> Run(string element, string code, IDictionary<string, Trinket> input, string iterator = null)
        {
            XNamespace ns = connector.Namespace;
            var config = new XElement(ns + element, new XElement(ns + "code", code));
            if (iterator != null) config.Add(new XAttribute("iterator", iterator));
            return connector.ParseTask(config).Execute(new Dictionary<string, Trinket>(input), "", "", Enumerable.Empty<ITaskAuthorization>(),
                new InMemoryTreasurer(), null, TableTrinketFactory.StoreInMemoryFactory(), new TimeMeasurement("test"));
        }

        [Fact]
        public async Task ScriptWithIteratorInsertsAndParameterizedQueryReadsRowsAsTable()
        {
            // Eight hex digits of a GUID give each run its own table name; the table is not
            // dropped afterwards.
            var table = "people_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            await Run("script", $"CREATE TABLE {table} (id INT, name VARCHAR(20))", new Dictionary<string, Trinket>());
            var rows = new TableTrinket(new MemoryTableTrinketDataProvider(new[] { "id", "name" }, new[]
            {
                new Trinket[] { NumericTrinket.Create(1), StringTrinket.Create("Ada") },
                new Trinket[] { NumericTrinket.Create(2), StringTrinket.Create("Bob") },
                new Trinket[] { NumericTrinket.Create(3), StringTrinket.Create("Cy") },
            }));
            // With iterator "rows", the insert runs for each row and takes @id and @name from that
            // row's columns. The query below finds ids 2 and 3 among the inserted rows.
            await Run("script", $"INSERT INTO {table} (id, name) VALUES (@id, @name)", new Dictionary<string, Trinket> { { "rows", rows } }, "rows");

            // The quoted aliases name the fields id and name, and @minId is bound from the input
            // of that name. With 2, only Bob and Cy pass the filter, in id order.
            var result = (TableTrinket)await Run("query", $"SELECT id AS \"id\", name AS \"name\" FROM {table} WHERE id >= @minId ORDER BY id",
                new Dictionary<string, Trinket> { { "minId", NumericTrinket.Create(2) } });

            var records = await result.ToRecords();
            Assert.Equal(new[] { "Bob", "Cy" }, records.Select(r => r["name"].ConvertToStringTrinket().Value));
        }

        [Fact]
        public void ConfigurationCheckBlocksAFieldThatIsNoVariableName()
        {
            // As the Studio's pre-run check asks the step (DatabaseConnectorTask.FindErrors), with the system variables the query uses.
            XNamespace ns = connector.Namespace;
            // The check is given userId and a record openIdLogin with two fields, the system
            // variables the query may use.
            var variables = new WorkflowVariableCollection(new SimpleVariable("userId"), new RecordVariable("openIdLogin", new[] { "AccessToken", "IdentityToken" }));
            IEnumerable<TaskConfigurationError> Check(string code) => connector.ParseTask(new XElement(ns + "singleValueQuery", new XElement(ns + "code", code))).FindErrors(variables);

            // "select 1" yields a field named 1, which is not a variable name, so exactly one
            // blocking error is reported. Aliasing the column as "one" leaves no error.
            var error = Assert.Single(Check("select 1"));
            Assert.Equal("The name is reserved for the field name: 1", error.Text);
            Assert.True(error.IsBlocker);
            Assert.Empty(Check("select 1 as \"one\""));
        }

        [Fact]
        public async Task WrongSqlFailsWithTheDatabasesMessage()
        {
            // Only the column name is asserted, since the rest of the message is the database's
            // own wording.
            var error = await Assert.ThrowsAnyAsync<Exception>(() => Run("singleValueQuery", "SELECT nope AS \"v\"", new Dictionary<string, Trinket>()));
            Assert.Contains("nope", error.Message);
        }
    }
}
