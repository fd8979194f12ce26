/*
 * Runs the AD connector's API methods one at a time against an LDAP directory and checks the
 * results, partly through the connector and partly by reading the directory directly. Call
 * reflects a method of a connector API class into a method description with constant inputs,
 * serializes it as a task and runs it through ConnectorRun with the shared Settings. The fact
 * compiles a small executable whose Main awaits Scenario and prints a marker line, then runs that
 * executable in a child process until the marker appears or six attempts are used up. Scenario
 * creates a group and a user, changes and links them, and removes both again.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.Assembly;
using ElbeRix.Flow.Connector.AD;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using Microsoft.CSharp;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    /// <summary>
    /// Runs the AD connector against the domain controller stand-in that .ci/run sets up with stubs/ActiveDirectory/slapd-setup.sh
    /// (slapd on 127.0.0.1, suffix dc=elberix,dc=local, admin password "elberix", AD-like schema, memberof overlay, ou=Staff).
    /// </summary>
    public class ADConnectorTests
    {
        /// <summary>
        /// The same admin DN and Staff path serve the connector settings and the direct
        /// DirectorySearcher check in Scenario, so both read the same container.
        /// </summary>
        private const string Admin = "cn=admin,dc=elberix,dc=local";
        private const string StaffPath = "LDAP://127.0.0.1/ou=Staff,dc=elberix,dc=local";

        /// <summary>
        /// Built once and shared by every Call; DomainName is the server address here, not a DNS
        /// domain name.
        /// </summary>
        private static readonly Dictionary<string, string> Settings = new ADConnectorConfiguration
        {
            LDAPPath = StaffPath, LDAPUser = Admin, LDAPPassword = "elberix", DomainName = "127.0.0.1"
        }.ToDictionary();

        /// <summary>A step calling one method of the connector's API classes with constant inputs.</summary>
        private static Task<Trinket> Call(Type type, string method, params (string Name, string Value)[] inputs)
        {
            // GetMethod by name alone throws if the method is overloaded, so each called method
            // must have a single public overload.
            var info = type.GetMethod(method);
            // ParameterTypeNames come from reflection so the description names the exact
            // signature; every input is a constant string, converted by the connector to the
            // parameter type.
            var operation = new AssemblyMethodDescription(method, method, true)
            {
                DeclaringTypeName = type.FullName,
                MethodName = method,
                ParameterTypeNames = info.GetParameters().Select(p => p.ParameterType.FullName).ToArray(),
                Inputs = inputs.Select(i => new InputParameterDescription(i.Name, i.Name, false) { RuntimeValue = new RuntimeConfiguration { Mode = RuntimeMode.Constant, Value = i.Value } }).ToList(),
            };
            // Each step gets a new connector and an empty variable dictionary, so no state carries
            // over between calls except what the directory holds.
            return ConnectorRun.Run(new ADConnector(), new MethodCallTask(operation, null, null).ToXml(), new Dictionary<string, Trinket>(), Settings);
        }

        /// <summary>
        /// Mono's System.DirectoryServices (Novell.Directory.Ldap) races with its own reader thread when it closes a
        /// connection, from Dispose or from the finalizer, and then throws or takes the process down, in about one run of
        /// five here. So the scenario runs in a child process, again (up to six runs) while a run breaks down before finishing.
        /// </summary>
        [Fact]
        public void CreatesAUserInAGroupAndReadsItBack()
        {
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            // The executable goes into the test bin folder so it can load the test assembly and
            // its dependencies from there; the GUID keeps concurrent runs apart.
            var exe = Path.Combine(bin, "ad-scenario-" + Guid.NewGuid().ToString("N") + ".exe");
            var compiled = new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters(new[] { "System.dll", typeof(ADConnectorTests).Assembly.Location }, exe) { GenerateExecutable = true },
                "static class R { static void Main() { ElbeRix.Tests.Connectors.ADConnectorTests.Scenario().GetAwaiter().GetResult(); System.Console.WriteLine(\"SCENARIO PASSED\"); } }");
            // Only compile errors fail the test; warnings are ignored.
            Assert.DoesNotContain(compiled.Errors.Cast<CompilerError>(), e => !e.IsWarning);
            var output = "";
            try
            {
                // Any run without the marker is repeated, including one that failed a real
                // assertion; only the output of the last attempt reaches the final assertion.
                for (var attempt = 0; attempt < 6 && !output.Contains("SCENARIO PASSED"); attempt++)
                {
                    // Under Mono the executable is started through the mono host with its path
                    // quoted; otherwise it is started directly.
                    var mono = Type.GetType("Mono.Runtime") != null;
                    var start = new ProcessStartInfo(mono ? "mono" : exe, mono ? $"\"{exe}\"" : "")
                    {
                        WorkingDirectory = bin, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
                    };
                    using (var process = Process.Start(start))
                    {
                        // Standard error is drained asynchronously while standard output is read
                        // to its end, so a full error pipe cannot stall the child.
                        var error = process.StandardError.ReadToEndAsync();
                        output = process.StandardOutput.ReadToEnd() + error.Result;
                        process.WaitForExit();
                    }
                }
            }
            finally
            {
                // The executable is deleted after the attempts, whether they passed or threw.
                File.Delete(exe);
            }
            Assert.Contains("SCENARIO PASSED", output);
        }

        public static async Task Scenario()
        {
            // Eight hex digits per run keep group and login names unique, so retries and leftovers
            // from crashed runs do not collide, e.g. team1a2b3c4d and jdoe1a2b3c4d.
            var suffix = Guid.NewGuid().ToString("N").Substring(0, 8);
            string group = "team" + suffix, login = "jdoe" + suffix;

            // An empty string is the success result of CreateGroup and of the other create, update
            // and remove steps below.
            Assert.Equal("", (await Call(typeof(ActiveDirectoryMethods.Groups), "CreateGroup", ("loginName", group), ("managedByName", ""),
                ("groupType", "GlobalGroup"), ("securityGroup", "true"), ("description", "Team " + suffix), ("notes", "created by a test"))).ToString());

            // The directory gives a new account userAccountControl 546, as AD does; the update then enables the account.
            var created = (await Call(typeof(ActiveDirectoryMethods.Users), "CreateUserAccount", ("loginName", login), ("firstName", "Jane"),
                ("lastName", "Doe"), ("displayName", "Jane Doe " + suffix), ("emailAddress", login + "@elberix.local"), ("department", "Sales"))).ToString();
            Assert.Equal("", created);
            // 546 is NORMAL_ACCOUNT 512 plus PASSWD_NOTREQD 32 plus ACCOUNTDISABLE 2.
            Assert.Equal("546", ((RecordTrinket)await Call(typeof(ActiveDirectoryMethods.Users), "GetUserProperties", ("userName", login)))["UserAccountControl"].ToString());
            Assert.Equal("", (await Call(typeof(ActiveDirectoryMethods.Users), "UpdateUserAccount", ("loginName", login), ("firstName", "Jane"),
                ("lastName", "Doe"), ("displayName", "Jane Doe " + suffix), ("department", "Sales"), ("enabled", "true"))).ToString());

            // This step reports success as "True" rather than an empty string.
            Assert.Equal("True", (await Call(typeof(ActiveDirectoryMethods.UserToGroup), "AddUserAccountToGroup", ("userName", login), ("groupName", group))).ToString());

            var user = (RecordTrinket)await Call(typeof(ActiveDirectoryMethods.Users), "GetUserProperties", ("userName", login));
            Assert.Equal("Doe", user["LastName"].ToString());
            Assert.Equal("Sales", user["Department"].ToString());
            Assert.Equal(login + "@elberix.local", user["EmailAddress"].ToString());
            // After the update enabled the account, the disable bit 2 is cleared: 546 - 2 = 544.
            Assert.Equal("544", user["UserAccountControl"].ToString());
            var groupDetail = (RecordTrinket)await Call(typeof(ActiveDirectoryMethods.Groups), "GetGroupProperties", ("groupName", group));
            Assert.Equal("Team " + suffix, groupDetail["Description"].ToString());
            // -2147483646 is the security flag 0x80000000 plus the global-group flag 2, read as a
            // signed int, matching GlobalGroup with securityGroup true.
            Assert.Equal("-2147483646", groupDetail["GroupType"].ToString());

            // memberOf is read from the directory itself, not through the connector, so it checks
            // that the directory recorded the membership on the user.
            using (var staff = new DirectoryEntry(StaffPath, Admin, "elberix"))
            using (var searcher = new DirectorySearcher(staff, $"(sAMAccountName={login})", new[] { "memberOf" }))
            {
                // Case is ignored because the directory may return the DN attribute names in a
                // different case.
                Assert.Equal($"cn={group},ou=Staff,dc=elberix,dc=local", searcher.FindOne().Properties["memberOf"][0].ToString(), ignoreCase: true);
            }

            // The AccountManagement steps (the stand-in on Mono): disable, look up, remove.
            Assert.Equal("", (await Call(typeof(ActiveDirectoryMethods.Users), "ActivateUserAccount", ("userName", login), ("enable", "false"))).ToString());
            // Disabling sets bit 2 again, giving 546.
            Assert.Equal("546", ((RecordTrinket)await Call(typeof(ActiveDirectoryMethods.Users), "GetUserProperties", ("userName", login)))["UserAccountControl"].ToString());
            Assert.Equal("True", (await Call(typeof(ActiveDirectoryMethods.Users), "UserExistsExt", ("userName", login))).ToString());
            Assert.Equal("", (await Call(typeof(ActiveDirectoryMethods.Users), "RemoveUser", ("userName", login))).ToString());
            Assert.Equal("False", (await Call(typeof(ActiveDirectoryMethods.Users), "UserExistsExt", ("userName", login))).ToString());
            Assert.Equal("", (await Call(typeof(ActiveDirectoryMethods.Groups), "RemoveGroup", ("groupName", group))).ToString());
            Assert.Equal("False", (await Call(typeof(ActiveDirectoryMethods.Groups), "GroupExists", ("groupName", group))).ToString());
            // Removing a group that no longer exists returns this message as the result instead of
            // throwing.
            Assert.Equal("Group with given name does not exist", (await Call(typeof(ActiveDirectoryMethods.Groups), "RemoveGroup", ("groupName", group))).ToString());
        }
    }
}
