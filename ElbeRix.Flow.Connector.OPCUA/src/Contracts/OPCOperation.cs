/*
 * Base for OPC operation descriptions: it stores the node's reference description, derives the
 * global identifier from its NodeId and builds the shared session configuration input.
 * GetSessionInputParameterDescription turns the SessionConfiguration type into an input
 * description and binds five of its members to the application's default session settings. Derived
 * constructors call AddDefaultInputParameters to put that input into Inputs.
 */
using ElbeRix.Flow.Connector.OPCUA.Configuration;
using Opc.Ua;
using System.Runtime.Serialization;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.Connector.OPCUA.VariableOperations;

namespace ElbeRix.Flow.Connector.OPCUA.Contracts
{
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
    public class OPCOperation : OperationDescription
    {
        public const string SessionConfigIdentifier = "sessionConfig";

        /// <summary>
        /// The reference description for this method.
        /// </summary>
        [DataMember]
        public ReferenceDescription ReferenceDescription { get; set; }

        public OPCOperation(string identifier, string displayName, bool hasSideEffects) : base(identifier, displayName, hasSideEffects) { }

        /// <summary>
        /// Needs ReferenceDescription and its NodeId to be set. The result is the plain node id
        /// text with no suffix.
        /// </summary>
        public override string GetGlobalIdentifier() => ReferenceDescription.NodeId.ToString();

        internal static InputParameterDescription GetSessionInputParameterDescription()
        {
            // Marks one member input as a configuration reference in ReferenceConfiguration mode,
            // mapped to the member of the same name in DefaultSessionConfiguration; for example,
            // the SessionName input maps to "AppConfig.DefaultSessionConfiguration.SessionName".
            void SetupAsConfigurationMapping(InputParameterDescription input)
            {
                input.CanBeConfigurationReference = true;
                input.RuntimeValue = new RuntimeConfiguration() { Mode = RuntimeMode.ReferenceConfiguration };
                input.ConfigurationMapping = $"AppConfig.{nameof(OPCUAApplicationConfiguration.DefaultSessionConfiguration)}.{input.Identifier}";
            }

            var sessionConfig = DLLConverter.GetInputParameterDescription(SessionConfigIdentifier, "Session configuration", true, typeof(SessionConfiguration));
            // The session input as a whole runs in PreProduction mode, while the five members
            // below are switched to reference the application configuration.
            sessionConfig.RuntimeValue.Mode = RuntimeMode.PreProduction;
            SetupAsConfigurationMapping(sessionConfig.InputParameterDescriptions.GetByIdentifier(nameof(SessionConfiguration.SessionName)));
            SetupAsConfigurationMapping(sessionConfig.InputParameterDescriptions.GetByIdentifier(nameof(SessionConfiguration.CheckDomain)));
            SetupAsConfigurationMapping(sessionConfig.InputParameterDescriptions.GetByIdentifier(nameof(SessionConfiguration.OperationTimeout)));
            SetupAsConfigurationMapping(sessionConfig.InputParameterDescriptions.GetByIdentifier(nameof(SessionConfiguration.SessionTimeout)));
            SetupAsConfigurationMapping(sessionConfig.InputParameterDescriptions.GetByIdentifier(nameof(SessionConfiguration.UpdateBeforeConnect)));

            return sessionConfig;
        }

        protected void AddDefaultInputParameters()
        {
            // Inputs must already hold a list. ReadValueOperation assigns a new one just before
            // calling this.
            Inputs.Add(GetSessionInputParameterDescription());
        }
    }
}
