/*
 * Compiles a tiny library with one API method and runs the wrapper executable to turn it into a
 * connector assembly. It then loads that assembly and executes the Add operation as a step. The
 * metadata service supplies the operation, its inputs get constant values, and ConnectorRun
 * executes the task XML built from it.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.Connector.Wrapper;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using Microsoft.CSharp;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    public class ConnectorWrapperTests
    {
        /// <summary>
        /// The single class and its method carry the ApiMethod and DisplayName attributes, and the
        /// method adds two ints.
        /// </summary>
        private const string Source = @"using System.ComponentModel; using ElbeRix.Flow.ApiConnector;
namespace SmallLib { [DisplayName(""Calculator"")] public class Calculator { [ApiMethod, DisplayName(""Add"")] public int Add(int a, int b) { return a + b; } } }";

        [Fact]
        public async Task WrappedDllMethodRunsAsAConnectorStep()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "wrapper-" + Guid.NewGuid().ToString("N"))).FullName;
            var small = Path.Combine(dir, "SmallLib.dll");
            // The compiler references System.dll and the assembly that defines ApiMethodAttribute.
            // Warnings are allowed, but any error fails the test.
            var compiled = new CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters(new[] { "System.dll", typeof(ApiMethodAttribute).Assembly.Location }, small), Source);
            Assert.DoesNotContain(compiled.Errors.Cast<CompilerError>(), e => !e.IsWarning);

            // Run as its callers run it: <output dll> <wrapped dll>, from the folder that holds the ElbeRix assemblies.
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            var exe = Path.Combine(bin, "ElbeRix.Flow.Connector.Wrapper.exe");
            var output = Path.Combine(dir, "SmallLib.Connector.dll");
            // Under Mono the executable is started through mono, with its path as the first
            // argument; elsewhere it is started directly.
            var mono = Type.GetType("Mono.Runtime") != null;
            var start = new ProcessStartInfo(mono ? "mono" : exe, (mono ? $"\"{exe}\" " : "") + $"\"{output}\" \"{small}\"")
            {
                WorkingDirectory = bin, UseShellExecute = false, RedirectStandardOutput = true
            };
            using (var process = Process.Start(start))
            {
                // Standard output is read to the end before waiting for exit, so a full output
                // buffer cannot stall the child. If the exit code is not zero, that text becomes
                // the assertion message.
                var text = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, text);
            }
            File.Delete(Path.Combine(bin, "AssemblyResources.resources"));

            var connector = DLLWrapper.Load(output);
            connector.Initialize(new Dictionary<string, string>(), null, "test");
            // The library has one class and one method, so Single expects exactly one root node
            // with exactly one operation.
            var operation = ((IApiSourceExtended)connector.ApiSource).MetadataService.GetRootNodes(new GetRootNodesRequest()).ApiTreeNodes.Single().Operations.Single();
            foreach (var input in operation.Inputs)
            {
                // Input a gets "20" and the other input gets "22", so Add returns 42, which is
                // compared as its string form.
                input.RuntimeValue = new RuntimeConfiguration { Mode = RuntimeMode.Constant, Value = input.Identifier == "a" ? "20" : "22" };
            }
            var result = await ConnectorRun.Run(connector, new MethodCallTask(operation, null, null).ToXml(), new Dictionary<string, Trinket>());
            Assert.Equal("42", result.ToString());
        }
    }
}
