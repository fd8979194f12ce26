using System.Threading.Tasks;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Connector.Flow;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Tests.Connectors;
using Xunit;

namespace ElbeRix.Tests.Server
{
    /// <summary>The Flow connector (ElbeRix.Flow.Connector.Flow) administering the running server through its API, run as the server runs a step.</summary>
    [Collection("Server")]
    public class FlowConnectorTests
    {
        private readonly ServerFixture server;

        public FlowConnectorTests(ServerFixture server)
        {
            this.server = server;
        }

        private FlowConnector Connector(string password) => ApiStep.Connector<FlowConnector>(
            new FlowConnectorConfiguration { Url = server.Address, User = "ADMIN", Password = password });

        [Fact]
        public async Task ListsTheUsersOfTheServerAndRefusesAWrongPassword()
        {
            var users = await ((TableTrinket)await ApiStep.Run(Connector("admin"), "Users", "GetUsers")).ToRecords();
            Assert.Contains(users, r => r["Login"].ToString() == "ADMIN");

            // The login's refusal reaches the step as the client library's exception and message.
            var refused = await Assert.ThrowsAsync<FlowClientUserMessageException>(() => ApiStep.Run(Connector("wrong"), "Users", "GetUsers"));
            Assert.Equal("Invalid user name or password.", refused.Message);
        }
    }
}
