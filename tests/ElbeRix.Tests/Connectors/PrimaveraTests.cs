/*
 * Runs Primavera P6 connector steps against a P6 web-services server started on a free local port
 * for each test, and checks results both through the connector and in the server's own records.
 * The two helpers build a connector for user "planner" with a chosen password and turn a table
 * result into string dictionaries, so every assertion compares text. The first test chains project
 * and activity reads, a status update, a note and a call refused for a wrong password on one
 * server. The second checks the actual dates after completion, and the third calls a non-public
 * business-day helper through reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ElbeRix.Flow.Connector.Primavera;
using ElbeRix.Flow.Engine.Runtime.Data;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    /// <summary>P6 steps against the P6 web services stand-in (stubs/P6WebServices) on 127.0.0.1.</summary>
    public class PrimaveraTests
    {
        /// <summary>
        /// The password is a parameter so that one running server can be called with accepted and
        /// refused credentials.
        /// </summary>
        private static PrimaveraConnector Connector(string url, string password) => ApiStep.Connector<PrimaveraConnector>(
            new PrimaveraConnectorConfiguration { Url = url, UserName = "planner", Password = password });

        /// <summary>
        /// Awaits the step and casts its result to TableTrinket, so a step that returns no table
        /// throws InvalidCastException. Each field becomes its ToString text, and a null value
        /// stays null.
        /// </summary>
        private static async Task<List<IDictionary<string, object>>> Records(Task<Trinket> step) =>
            (await ((TableTrinket)await step).ToRecords()).Select(r => (IDictionary<string, object>)r.ToDictionary(f => f.Key, f => (object)f.Value?.ToString())).ToList();

        [Fact]
        public async Task ReadsProjectsAndActivitiesUpdatesAStatusCreatesANoteAndReportsARefusedCall()
        {
            // The server is started on the same URL the connector is given, including the trailing
            // slash of the services path.
            var url = $"http://127.0.0.1:{ConnectorRun.FreePort()}/p6ws/services/";
            using (var p6 = P6WebServices.P6WebServices.Start(url, "planner", "p6-pw"))
            {
                var connector = Connector(url, "p6-pw");
                // Two projects match the name "example". Their ids are sorted before comparing
                // because the test does not rely on the response order.
                var projects = await Records(ApiStep.Run(connector, "Projects", "GetProjectsByName", ("projectName", "example")));
                Assert.Equal(new[] { "EX-1", "EX-2" }, projects.Select(p => p["Id"]).OrderBy(i => i));

                var activities = await Records(ApiStep.Run(connector, "Activities", "GetActivitiesByProjectObjectId", ("projectObjectId", "4711")));
                Assert.Equal(new[] { "Foundations", "Steel structure" }, activities.Select(a => a["Name"]).OrderBy(n => n));
                // Activity 102 starts as NotStarted, which is the baseline the later updates
                // change.
                Assert.Equal("NotStarted", activities.Single(a => (string)a["ObjectId"] == "102")["Status"]);

                // The update returns a value whose text is empty, and that empty text is what
                // counts as success here.
                Assert.Equal("", (await ApiStep.Run(connector, "Activities", "UpdateActivityStatus", ("activityObjectId", "102"), ("statusValue", "InProgress"))).ToString());
                activities = await Records(ApiStep.Run(connector, "Activities", "GetActivitiesByProjectObjectId", ("projectObjectId", "4711")));
                // The connector reads the status back as "InProgress", while the server stores "In
                // Progress" with a space. The connector therefore converts between the two
                // spellings in both directions.
                Assert.Equal("InProgress", activities.Single(a => (string)a["ObjectId"] == "102")["Status"]);
                Assert.Equal("In Progress", p6.Records("Activity").Single(a => a["ObjectId"] == "102")["Status"]);

                // Creating the note returns a value whose text is "True".
                Assert.Equal("True", (await ApiStep.Run(connector, "ActivityNotes", "CreateActivityNote", ("projectObjectId", "4711"),
                    ("activityObjectId", "102"), ("notebookTopicObjectId", "31"), ("note", "Steel delivered"))).ToString());
                var notes = await Records(ApiStep.Run(connector, "ActivityNotes", "GetActivityNotesByActivityObjectId", ("activityObjectId", "102")));
                Assert.Equal("Steel delivered", notes.Single()["Note"]);
                Assert.Equal("31", notes.Single()["NotebookTopicObjectId"]);
                // The notebook topic query with this filter returns an empty table.
                Assert.Empty(await Records(ApiStep.Run(connector, "P6Helper", "GetNotebookTopic", ("filter", "Name='Schedule'"))));

                // A wrong password does not throw. The step returns a value whose text carries the
                // authentication failure.
                var refused = await ApiStep.Run(Connector(url, "wrong"), "Activities", "UpdateActivityStatus", ("activityObjectId", "102"), ("statusValue", "Completed"));
                Assert.Contains("Authentication failed", refused.ToString());
                // The server still holds "In Progress", so the refused call changed nothing.
                Assert.Equal("In Progress", p6.Records("Activity").Single(a => a["ObjectId"] == "102")["Status"]);
            }
        }

        [Fact]
        public async Task ACompletedActivityReadsBackWithItsActualStartAndFinish()
        {
            var url = $"http://127.0.0.1:{ConnectorRun.FreePort()}/p6ws/services/";
            using (var p6 = P6WebServices.P6WebServices.Start(url, "planner", "p6-pw"))
            {
                var connector = Connector(url, "p6-pw");
                // Completing the activity also returns empty text on success.
                Assert.Equal("", (await ApiStep.Run(connector, "Activities", "UpdateActivityStatus", ("activityObjectId", "102"), ("statusValue", "Completed"))).ToString());
                var activities = await Records(ApiStep.Run(connector, "Activities", "GetActivitiesByProjectObjectId", ("projectObjectId", "4711")));
                // The start date comes back as a short date in the current culture followed by "
                // A". The expected value is built with ToShortDateString so that it holds under
                // any culture.
                Assert.Equal(new DateTime(2026, 2, 2).ToShortDateString() + " A", activities.Single(a => (string)a["ObjectId"] == "102")["Start"]);
                // The server stores the actual finish with a 17:00 time of day.
                Assert.Equal("2026-03-13T17:00:00", p6.Records("Activity").Single(a => a["ObjectId"] == "102")["ActualFinishDate"]);
            }
        }

        [Fact]
        public void OneBusinessDayAcrossAWeekendLandsOnTheNextBusinessDay()
        {
            // Helper is not public, so it is looked up by full name. If that name changes, GetType
            // returns null and the next line throws.
            var helper = typeof(PrimaveraConnector).Assembly.GetType("ElbeRix.Flow.Connector.Primavera.P6Classes.Helper");
            var add = helper.GetMethod("AddBusinessDays", BindingFlags.Static | BindingFlags.NonPublic);
            // The method is looked up by the name as it is spelled in the assembly.
            var subtract = helper.GetMethod("SubstractBusinessDays", BindingFlags.Static | BindingFlags.NonPublic);

            // Adding one business day to a Friday skips the weekend and gives the next Monday at
            // midnight.
            Assert.Equal(new DateTime(2026, 3, 16), add.Invoke(null, new object[] { new DateTime(2026, 3, 13), 1 }));
            // Subtracting one business day from that Monday gives the Friday before at 17:00, not
            // at midnight, so subtracting is not the exact inverse of adding.
            Assert.Equal(new DateTime(2026, 3, 13, 17, 0, 0), subtract.Invoke(null, new object[] { new DateTime(2026, 3, 16), 1 }));
        }
    }
}
