/*
 * Lists the connector instances an admin session can use and creates their connectors and editors
 * on demand. ServerConnectorProvider loads the instance list from the server on first use. It
 * keeps the list as it is, or, given a package identity, renames each instance to the package's
 * connector name through the package's mappings. It also keeps a name map that GetConfiguration
 * uses to reach the server configuration of the underlying environment instance. Created
 * connectors are cached per listed name until a reload asks to clear them, and ConnectorTypes
 * resolves the type names the server sends, falling back to a one-time scan of the loaded
 * assemblies plus connector assemblies found beside the application.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Admin.Providers;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Connector.UI;

namespace ElbeRix.Flow.Client.Admin
{
    public partial interface IWorkflowAdminSession
    {
        /// <summary>The connector instances of the environment, with their connectors and editors.</summary>
        IConnectorProvider ConnectorProvider { get; }
    }

    public partial class WorkflowAdminSession
    {
        private ServerConnectorProvider connectorProvider;

        /// <summary>
        /// Created on first access; Guid.Empty makes the provider list the environment's instances
        /// under their own names, with no package mapping.
        /// </summary>
        public IConnectorProvider ConnectorProvider => connectorProvider ??= new ServerConnectorProvider(caller, Guid.Empty);
    }
}

namespace ElbeRix.Flow.Client.Admin.Providers
{
    /// <summary>
    /// The connector instances the server offers the Studio (WorkflowAdminGetConnectors), or those of an application
    /// package: the package's connector names, each mapped to an instance of the environment. Connectors and their
    /// editors are created from the connector assemblies beside the Studio (and its Connectors folder).
    /// </summary>
    public class ServerConnectorProvider : IConnectorProvider
    {
        private readonly AdminCaller caller;
        /// <summary>
        /// Connector objects created so far, keyed by the name listed in configurations (the
        /// package name in package mode) and compared ignoring case; cleared only when
        /// ReloadConnectors is asked to reload configurations.
        /// </summary>
        private readonly ConcurrentDictionary<string, IFlowConnector> connectors = new ConcurrentDictionary<string, IFlowConnector>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Null until the first load: EnsureLoaded reads null as "not loaded yet", and
        /// ReloadConnectors always leaves it non-null.
        /// </summary>
        private List<SharedDesignerConnector> configurations;
        private List<SharedCustomProperty> customProperties = new List<SharedCustomProperty>();
        /// <summary>
        /// Listed name to environment instance name. In environment mode each name maps to itself;
        /// in package mode a package name such as Crm maps to the environment instance it is bound
        /// to, such as CrmProd.
        /// </summary>
        private Dictionary<string, string> mappedNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Stays empty in environment mode; in package mode each entry carries the environment
        /// instance in Name and the package's name in NewConnectorName, the reverse of the entries
        /// built for configurations.
        /// </summary>
        private List<SharedDesignerConnector> packageConnectors = new List<SharedDesignerConnector>();

        public ServerConnectorProvider(AdminCaller caller, Guid applicationPackageId)
        {
            this.caller = caller;
            ApplicationPackageId = applicationPackageId;
        }

        public Guid ApplicationPackageId { get; }

        /// <summary>
        /// Each of these members triggers the first load when nothing is loaded yet, so the first
        /// read blocks on server calls.
        /// </summary>
        public IEnumerable<SharedDesignerConnector> Configurations => EnsureLoaded();
        public IEnumerable<SharedDesignerConnector> ApplicationPackageConnectorConfigurations { get { EnsureLoaded(); return packageConnectors; } }
        public IEnumerable<string> InstanceNames => EnsureLoaded().Select(c => c.Name);
        public IEnumerable<SharedCustomProperty> CustomProperties { get { EnsureLoaded(); return customProperties; } }
        /// <summary>
        /// Replaced by a new random value on every reload, so a reader can tell that the lists
        /// changed since it last looked.
        /// </summary>
        public Guid? TempRevisionId { get; private set; }

        /// <summary>
        /// Blocks the calling thread on each server call. The environment instances are always
        /// fetched again; reloadConfigurations only decides whether connector objects already
        /// created are thrown away.
        /// </summary>
        public void ReloadConnectors(bool reloadConfigurations, bool reloadCustomProperties)
        {
            // A null answer is treated as an empty environment.
            var environment = caller.Get<List<SharedDesignerConnector>>("api/WorkflowAdmin/WorkflowAdminGetConnectors").GetAwaiter().GetResult()
                              ?? new List<SharedDesignerConnector>();
            if (ApplicationPackageId == Guid.Empty)
            {
                configurations = environment;
                // ToDictionary throws when two environment instances share a name ignoring case.
                mappedNames = environment.ToDictionary(c => c.Name, c => c.Name, StringComparer.OrdinalIgnoreCase);
            }
            else
            {
                var mappings = caller.Get<IEnumerable<SharedApplicationPackageConnector>>("api/ApplicationPackage/ApplicationPackageGetConnectors",
                    AdminCaller.Param("APPLICATION_PACKAGE_IDENTITY", ApplicationPackageId)).GetAwaiter().GetResult() ?? Enumerable.Empty<SharedApplicationPackageConnector>();
                configurations = new List<SharedDesignerConnector>();
                mappedNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                packageConnectors = new List<SharedDesignerConnector>();
                foreach (var mapping in mappings)
                {
                    // Matching ignores case and takes the first environment instance with the
                    // mapped name.
                    var target = environment.FirstOrDefault(c => string.Equals(c.Name, mapping.MappedConnectorName, StringComparison.OrdinalIgnoreCase));
                    if (target == null)
                    {
                        // A mapping whose environment instance is not listed is left out of all
                        // three collections, so its package name is never found and
                        // GetConnectorByInstanceName throws for it.
                        continue;
                    }

                    // A later mapping with the same package name overwrites this map entry but
                    // still adds its own list entries.
                    mappedNames[mapping.NewConnectorName] = target.Name;
                    packageConnectors.Add(new SharedDesignerConnector { Name = target.Name, NewConnectorName = mapping.NewConnectorName, ConnectorId = target.ConnectorId });
                    // The listed copy has the package name but every type, editor and identity
                    // field of the environment instance, so connector and editor creation work the
                    // same way in both modes.
                    configurations.Add(new SharedDesignerConnector
                    {
                        Name = mapping.NewConnectorName,
                        NewConnectorName = mapping.NewConnectorName,
                        Type = target.Type,
                        AssemblyName = target.AssemblyName,
                        UiTypeName = target.UiTypeName,
                        UiAssemblyName = target.UiAssemblyName,
                        Species = target.Species,
                        ConnectorId = target.ConnectorId,
                        RequiresAuthentication = target.RequiresAuthentication
                    });
                }
            }

            // Custom properties are fetched when asked or while none are held, so an empty server
            // answer is fetched again on every reload.
            if (reloadCustomProperties || customProperties.Count == 0)
            {
                customProperties = caller.Get<List<SharedCustomProperty>>("api/WorkflowAdmin/WorkflowAdminGetCustomProperties").GetAwaiter().GetResult()
                                   ?? new List<SharedCustomProperty>();
                // In package mode the package's own properties are appended after the
                // environment's; a null answer adds nothing.
                if (ApplicationPackageId != Guid.Empty)
                {
                    var packageProperties = caller.Get<SharedApplicationPackageCustomProperty>("api/ApplicationPackage/ApplicationPackageGetCustomProperties",
                        AdminCaller.Param("APPLICATION_PACKAGE_IDENTITY", ApplicationPackageId)).GetAwaiter().GetResult();
                    customProperties.AddRange(packageProperties?.CustomProperties ?? new List<SharedCustomProperty>());
                }
            }

            if (reloadConfigurations)
            {
                // Connectors built from the old list are discarded, so the next request creates
                // them with the current type and configuration.
                connectors.Clear();
            }

            TempRevisionId = Guid.NewGuid();
        }

        /// <summary>
        /// Runs the first load on a pool thread so the caller can await it instead of blocking.
        /// </summary>
        public Task GetMissingConnectorsAsync() => Task.Run(() => EnsureLoaded());

        /// <summary>The server's configuration of the (environment) instance behind <paramref name="systemIdentifier"/>.</summary>
        public async Task<SharedConnectorConfiguration> GetConfiguration(string systemIdentifier)
        {
            // Example: in package mode "Crm" resolves to "CrmProd"; a name not in the map passes
            // through unchanged.
            var name = Resolve(systemIdentifier);
            // Fetches every configuration on each call and picks one here; the result is null when
            // the answer is null or no name matches ignoring case.
            var all = await caller.Get<List<SharedConnectorConfiguration>>("api/BasicAdmin/BasicAdminGetConnectorConfigurations", true).ConfigureAwait(false);
            return all?.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public IFlowConnector GetConnectorByInstanceName(string instanceName)
            => GetConnectorByInstanceNameOrNull(instanceName) ?? throw new InvalidOperationException($"There is no connector \"{instanceName}\".");

        public IFlowConnector GetConnectorByInstanceNameOrNull(string instanceName)
        {
            var designer = Find(instanceName);
            if (designer == null)
            {
                return null;
            }

            // The factory runs only for a name not yet cached; ConcurrentDictionary may run it
            // more than once for concurrent first requests but keeps one result. A null result is
            // cached as well, so that name keeps giving null until connectors are cleared.
            return connectors.GetOrAdd(designer.Name, _ =>
            {
                // ConnectorTypes may load the connector assemblies on this first lookup.
                var type = ConnectorTypes.FindType(designer.Type, designer.AssemblyName);
                if (type == null || !(Activator.CreateInstance(type) is IFlowConnector connector))
                {
                    return null;
                }

                // GetConfiguration resolves designer.Name, so in package mode the environment
                // instance's configuration is used; a missing configuration gives an empty
                // dictionary.
                var configuration = GetConfiguration(designer.Name).GetAwaiter().GetResult();
                connector.Initialize(configuration?.Configuration ?? new Dictionary<string, string>(), new FlowConnectorPrivateStorage(connector), designer.Name, designer.ConnectorId);
                return connector;
            });
        }

        public IFlowConnector GetConnectorByIdOrNull(Guid connectorId)
        {
            // Several package names bound to one environment instance share its ConnectorId, and
            // the first listed of them is used.
            var designer = EnsureLoaded().FirstOrDefault(c => c.ConnectorId == connectorId);
            return designer == null ? null : GetConnectorByInstanceNameOrNull(designer.Name);
        }

        /// <summary>
        /// Editors are created anew on every call, unlike connectors.
        /// </summary>
        public IFlowConnectorUI GetConnectorUIByInstanceNameOrNull(string instanceName) => ConnectorTypes.CreateEditorOrNull(Find(instanceName));

        public IFlowConnectorUI GetConnectorUIByIdOrNull(Guid connectorId) => ConnectorTypes.CreateEditorOrNull(EnsureLoaded().FirstOrDefault(c => c.ConnectorId == connectorId));

        public string GetConnectorSpeciesByInstanceName(string instanceName) => Find(instanceName)?.Species;

        public string GetConnectorSpeciesById(Guid connectorId) => EnsureLoaded().FirstOrDefault(c => c.ConnectorId == connectorId)?.Species;

        private SharedDesignerConnector Find(string instanceName)
            => EnsureLoaded().FirstOrDefault(c => string.Equals(c.Name, instanceName, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// A null name is looked up as an empty string because the dictionary throws on a null key.
        /// </summary>
        private string Resolve(string instanceName) => mappedNames.TryGetValue(instanceName ?? string.Empty, out var name) ? name : instanceName;

        private List<SharedDesignerConnector> EnsureLoaded()
        {
            if (configurations == null)
            {
                // The first load always fetches custom properties and keeps any connectors already
                // created.
                ReloadConnectors(false, true);
            }

            return configurations;
        }
    }

    /// <summary>The connectors of an application package (its connector names mapped to the environment's instances).</summary>
    public class ApplicationPackageSessionConnectorProvider : ServerConnectorProvider
    {
        public ApplicationPackageSessionConnectorProvider(ApplicationPackageConfigurationSession session, Guid applicationPackageId)
            : base(session.Caller, applicationPackageId)
        {
        }
    }

    /// <summary>Finds connector and editor types in the loaded assemblies and the connector assemblies beside the Studio.</summary>
    internal static class ConnectorTypes
    {
        /// <summary>
        /// Built once, on the first type lookup; the list is a snapshot, so assemblies loaded later
        /// are not searched.
        /// </summary>
        private static readonly Lazy<IReadOnlyList<Assembly>> Assemblies = new Lazy<IReadOnlyList<Assembly>>(LoadAssemblies);

        public static Type FindType(string typeName, string assemblyName)
        {
            // With an assembly name the type is looked up by its assembly-qualified name; without
            // one Type.GetType searches only the calling assembly and the core library. A failed
            // lookup gives null instead of throwing.
            var type = Type.GetType(typeName + (string.IsNullOrEmpty(assemblyName) ? "" : ", " + assemblyName), false);
            // Fallback: the first scanned assembly holding a type of that full name, in load
            // order.
            return type ?? Assemblies.Value.Select(a => a.GetType(typeName, false)).FirstOrDefault(t => t != null);
        }

        /// <summary>The editor the server names for the connector (UiTypeName in UiAssemblyName), else the one marked [FlowConnectorUI] for its species.</summary>
        public static IFlowConnectorUI CreateEditorOrNull(SharedDesignerConnector designer)
        {
            // No species means no editor, even when the server names an editor type.
            var species = designer?.Species;
            if (string.IsNullOrEmpty(species))
            {
                return null;
            }

            // The server-named editor type wins. When it is not named or not found, the first
            // concrete IFlowConnectorUI type whose FlowConnectorUI attribute matches the species
            // ignoring case is taken, so scan order decides between several matches.
            var type = (string.IsNullOrEmpty(designer.UiTypeName) ? null : FindType(designer.UiTypeName, designer.UiAssemblyName))
                       ?? Assemblies.Value.SelectMany(Types)
                .FirstOrDefault(t => typeof(IFlowConnectorUI).IsAssignableFrom(t) && !t.IsAbstract
                                     && t.GetCustomAttributes<FlowConnectorUIAttribute>().Any(a => string.Equals(a.Species, species, StringComparison.OrdinalIgnoreCase)));
            // The chosen type needs a public parameterless constructor.
            return type == null ? null : (IFlowConnectorUI)Activator.CreateInstance(type);
        }

        private static IEnumerable<Type> Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Some types failed to load: the rest are still searched, with the null slots of
                // the failed ones left out.
                return e.Types.Where(t => t != null);
            }
        }

        private static IReadOnlyList<Assembly> LoadAssemblies()
        {
            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // The application directory and its Connectors subfolder are searched, each only if it
            // exists.
            var files = new[] { baseDirectory, Path.Combine(baseDirectory, "Connectors") }
                .Where(Directory.Exists)
                .SelectMany(d => Directory.GetFiles(d, "ElbeRix.Flow.Connector*.dll"));
            foreach (var file in files)
            {
                try
                {
                    var name = AssemblyName.GetAssemblyName(file);
                    // Skips a file whose simple assembly name is already loaded, so a copy present
                    // in both folders is loaded once.
                    if (AppDomain.CurrentDomain.GetAssemblies().All(a => a.GetName().Name != name.Name))
                    {
                        Assembly.LoadFrom(file);
                    }
                }
                catch (BadImageFormatException)
                {
                    // Not a .NET assembly: nothing to look for in it.
                }
            }

            // Dynamic assemblies are left out; the result holds every other assembly loaded at
            // this point, not just the connector files.
            return AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToList();
        }
    }
}
