/*
 * Runs the database connector configured for IFS Applications 10 against an in-memory IFS
 * instance, as the server would run a step. One test sets up a logical unit with rows and a
 * method, calls the method through a script step with binds, then reads the changed rows through a
 * query step and checks credential tests. The other calls the connector's internal connection
 * string builder by reflection to check that an awkward password survives quoting.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Engine.Runtime.Data;
using Ifs.Fnd;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    /// <summary>The database connector configured for IFS 10, run as the server runs a step, against the stand-in IFS.</summary>
    public class IFSDatabaseConnectorTests
    {
        [Fact]
        public async Task ScriptCallsAMethodWithBindsAndQueryReadsTheChangedRowsAndAWrongPasswordIsRefused()
        {
            // The instance name carries a port number from ConnectorRun.FreePort, so the Reset
            // below clears an instance of this run's own name.
            var server = "ifs-db-" + ConnectorRun.FreePort();
            IfsSystem.Reset(server);
            IfsSystem.AddUser(server, "ifsapp", "secret");
            IfsSystem.AddLogicalUnit(server, "ORDER", "Customer Orders", "CustomerOrder",
                ("ORDER_NO", "Order No", "STRING(12)", "KMI-L"), ("CUSTOMER_NO", "Customer", "STRING(20)", "AMIU-"), ("QTY", "Quantity", "NUMBER", "A-IU-"), ("PRICE", "Price", "NUMBER", "A-IU-"));
            // Customer C1 owns A1 (quantity 2, price 20) and A2 (quantity 1, price 5); B1 belongs
            // to C2 and never shows in the query.
            IfsSystem.Execute(server, "INSERT INTO CUSTOMER_ORDER VALUES ('1', '1', 'A1', 'C1', 2, 20), ('2', '1', 'A2', 'C1', 1, 5), ('3', '1', 'B1', 'C2', 4, 7)");
            // The method lowers the price by the given percent and returns it: for A1 with 10, 20
            // * (100 - 10) / 100 = 18.
            IfsSystem.AddMethod(server, "CustomerOrder", "CustomerOrder", "CUSTOMER_ORDER_API", "Set_Discount",
                new[] { ("ORDER_NO_", "VARCHAR2", "IN"), ("PERCENT_", "NUMBER", "IN"), ("NEW_PRICE_", "NUMBER", "OUT") }, null,
                "UPDATE CUSTOMER_ORDER SET PRICE = PRICE * (100 - :PERCENT_) / 100 WHERE ORDER_NO = :ORDER_NO_; SELECT PRICE AS NEW_PRICE_ FROM CUSTOMER_ORDER WHERE ORDER_NO = :ORDER_NO_");
            var connector = new DatabaseConnector();
            // The "instance" entry names the in-memory instance set up above, and the login
            // matches the user added to it.
            var configuration = new Dictionary<string, string> { { "serverType", "IFSApplications10" }, { "userName", "ifsapp" }, { "password", "secret" }, { "instance", server } };
            XNamespace ns = connector.Namespace;

            var script = (RecordTrinket)await ConnectorRun.Run(connector, new XElement(ns + "script",
                    new XElement(ns + "code", "Customer_Order_API.Set_Discount(:order_no, :percent, :out_price);")),
                new Dictionary<string, Trinket> { { "order_no", StringTrinket.Create("A1") }, { "percent", NumericTrinket.Create(10) } }, configuration);
            var query = (TableTrinket)await ConnectorRun.Run(connector, new XElement(ns + "query",
                    new XElement(ns + "code", "SELECT ORDER_NO AS \"order\", QTY * PRICE AS \"total\" FROM CUSTOMER_ORDER WHERE CUSTOMER_NO = :customer ORDER BY ORDER_NO")),
                new Dictionary<string, Trinket> { { "customer", StringTrinket.Create("C1") } }, configuration);

            // The script's output record holds the discounted price of A1.
            Assert.Equal("18", script["price"].ConvertToStringTrinket().Value);
            // The query runs after the script, so A1's total is 2 * 18 = 36 while A2 stays 1 * 5 =
            // 5.
            Assert.Equal(new[] { "A1=36", "A2=5" }, (await query.ToRecords()).Select(r => r["order"].ConvertToStringTrinket().Value + "=" + r["total"].ConvertToStringTrinket().Value));
            Assert.True(connector.TestCredentials("ifsapp", "secret"));
            Assert.False(connector.TestCredentials("ifsapp", "wrong"));
        }

        [Fact]
        public void APasswordWithASemicolonAndAQuoteReachesTheProviderWhole()
        {
            // The builder and the enum are not reachable from the test's code, so both are fetched
            // by full name and invoked by reflection.
            var builder = typeof(DatabaseConnector).Assembly.GetType("ElbeRix.Flow.Connector.Database.DatabaseConnectionStringBuilder");
            var type = typeof(DatabaseConnector).Assembly.GetType("ElbeRix.Flow.Connector.Database.DatabaseType");
            var connectionString = (string)builder.GetMethod("CreateConnectionString").Invoke(null, new object[] { Enum.Parse(type, "IFS10"), "ifsapp", "se;cr\"et", "ifs-db", false, null });

            // Parsing the string back with the standard builder shows whether the ";" and the
            // quote were escaped: unescaped, the password would be cut off or split into extra
            // keys.
            var settings = new DbConnectionStringBuilder { ConnectionString = connectionString };
            Assert.Equal("se;cr\"et", settings["Password"]);
            // Exactly three keys means the password produced no stray entries.
            Assert.Equal(3, settings.Count);
        }
    }
}
