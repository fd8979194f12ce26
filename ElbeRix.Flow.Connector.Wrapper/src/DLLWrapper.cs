using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Microsoft.CSharp;

using System.CodeDom;
using System.CodeDom.Compiler;

using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

using static System.Reflection.Assembly;
using static System.IO.File;

namespace ElbeRix.Flow.Connector.Wrapper
{
    /// <summary>
    /// Wrapper class for loading any .net class library that does not yet support ElbeRix.FLOW.
    /// <para>
    /// The wrapped assembly and its dependencies are embedded as resources into a generated
    /// connector assembly (see <see cref="GenerateConnector"/>) and are loaded from there at runtime.
    /// </para>
    /// </summary>
    public class DLLWrapper : ApiConnectorBase, IApiSource
    {
        #region Configure the Wrapper (if automatical variant fails)

        /// <summary>
        /// The lock object is a string literal, so any other code locking the same interned string
        /// shares this lock.
        /// </summary>
        private static readonly object dictionaryLock = "dictionaryLock"; // ensure exclusive access to dictionary containing loaded assemblies
        /// <summary>
        /// Keys are either a dependency's full name or the full name of a generated connector
        /// assembly, so one static cache serves both lookups for the whole AppDomain.
        /// </summary>
        private static Dictionary<string, Assembly> LoadedAssemblies = new Dictionary<string, Assembly>(); // dictionary containing all assemblies that have already been loaded
        private readonly AssemblyApiSource apiSource;
        public object[] CtorArguments { get => apiSource.CtorArguments; set => apiSource.CtorArguments = value; }
        public Func<MethodInfo, bool> MethodSelectionPredicate { get => apiSource.MethodSelectionPredicate; set => apiSource.MethodSelectionPredicate = value; }

        /// <summary>
        /// Dependencies of the wrapped assembly that have been loaded from the resources.
        /// </summary>
        private readonly List<Assembly> dependencies = new List<Assembly>();

        /// <summary>
        /// Whether any weird default inputs should be accepted or be checked.
        /// </summary>
        public bool MethodsShouldValidateValuesInDesignTime { get; set; } = false;
        #endregion


        public DLLWrapper(Assembly assembly) => this.apiSource = new AssemblyApiSource(assembly);


        /// <summary>
        /// Standard constructor, which automatically loads the wrapped assembly from the resources of the calling assembly.
        /// </summary>
        public DLLWrapper()
        {
            // Resource manager which allows to take a dll out of the resource file:
            ResourceManager man = new ResourceManager("AssemblyResources", GetCallingAssembly());

            // Load resource as byte array
            byte[] resource = man.GetObject("WrappedAssembly") as byte[];

            // Get resources using resource manager
            ResourceSet resourceSet = man.GetResourceSet(System.Globalization.CultureInfo.InvariantCulture, false, false);

            // In case the called dll is a dependency, load it within the AssemblyResolve Event:
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler((s, e) =>
            {
                // Check if the requested dependency has not been loaded yet
                if(!dependencies.Any(a => a.FullName.Equals(e.Name)))
                {
                    // The outer check runs without the lock; the dictionary check below is
                    // repeated under the lock so two resolves for the same name load it only once.
                    lock(dictionaryLock)
                    {
                        if (!LoadedAssemblies.ContainsKey(e.Name))
                        {
                            // Every dependency resource is loaded into the AppDomain just to read
                            // its name, so a single resolve loads all embedded dependencies, and
                            // the ones that don't match stay loaded.
                            foreach (DictionaryEntry entry in resourceSet)
                            {
                                // Dependency keys are written as "[DEPENDENCY] " plus the path's
                                // hash code; only the prefix identifies them, since the hash says
                                // nothing about the assembly name.
                                if (entry.Key.ToString().StartsWith("[DEPENDENCY]"))
                                {
                                    var assembly = Assembly.Load(entry.Value as byte[]);
                                    if (assembly.FullName.Equals(e.Name))
                                    {
                                        dependencies.Add(assembly);
                                        LoadedAssemblies.Add(assembly.FullName, assembly);
                                    }
                                }
                            }
                        }
                    }
                }
                // Returns null when no embedded dependency matches, which lets the runtime go on
                // with other resolvers or fail the load.
                return dependencies.Find(a => a.FullName.Equals(e.Name));
            }
            );
            // The cache key is the calling connector's name, not the wrapped assembly's, so each
            // generated connector loads its wrapped assembly once per AppDomain, and later
            // instances reuse it.
            string callingAssemblyName = GetCallingAssembly().FullName;
            lock (dictionaryLock)
            {
                if (LoadedAssemblies.ContainsKey(callingAssemblyName))
                {
                    var oldAssembly = LoadedAssemblies[callingAssemblyName];
                    this.apiSource = new AssemblyApiSource(oldAssembly);
                }
                else
                {
                    // The called assembly in not in the cache, so load it
                    Assembly assembly;
                    // If the resources lack "WrappedAssembly", resource is null here and the load
                    // throws.
                    assembly = Assembly.Load(resource);
                    LoadedAssemblies.Add(callingAssemblyName, assembly);
                    this.apiSource = new AssemblyApiSource(assembly);
                }
            }
        }


