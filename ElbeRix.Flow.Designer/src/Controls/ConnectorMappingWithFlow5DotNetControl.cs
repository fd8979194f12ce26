/*
 * Lets the user remap a step whose stored command calls a .NET method onto a connector of type
 * ElbeRix.Flow.Connector.Wrapper.ConnectorWrapper. Bind stores the step configuration and the
 * wrapped-connector metadata, then runs the base binding synchronously. GetConnectorsBySpecies
 * snapshots the step's original command, type name and instance name, and lists the wrapper
 * connectors. SelectedConnectorChanged reads the class, method and parameters from that snapshot
 * and finds the matching method in the selected connector's metadata tree. It then writes a new
 * command into the configuration, or on any failure restores the snapshot and makes the control
 * unacceptable. The snapshot fields are filled only in GetConnectorsBySpecies, so it must run
 * before SelectedConnectorChanged.
 */
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Engine.Model.Variables;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;

namespace ElbeRix.Flow.Designer.Controls
{
    public class ConnectorMappingWithFlow5DotNetControl : ConnectorMappingControl
    {
        /// <summary>
        /// Snapshot of the step before remapping: the source for each new mapping, and what the
        /// catch block restores.
        /// </summary>
        string flow5Config = string.Empty;
        string flow5ConnectorName = string.Empty;
        string flow5ConnectorInstanceName = string.Empty;

        /// <summary>
        /// Starts true so the control is acceptable before any selection; a failed mapping makes it
        /// false until a later selection succeeds.
        /// </summary>
        bool flow5DotnetConnectorMappedOk = true;
        public ConnectorMappingWithFlow5DotNetControl() : base()
        {

        }

        /// <summary>
        /// Keyed by connector assembly name; each list holds top-level class nodes whose ChildNodes
        /// hold nested classes.
        /// </summary>
        private Dictionary<string, IList<ApiTreeNode>> WrappedConnectorsMetadataOrNull { get; set; }

        private MachineStepConfiguration Configuration { get; set; }

        /// <summary>
        /// The properties are set before the base Bind runs, because the overrides below read
        /// Configuration and the metadata.
        /// </summary>
        public void Bind(string fromConnectorInstanceName, string fromConnectorSpecies, global::ElbeRix.Flow.Connector.Designer.IConnectorProvider connectorProvider, MachineStepConfiguration configuration, Dictionary<string, IList<ApiTreeNode>> wrappedConnectorsMetadataOrNull)
        {
            WrappedConnectorsMetadataOrNull = wrappedConnectorsMetadataOrNull;
            Configuration = configuration;

            // Runs the async base Bind on the thread pool and blocks until it finishes, passing
            // null for the arguments this control does not use.
            Task.Run(async () => { await Bind(null, fromConnectorInstanceName, fromConnectorSpecies, null, connectorProvider, null); }).GetAwaiter().GetResult();
        }

        public override bool IsAcceptable { get => base.IsAcceptable && flow5DotnetConnectorMappedOk; }

        protected override List<SharedDesignerConnector> GetConnectorsBySpecies(string fromConnectorInstanceName, string fromConnectorSpecies)
        {
            // Each call overwrites the snapshot with the configuration as it is at that moment.
            flow5Config = Configuration.CommandElement.ToString();
            flow5ConnectorName = Configuration.ConnectorTypeName;
            flow5ConnectorInstanceName = Configuration.ConnectorInstanceName;

            // IndexOf returns -1 when the species does not contain the instance name, so those
            // connectors sort first; the others follow by the earliest match, e.g. name "Foo" in
            // "X.Foo" gives 2.
            return ConnectorProvider.Configurations.ToList()
                .Where(c => c.Type == "ElbeRix.Flow.Connector.Wrapper.ConnectorWrapper")
                .OrderBy(c => c.Species.IndexOf(fromConnectorInstanceName, StringComparison.OrdinalIgnoreCase))
                .ToList();
        }

