/*
 * Round-trips an SFTP connector configuration through ToDictionary and FromDictionary. It checks
 * that a top-level value, a field in the nested authentication section and a dictionary inside
 * that section all survive the flat form.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.SFTP;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    public class ConnectorConfigurationTests
    {
        [Fact]
        public void SettingsWithASubSectionRoundTripThroughTheStoredDictionary()
        {
            // As the server stores a connector's settings and hands them to Initialize again.
            var settings = new SFTPConnectorConfiguration { Port = 2222 };
            settings.Authentication.PrivateKeyPath = "/keys/id";
            // The key ends in a colon, and the assertion below reads it back under the same key,
            // so the flat form must keep keys exactly.
            settings.Authentication.InteractiveLogon = new Dictionary<string, string> { { "Password:", "pw" } };

            var read = ConnectorConfiguration.FromDictionary<SFTPConnectorConfiguration>(settings.ToDictionary());

            Assert.Equal(2222, read.Port);
            Assert.Equal("/keys/id", read.Authentication.PrivateKeyPath);
            Assert.Equal("pw", read.Authentication.InteractiveLogon["Password:"]);
        }
    }
}