        /// <summary>
        /// Loads a generated connector assembly from a files path and creates its wrapper.
        /// </summary>
        /// <param name="assemblyPath"></param>
        /// <returns></returns>
        public static ApiConnectorBase Load(string assemblyPath)
        {
            // LoadFile uses the exact path, so the same file loaded from two different paths gives
            // two distinct assemblies.
            var assembly = Assembly.LoadFile(assemblyPath);
            return Load(assembly);
        }

        /// <summary>
        /// Create a new wrapper for the passed assembly.
        /// </summary>
        /// <param name="ass"></param>
        /// <returns></returns>
        public static ApiConnectorBase Load(Assembly ass)
        {
            // Matches on the simple type name only; throws InvalidOperationException when no
            // "ConnectorWrapper" type exists, and GetTypes can throw if a type cannot be loaded.
            Type type = ass.GetTypes().First(t => t.Name.Equals("ConnectorWrapper"));
            // The generated constructor builds a DLLWrapper, whose parameterless constructor reads
            // resources from its caller, which is this generated assembly.
            return Activator.CreateInstance(type) as ApiConnectorBase;
        }


        #region API-DLL magic construction methods

        /// <summary>
        /// Returns the api source of the wrapped assembly.
        /// </summary>
        public override IApiSource CreateApiSource(IReadOnlyDictionary<string, string> configuration)
        {
            return apiSource;
        }

        /// <summary>
        /// Create a wrapper dll for the passed dll.
        /// The `output` should end with `.dll`.
        /// </summary>
        public static Assembly GenerateConnector(string output, Assembly dll, params string[] dependencies)
        {
            var codeProvider = new CSharpCodeProvider();
            var options = new CompilerParameters()
            {
                GenerateExecutable = false,
                GenerateInMemory = false,
                OutputAssembly = output
            };

            string resourceFileBaseName = "AssemblyResources";
            string entryName = "WrappedAssembly";
            // The .resources file is written to the current working directory and embedded under
            // the name "AssemblyResources.resources", which the runtime ResourceManager finds by
            // the base name "AssemblyResources".
            using (var resourceWriter = new ResourceWriter(resourceFileBaseName + ".resources"))
            {
                resourceWriter.AddResource(entryName, ReadAllBytes(dll.Location));
                foreach (var dep in dependencies)
                    resourceWriter.AddResource($"[DEPENDENCY] {dep.GetHashCode()}", ReadAllBytes(Path.GetFullPath(dep)));
            }

            options.EmbeddedResources.Add(resourceFileBaseName + ".resources");

            options.ReferencedAssemblies.Add("System.dll");
            options.ReferencedAssemblies.Add("System.Core.dll");
            // Mono's compiler finds the System.Runtime facade only by its full path (in the runtime's Facades folder).
            var facade = Path.Combine(System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory(), "Facades", "System.Runtime.dll");
            options.ReferencedAssemblies.Add(File.Exists(facade) ? facade : "System.Runtime.dll");
            // The generated code calls DLLWrapper, so this tool's own assembly must be referenced;
            // the named ElbeRix DLLs are resolved by the compiler from its search paths.
            options.ReferencedAssemblies.Add(GetExecutingAssembly().Location);
            options.ReferencedAssemblies.Add("ElbeRix.Flow.ApiConnector.dll");
            options.ReferencedAssemblies.Add("ElbeRix.Flow.Engine.dll");
            options.ReferencedAssemblies.Add("ElbeRix.Framework.dll");
            options.ReferencedAssemblies.Add("ElbeRix.Flow.Connector.dll");

            // Build string of source code
            var sourceUnit = new CodeCompileUnit();

            var nspace = new CodeNamespace("ElbeRix.Flow.Connector.Wrapper");
            nspace.Imports.Add(new CodeNamespaceImport("System"));
            nspace.Imports.Add(new CodeNamespaceImport("System.Linq"));
            nspace.Imports.Add(new CodeNamespaceImport("System.Collections.Generic"));
            nspace.Imports.Add(new CodeNamespaceImport("System.Threading.Tasks"));
            nspace.Imports.Add(new CodeNamespaceImport("System.Reflection"));
            nspace.Imports.Add(new CodeNamespaceImport("System.Resources"));
            nspace.Imports.Add(new CodeNamespaceImport("ElbeRix.Flow.ApiConnector"));
            nspace.Imports.Add(new CodeNamespaceImport("ElbeRix.Flow.Engine.Runtime"));
            nspace.Imports.Add(new CodeNamespaceImport("ElbeRix.Flow.Engine.Runtime.Data"));
            nspace.Imports.Add(new CodeNamespaceImport("ElbeRix.Framework.Serialization"));
            nspace.Imports.Add(new CodeNamespaceImport("ElbeRix.Flow.Connector"));
            var wrapperClass = new CodeTypeDeclaration
            {
                Name = "ConnectorWrapper",
                Attributes = MemberAttributes.Public,
                IsClass = true
            };
            wrapperClass.BaseTypes.Add("ApiConnectorBase");
            wrapperClass.BaseTypes.Add("IApiSource");

            wrapperClass.Members.Add(new CodeMemberField() { Name = "Instance", Type = new CodeTypeReference(typeof(DLLWrapper)) });
            var constructor = new CodeConstructor()
            {
                Attributes = MemberAttributes.Public
            };
            // A snippet statement is emitted verbatim, so this line must stay valid C# for the
            // imports declared above.
            constructor.Statements.Add(new CodeSnippetStatement("this.Instance = new DLLWrapper();"));
            wrapperClass.Members.Add(constructor);

            // Only CreateApiSource and ConfigurationForJsonExport are forwarded to Instance; the
            // remaining IApiSource members are those inherited from ApiConnectorBase.
            wrapperClass.Members.Add(MirrorMethod(typeof(DLLWrapper).GetMethod("CreateApiSource")));
            wrapperClass.Members.Add(MirrorMethod(typeof(DLLWrapper).GetMethod("ConfigurationForJsonExport")));
            nspace.Types.Add(wrapperClass);
            sourceUnit.Namespaces.Add(nspace);

            // Compile
            var results = codeProvider.CompileAssemblyFromDom(options, sourceUnit);
            // Any error aborts generation; each message, warnings included, is printed
            // and also stored in the exception's Data keyed by its text.
            if (results.Errors.HasErrors)
            {
                var ex = new ApplicationException("Error building assembly");
                foreach (CompilerError e in results.Errors)
                {
                    Console.WriteLine(e.ErrorText);
                    ex.Data.Add(e.ToString(), e);
                }
                throw ex;
            }
            return results.CompiledAssembly;
        }