        protected override void SelectedConnectorChanged(SharedDesignerConnector selectedConnector)
        {
            try
            {
                // Any exception in this block, explicit or from a missing element or input, ends
                // in the catch that restores the snapshot.
                if (!WrappedConnectorsMetadataOrNull.ContainsKey(selectedConnector.AssemblyName))
                {
                    throw new Exception(@"Could not get connector metadata for connector " + selectedConnector.Name);
                }
                var connectorInstance = ConnectorProvider.GetConnectorByInstanceName(selectedConnector.Name) as ApiConnectorBase;

                if (connectorInstance == null)
                {
                    throw new Exception(@"Could not create connector " + selectedConnector.Name);
                }

                // Parses the snapshot rather than CommandElement, so selecting again after a
                // successful remap still starts from the original command.
                var origConfigurationElement = XElement.Parse(flow5Config);
                var classname = origConfigurationElement.Descendants("ClassName").First().Value;

                var methodName = origConfigurationElement.Descendants("MethodName").First().Value;

                // Nested types use '+', so "A.B+C+D" splits to "A.B", C, D; the first part
                // always forms the top-level identifier "A.B".
                var parts = classname.Split('+');

                var classNode = WrappedConnectorsMetadataOrNull[selectedConnector.AssemblyName]
                    .FirstOrDefault(n => n.Identifier == parts[0]);

                if (classNode == null)
                {
                    throw new Exception(@"Could not find class " + classname);
                }

                // For "A.B+C+D", i=1 looks for "A.B+C" among the children of "A.B", and i=2 looks
                // for "A.B+C+D" among the children of "A.B+C".
                for (int i = 1; i < parts.Length; i++)
                {
                    var innerclassname = $"{parts[0]}+{string.Join("+", parts.Skip(1).Take(i))}";

                    classNode = classNode.ChildNodes.FirstOrDefault(n => n.Identifier == innerclassname);
                    if (classNode == null)
                    {
                        throw new Exception(@"Could not find class " + innerclassname);
                    }
                }

                // A missing child element yields a null field rather than an exception.
                var parameters = origConfigurationElement.Descendants("MethodCallParameterConfiguration").Select(x => new
                {
                    Name = x.Element("Name")?.Value,
                    TypeName = x.Element("TypeName")?.Value,
                    FlowScriptExpression = x.Element("FlowScriptExpression")?.Value
                }).ToList();



                // Overloads are told apart by name and the ordered list of input types; each
                // DotNetTypeName is cut at its first comma, so "System.Int32, mscorlib" compares
                // as "System.Int32".
                var method = classNode.Operations.FirstOrDefault(o => o.Identifier == methodName
                     && o.Inputs.Select(oi => oi.DotNetTypeName.Split(',')[0]).SequenceEqual(parameters.Select(xp => xp.TypeName)));

                if (method == null)
                {
                    throw new Exception(@"Could not find method " + methodName);
                }

                foreach (var parameter in parameters)
                {
                    // A leading "{" marks a FlowScript expression kept as text; anything else is a
                    // literal converted to the input's type, e.g. "42" becomes the Int32 42, and a
                    // failed conversion throws.
                    var expressionIsFlowScript = parameter.FlowScriptExpression.StartsWith("{");

                    // First throws if the method has no input with this name.
                    var connMethodInput = method.Inputs.First(input => input.Identifier == parameter.Name);

                    if (expressionIsFlowScript)
                    {
                        connMethodInput.RuntimeValue = new RuntimeConfiguration
                        {
                            MappingExpression = parameter.FlowScriptExpression,
                            Mode = RuntimeMode.FlowScriptExpression,
                            Value = null
                        };
                    }
                    else
                    {
                        connMethodInput.RuntimeValue = new RuntimeConfiguration
                        {
                            MappingExpression = null,
                            Mode = RuntimeMode.Specified,
                            Value = Convert.ChangeType(parameter.FlowScriptExpression, connMethodInput.DotNetType)
                        };
                    }
                }

                // The task carries the matched method with its runtime values and the connector's
                // ApiSource; its XML becomes the new command.
                var task = new MethodCallTask(method, connectorInstance.ApiSource, null);

                var newConfigurationElement = task.ToXml();

                Configuration.ConnectorTypeName = selectedConnector.Species;
                // RemoveNodes keeps the CommandElement object itself and replaces only its
                // children.
                Configuration.CommandElement.RemoveNodes();
                Configuration.CommandElement.Add(newConfigurationElement);

                // A package session connector provider needs the connector's new name rather than
                // its current name. Set after the new task, so the stored command holds both.
                Configuration.ConnectorInstanceName = ConnectorProvider is global::ElbeRix.Flow.Client.Admin.Providers.ApplicationPackageSessionConnectorProvider ? selectedConnector.NewConnectorName : selectedConnector.Name;

                // Clears any earlier failure so IsAcceptable follows the latest selection.
                flow5DotnetConnectorMappedOk = true;
            }
            catch (Exception ex)
            {
                // CommandElement is replaced by a fresh parse of the snapshot, discarding the
                // stored command.
                flow5DotnetConnectorMappedOk = false;
                Configuration.ConnectorTypeName = flow5ConnectorName;
                Configuration.ConnectorInstanceName = flow5ConnectorInstanceName;
                Configuration.CommandElement = XElement.Parse(flow5Config);

                MessageBox.Show("Cannot map to '" + selectedConnector.Name + "'\r\n" + ex.Message, "Incompatible", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }

            // Runs after both success and failure.
            base.SelectedConnectorChanged(selectedConnector);
        }
    }
}
