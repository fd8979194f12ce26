using System;
using System.Xml.Linq;

namespace ElbeRix.Flow.Engine.Model.Machine
{
    /// <summary>A connector task of a compiled workflow: the connector command, the connector instance and the variable the result goes to.</summary>
    [Serializable]
    public class ConnectorTask
    {
        public ConnectorTask(string identity, XElement commandElement, string connectorInstanceName, string targetVariableName)
        {
            Identity = identity;
            CommandElement = commandElement;
            ConnectorInstanceName = connectorInstanceName;
            TargetVariableName = targetVariableName;
        }

        public string Identity { get; }

        public XElement CommandElement { get; }

        public string ConnectorInstanceName { get; set; }

        public string TargetVariableName { get; }

        /// <summary>This task run by another connector instance.</summary>
        public ConnectorTask WithConnectorInstanceName(string connectorInstanceName) => new ConnectorTask(Identity, CommandElement, connectorInstanceName, TargetVariableName);

        public override string ToString() => Identity + " (" + ConnectorInstanceName + ")";
    }
}