        private static CodeMemberMethod MirrorMethod(MethodInfo method)
        {
            // Async is detected from the compiler-generated state machine attribute; the "async"
            // keyword is then prepended to the return type name text and "await" to the call
            // target, both emitted as raw text.
            bool async = method.GetCustomAttribute<AsyncStateMachineAttribute>() != null;
            CodeMemberMethod newMethod = new CodeMemberMethod()
            {
                Name = method.Name,
                Attributes = MemberAttributes.Public,
                ReturnType = new CodeTypeReference(async ? $"async {method.ReturnType}" : method.ReturnType.ToString())
            };

            // When the wrapper contains an interface's implementation, the new class be created as a new one,
            // because "override" is only allowed, if the base class's method allows it in the first place (via "virtual").
            if (!method.Attributes.HasFlag(MethodAttributes.VtableLayoutMask))
                newMethod.Attributes |= MemberAttributes.Override;

            CodeMethodReferenceExpression call = new CodeMethodReferenceExpression(
                new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(async ? "await this" : " this"), "Instance"),
                method.Name);
            // Arguments are passed by parameter name in declaration order, matching the parameters
            // declared below; ref or out modifiers are not carried over.
            var parameters = method.GetParameters()
                .Select(p => new CodeVariableReferenceExpression(p.Name)).ToArray();
            CodeMethodInvokeExpression invoke = new CodeMethodInvokeExpression(call, parameters);

            foreach (ParameterInfo param in method.GetParameters())
            {
                newMethod.Parameters.Add(new CodeParameterDeclarationExpression(param.ParameterType, param.Name));
            }

            newMethod.Statements.Add(new CodeMethodReturnStatement(invoke));
            return newMethod;
        }
        #endregion


        #region Must be overridden when defining an own wrapper as inherited class

        public override Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration) => configuration;

        public bool MethodNodesCached => false;
        /// <summary>
        /// Always reports success; there is no cache to clear since MethodNodesCached is false.
        /// </summary>
        public Task ClearCache() => Task.FromResult<bool>(true);

        public async Task<IEnumerable<ApiTreeNode>> GetRootNodes(IOperationProgressInfo operationProgressInfo) => await Task.FromResult(apiSource.MetadataService.GetRootNodes(new ApiConnector.Contracts.MetadataService.GetRootNodesRequest() { }).ApiTreeNodes);
        /// <summary>
        /// Placeholder members satisfy IApiSource; real execution goes through the source returned
        /// by CreateApiSource.
        /// </summary>
        public Trinket Execute(MethodDescription method, ITrinketSpace trinkets, ITreasurer treasurer, IPackingKit packingKit) => StringTrinket.Create("DO NOT CALL THIS METHOD!");
        public MethodDescription GetMethod(string identifier, List<ParameterNameWithType> parameterNamesAndType) => new MethodDescription("DO NOT CALL THIS METHOD", "DO NOT CALL THIS METHOD", false, new ApiConnector.Contracts.InputParameterDescription[] { }, new ApiConnector.Contracts.MethodParameterDescription[] { });
        #endregion
    }
}
