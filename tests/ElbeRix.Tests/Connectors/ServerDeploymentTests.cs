/*
 * Runs connector steps in a copied server deployment supplied by the ServerDeployment class
 * fixture, so all tests of a class share one copy. Two helpers run an external program, through
 * mono when the test runs on Mono, returning its combined output, and compile C# source into files
 * beside the deployment, failing on any compile error. The first class covers a wrapped class
 * library registered as custom connector, an AD scenario in a child process, a URL shortener
 * through a second deployment with a replaced setting, and FTP and SFTP file round trips. The
 * second class also takes the Server collection's ServerFixture for the flow, OAuth2 and BarTender
 * species.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using ElbeRix.Flow.Connector.AD;
using ElbeRix.Flow.Connector.Flow;
using ElbeRix.Flow.Connector.FTP;
using ElbeRix.Flow.Connector.SFTP;
using ElbeRix.Tests.Server;
using Microsoft.CSharp;
using OAuthTokenEndpoint;
using UrlShortener;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    /// <summary>Steps of connectors created from the server's deployment (see ServerDeployment).</summary>
    public class ServerDeploymentTests : IClassFixture<ServerDeployment>
    {
        private readonly ServerDeployment deployment;

        public ServerDeploymentTests(ServerDeployment deployment)
        {
            this.deployment = deployment;
        }

        /// <summary>
        /// On Mono, Type.GetType("Mono.Runtime") is non-null and the program is passed to mono as
        /// its first argument.
        /// </summary>
        private static string Run(string exe, string arguments, string folder)
        {
            var mono = Type.GetType("Mono.Runtime") != null;
            var start = new ProcessStartInfo(mono ? "mono" : exe, (mono ? $"\"{exe}\" " : "") + arguments)
            {
                WorkingDirectory = folder, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            };
            using (var process = Process.Start(start))
            {
                // Standard error is read asynchronously while standard output is read to the end,
                // so neither pipe fills and stalls the child; the result is stdout followed by
                // stderr.
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd() + error.Result;
                process.WaitForExit();
                return output;
            }
        }

        private static string Compile(string output, bool executable, string source, params string[] references)
        {
            // System.dll is always referenced besides the given ones; warnings are allowed, and
            // the output path is returned unchanged.
            var parameters = new CompilerParameters(new[] { "System.dll" }.Concat(references).ToArray(), output) { GenerateExecutable = executable };
            var compiled = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, source);
            Assert.DoesNotContain(compiled.Errors.Cast<CompilerError>(), e => !e.IsWarning);
            return output;
        }

        [Fact]
        public void AWrappedDllRunsAsACustomConnector()
        {
            // A plain class library, wrapped by the wrapper the server deploys, as its callers run it: from the server's bin.
            var small = Compile(Path.Combine(deployment.Bin, "..", "SmallLib.dll"), false,
                "namespace SmallLib { [System.ComponentModel.DisplayName(\"Calculator\")] public class Calculator { public int Add(int a, int b) { return a + b; } } }");
            // Runs with the bin as working directory; the next assertion expects
            // SmallLib.Connector.dll there and shows the wrapper's output if it is missing.
            var output = Run(Path.Combine(deployment.Bin, "ElbeRix.Flow.Connector.Wrapper.exe"), $"SmallLib.Connector.dll \"{small}\"", deployment.Bin);
            Assert.True(File.Exists(Path.Combine(deployment.Bin, "SmallLib.Connector.dll")), output);
            Directory.CreateDirectory(Path.Combine(deployment.Bin, "CustomConnectors"));
            // Registers species smalllib as the wrapper type from SmallLib.Connector;
            // DeployedSteps reads this file from the bin of its domain when it creates connectors.
            File.WriteAllText(Path.Combine(deployment.Bin, "CustomConnectors", "CustomConnectors.xml"),
                "<connectors><connector species=\"smalllib\" displayName=\"Small library\" assembly=\"SmallLib.Connector\" type=\"ElbeRix.Flow.Connector.Wrapper.ConnectorWrapper\" /></connectors>");

            // The class is picked by its display name Calculator; 20 + 22 gives 42.
            Assert.Equal("42", deployment.Steps.Run("smalllib", new Dictionary<string, string>(), "Calculator", "Add", "a", "20", "b", "22"));
        }

        /// <summary>
        /// The AccountManagement methods against the slapd of ADConnectorTests, in a child process on the deployment (Mono's LDAP
        /// client can take a process down when it closes a connection), a second time when the first run broke down that way.
        /// </summary>
        [Fact]
        public void ActiveDirectoryAnswersUserExistsExtForACreatedUser()
        {
            var settings = new ADConnectorConfiguration
            {
                LDAPPath = "LDAP://127.0.0.1/ou=Staff,dc=elberix,dc=local", LDAPUser = "cn=admin,dc=elberix,dc=local", LDAPPassword = "elberix", DomainName = "127.0.0.1"
            }.ToDictionary();
            // Template for one printed step; {0} receives the method name followed by name and
            // value pairs.
            var step = "System.Console.WriteLine(steps.Run(\"ad\", settings, \"Users\", {0}));";
            // The generated program creates DeployedSteps directly in its own process, with
            // settings as verbatim strings whose quotes are doubled, and prints the marker only if
            // all four steps return without throwing.
            var source = "static class R { static void Main(string[] a) { var steps = new ElbeRix.Tests.Connectors.DeployedSteps();"
                + " var settings = new System.Collections.Generic.Dictionary<string, string> { " + string.Join(", ", settings.Select(s => $"{{ @\"{s.Key}\", @\"{s.Value.Replace("\"", "\"\"")}\" }}")) + " };"
                + string.Format(step, "\"CreateUserAccount\", \"loginName\", a[0], \"firstName\", \"Jane\", \"lastName\", \"Doe\"")
                + string.Format(step, "\"UserExistsExt\", \"userName\", a[0]") + string.Format(step, "\"RemoveUser\", \"userName\", a[0]")
                + string.Format(step, "\"UserExistsExt\", \"userName\", a[0]") + " System.Console.WriteLine(\"SCENARIO PASSED\"); } }";
            // References the ElbeRix.Tests.dll that ServerDeployment copied into the bin, so
            // DeployedSteps resolves from there.
            var exe = Compile(Path.Combine(deployment.Bin, "ad-steps.exe"), true, source, Path.Combine(deployment.Bin, "ElbeRix.Tests.dll"));
            // The copied configuration gives the child process the deployment's Web.config
            // settings.
            File.Copy(deployment.ConfigurationFile, exe + ".config", true);

            var output = "";
            // At most two runs; the second happens only when the first output lacks the marker.
            for (var attempt = 0; attempt < 2 && !output.Contains("SCENARIO PASSED"); attempt++)
            {
                // A fresh login name per run, "jdeploy" plus eight hex digits, so a second run
                // never meets a user the first may have left.
                output = Run(exe, "jdeploy" + Guid.NewGuid().ToString("N").Substring(0, 8), deployment.Bin);
            }
            // Lines: the create's answer, exists, removed, exists.
            var lines = output.Split('\n').Select(l => l.Trim()).ToList();
            // The four step lines must directly precede the marker, so at least four lines are
            // needed before it.
            var end = lines.IndexOf("SCENARIO PASSED");
            Assert.True(end >= 4, output);
            // Create and remove print empty lines; the existence checks print True, then False.
            Assert.Equal(new[] { "", "True", "", "False" }, lines.Skip(end - 4).Take(4));
        }

        [Fact]
        public void GoogleShortensAndExpandsWithStepsPickedFromItsMetadataTree()
        {
            // A free port, so the shortening service and the deployment's setting point at the
            // same fresh address.
            var baseAddress = $"http://127.0.0.1:{ConnectorRun.FreePort()}/urlshortener/v1/url";
            // A second deployment with UrlShortenerBaseAddress replaced; both it and the service
            // are disposed when the block ends.
            using (UrlShortenerService.Start(baseAddress))
            using (var google = new ServerDeployment(("UrlShortenerBaseAddress", baseAddress)))
            {
                // The short URL must lie under the base address, and expanding it must give back
                // the original.
                var shortUrl = google.Steps.Run("google", new Dictionary<string, string>(), "URLShortener", "ShortenUrl", "urlToShorten", "https://example.org/a/long/path");
                Assert.StartsWith(baseAddress + "/", shortUrl);
                Assert.Equal("https://example.org/a/long/path", google.Steps.Run("google", new Dictionary<string, string>(), "URLShortener", "ExpandUrl", "urlToExpand", shortUrl));
            }
        }

        /// <summary>The vsftpd (:2121) and sshd (:2222) of FtpTests and SftpTests.</summary>
        [Fact]
        public void FtpAndSftpDownloadStreamStepsHandBackTheFile()
        {
            // Configurations are turned into string dictionaries, the form DeployedSteps.Run takes
            // into the deployment's domain.
            var ftp = new FTPConnectorConfiguration { Address = "127.0.0.1", Port = 2121, Username = "flowtest", Password = "flowtest-pw" }.ToDictionary();
            var sftp = new SFTPConnectorConfiguration
            {
                Address = "127.0.0.1", Port = 2222, Username = "flowtest", Password = "flowtest-pw",
                ServerValidationSettings = new ServerValidationSettings { ServerValidation = ServerValidation.PublicKey, ServerPublicSSHKey = File.ReadAllText("/tmp/flowtest-hostkey.pub") },
            }.ToDictionary();
            foreach (var (species, settings) in new[] { ("ftp", ftp), ("sftp", sftp) })
            {
                // A unique file name per species and run, so files left by an earlier run cannot
                // collide.
                var name = species + "-stream-" + Guid.NewGuid().ToString("N") + ".txt";
                var local = Path.Combine(Path.GetTempPath(), name);
                File.WriteAllText(local, "hello " + species);
                try
                {
                    deployment.Steps.Run(species, settings, "UploadOperations", "UploadFile", "localFilename", local, "remoteFilename", name);
                    // DownloadStream's result is a binary stream, which DeployedSteps describes as
                    // UTF-8 text.
                    Assert.Equal("hello " + species, deployment.Steps.Run(species, settings, "DownloadOperations", "DownloadStream", "remoteFilename", name));
                    deployment.Steps.Run(species, settings, "FileOperations", "RemoveFile", "path", name);
                }
                finally
                {
                    // Only the local file is cleaned here; the remote removal is a step inside the
                    // try, so a failed assertion leaves the remote file.
                    File.Delete(local);
                }
            }
        }
    }

    /// <summary>The connectors joined to the server in Connectors.xml, from its deployment.</summary>
    [Collection("Server")]
    public class ServerDeploymentSpeciesTests : IClassFixture<ServerDeployment>
    {
        private readonly ServerFixture server;
        private readonly ServerDeployment deployment;

        /// <summary>
        /// The ServerFixture comes from the "Server" collection and the deployment from the class
        /// fixture.
        /// </summary>
        public ServerDeploymentSpeciesTests(ServerFixture server, ServerDeployment deployment)
        {
            this.server = server;
            this.deployment = deployment;
        }

        [Fact]
        public void FlowListsTheServersUsersOAuth2GetsATokenAndBarTenderIsRegistered()
        {
            // A record is described as name=value pairs, so the admin's row contains
            // "Login=ADMIN".
            var users = deployment.Steps.Run("flow", new FlowConnectorConfiguration { Url = server.Address, User = "ADMIN", Password = "admin" }.ToDictionary(), "Users", "GetUsers");
            Assert.Contains("Login=ADMIN", users);

            // The certificate files go in a folder beside the bin, inside the deployment's
            // temporary folder.
            var dir = Directory.CreateDirectory(Path.Combine(deployment.Bin, "..", "oauth")).FullName;
            var certificate = ExternalOAuth2ProviderTests.Certificate(dir, "trusted");
            var uri = $"http://127.0.0.1:{ConnectorRun.FreePort()}/oauth2/token";
            using (TokenEndpoint.Start(uri, new X509Certificate2(certificate.Pem)))
            {
                // The token must be exactly 32 lowercase hex digits.
                Assert.Matches("^[0-9a-f]{32}$", deployment.Steps.Run("externalOAuth2Provider", ExternalOAuth2ProviderTests.Settings(uri, certificate.Pfx), "ExternalOAuth2ProviderApi", "GetAccessToken"));
            }

            // Only resolves the species to its connector type; no step runs.
            Assert.Equal("ElbeRix.Flow.Connector.BarTender.BarTenderConnector", deployment.Steps.TypeOf("bartender"));
        }
    }
}
