/*
 * Checks that ExternalOAuth2ProviderConnector gets a token from a local token endpoint when its
 * JWT assertion is signed with the certificate the endpoint trusts, and is refused otherwise.
 * Certificate runs openssl twice to make a key pair on disk. Settings builds the connector
 * configuration as string settings. GetToken initializes a connector with those settings, takes
 * the single operation of its single root node and runs it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.ExternalOAuth2Provider;
using ElbeRix.Flow.Engine.Runtime.Data;
using OAuthTokenEndpoint;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    public class ExternalOAuth2ProviderTests
    {
        /// <summary>A self-signed key pair: the .pfx (password "pw", in a form Mono reads) and its public .pem.</summary>
        internal static (string Pfx, string Pem) Certificate(string dir, string name)
        {
            // Each openssl call runs in dir and fails the test with openssl's error output if it
            // exits non-zero. Standard error is read to the end before WaitForExit, so the process
            // cannot block on a full pipe.
            void OpenSsl(string arguments)
            {
                using (var process = Process.Start(new ProcessStartInfo("openssl", arguments) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardError = true }))
                {
                    var error = process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    Assert.True(process.ExitCode == 0, error);
                }
            }
            // Writes an unencrypted private key (.key) and a self-signed certificate (.pem) that
            // is valid for two days.
            OpenSsl($"req -x509 -newkey rsa:2048 -nodes -keyout {name}.key -out {name}.pem -days 2 -subj /CN={name}");
            // Packs the key and certificate into the password-protected .pfx with SHA1 and 3DES.
            // The .key file stays in dir.
            OpenSsl($"pkcs12 -export -out {name}.pfx -inkey {name}.key -in {name}.pem -passout pass:pw -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1");
            return (Path.Combine(dir, name + ".pfx"), Path.Combine(dir, name + ".pem"));
        }

        /// <summary>A client-credentials request with a JWT assertion signed by the certificate file (password "pw").</summary>
        internal static Dictionary<string, string> Settings(string uri, string certificateFile)
        {
            var configuration = new ExternalOAuth2ProviderConfiguration { Uri = uri };
            // These headers go with the token request; the test checks that X-Tenant reaches the
            // endpoint.
            configuration.HeaderProperies.HeaderProperties = new Dictionary<string, string> { { "X-Tenant", "elberix" } };
            configuration.BodyProperies.BodyProperties["grant_type"] = "client_credentials";
            configuration.BodyProperies.BodyProperties["client_assertion_type"] = "urn:ietf:params:oauth:client-assertion-type:jwt-bearer";
            configuration.Jwt.CertificateFilePath = certificateFile;
            configuration.Jwt.PasswordToCertificateFile = "pw";
            // The signed JWT is sent in the client_assertion form field, carrying the claims
            // below. Its aud is the token URI itself.
            configuration.Jwt.Assertion = "client_assertion";
            configuration.Jwt.Claims = new Dictionary<string, string> { { "iss", "client-1" }, { "sub", "client-1" }, { "aud", uri } };
            // The configuration is flattened into the string dictionary that both Initialize and
            // ConnectorRun.Run take.
            return configuration.ToDictionary();
        }

        private static Task<Trinket> GetToken(string uri, string certificateFile)
        {
            var settings = Settings(uri, certificateFile);
            var connector = new ExternalOAuth2ProviderConnector();
            connector.Initialize(settings, null, "test");
            // Single asserts that the connector exposes exactly one root node with exactly one
            // operation.
            var operation = ((IApiSourceExtended)connector.ApiSource).MetadataService.GetRootNodes(new GetRootNodesRequest()).ApiTreeNodes.Single().Operations.Single();
            return ConnectorRun.Run(connector, new MethodCallTask(operation, null, null).ToXml(), new Dictionary<string, Trinket>(), settings);
        }

        [Fact]
        public async Task GetsATokenForASignedAssertionAndIsRefusedForAnUntrustedOne()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "oauth-" + Guid.NewGuid().ToString("N"))).FullName;
            var trusted = Certificate(dir, "trusted");
            var other = Certificate(dir, "other");
            var uri = $"http://127.0.0.1:{ConnectorRun.FreePort()}/oauth2/token";
            // The endpoint trusts only the public certificate of the trusted pair. Disposing it
            // stops it after both requests.
            using (var endpoint = TokenEndpoint.Start(uri, new X509Certificate2(trusted.Pem)))
            {
                var token = (await GetToken(uri, trusted.Pfx)).ToString();
                // The token is expected to be 32 lowercase hexadecimal digits.
                Assert.Matches("^[0-9a-f]{32}$", token);
                Assert.Equal("elberix", endpoint.LastHeaders["X-Tenant"]);
                Assert.Equal("client_credentials", endpoint.LastForm["grant_type"]);

                // The other pair's .pfx signs an assertion that the endpoint cannot verify against
                // its trusted certificate. The endpoint answers invalid_client, and the run
                // throws.
                var refused = await Assert.ThrowsAnyAsync<Exception>(() => GetToken(uri, other.Pfx));
                Assert.Contains("invalid_client", refused.ToString());
            }
        }
    }
}
