/*
 * Tests the flow scripting layer on a variable space that holds a customer record, a two-row lines
 * table and total = 7. Templates resolve either to text or to a trinket. A FlowScriptProgram runs
 * with the server's directory-sync functions added to its scope. Expressions are checked against
 * declared variables only, and malformed or unknown ones are rejected with FlowScriptException.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Scripting;
using Xunit;

namespace ElbeRix.Tests.Engine
{
    public class FlowScriptTests
    {
        /// <summary>
        /// Builds a new space on every call, so a script that changes variables in one test cannot
        /// affect another.
        /// </summary>
        private static TrinketDictionary Space()
        {
            var lines = new TableTrinket(new MemoryTableTrinketDataProvider(new[] { "item", "qty" }, new[]
            {
                new Trinket[] { StringTrinket.Create("pen"), NumericTrinket.Create(2) },
                new Trinket[] { StringTrinket.Create("ink"), NumericTrinket.Create(1) },
            }));
            return new TrinketDictionary
            {
                { "customer", new RecordTrinket(new Dictionary<string, Trinket> { { "name", StringTrinket.Create("Ann") } }) },
                { "lines", lines },
                { "total", NumericTrinket.Create(7) },
            };
        }

        [Fact]
        public async Task TemplateResolvesRecordFieldsArithmeticAndTables()
        {
            // total is 7, so {total * 2} resolves to 14. A record field is reached with a dot.
            var text = await new TemplateString("Dear {customer.name}, you owe {total * 2}").ResolveToString(Space());
            Assert.Equal("Dear Ann, you owe 14", text);

            // The map yields one output row for each of the two source rows, with amounts 6 and 3
            // from qty 2 and 1. Only the row count is asserted.
            var table = (TableTrinket)await new TemplateString("{map lines as [amount: qty * 3]}").ResolveToTrinket(Space());
            var rows = await table.ToRecords();
            Assert.Equal(2, rows.Count);
        }

        [Fact]
        public async Task AdSyncScriptCallsTheServersNativeFunctions()
        {
            // As the server's directory sync runs a configuration script for one user.
            var profile = new ServerUser("jane");
            // The sync context wraps an empty directory user together with the server profile that
            // the script's functions write into.
            var context = new AdSyncUserContext(new EmptyAdSyncUser("jane"), profile, true);
            // total is 7, so the if branch runs, and SetUserProperty stores the customer name
            // joined to -ops by the & operator.
            var program = new FlowScriptProgram("SetLanguage(\"SV\");\nif (total > 5) { SetUserProperty(\"dept\", customer.name & \"-ops\"); }\nreturn 0;",
                new FlowScriptContext(FlowScriptContext.LatestVersion));

            // The scope callback adds the sync functions before the script runs, so SetLanguage
            // and SetUserProperty can be resolved.
            await program.Execute(Space(), scope => new AdSyncScriptingFunctions(context).AddToScope(scope));

            // The script passed SV, and the profile ends up holding the lower-case code.
            Assert.Equal("sv", profile.Language);
            Assert.Equal("Ann-ops", context.UserProperties["dept"].ConvertToStringTrinket().Value);
        }

        [Fact]
        public async Task MalformedScriptsAreReportedWithTheirPosition()
        {
            var variables = new WorkflowVariableCollection(new RecordVariable("customer", "name"), new SimpleVariable("total"));
            // The dangling + is caught when checking, with no values present, and the message
            // gives the position of the problem.
            var unfinished = await Assert.ThrowsAsync<FlowScriptException>(() => new TemplateString("Hi {customer.name + }").CheckExpressionsForStringOutput(variables).AsTask());
            Assert.Contains("position", unfinished.Message);
            // customer is declared with the single field name, so customer.age is rejected and the
            // message names age.
            var unknown = await Assert.ThrowsAsync<FlowScriptException>(() => new FlowScriptExpression("customer.age + 1").Check(variables).AsTask());
            Assert.Contains("age", unknown.Message);
        }
    }
}
