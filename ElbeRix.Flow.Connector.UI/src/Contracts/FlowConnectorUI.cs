using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Linq;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Connector.UI
{
    /// <summary>
    /// The editor plug-in of a connector: creates the Studio control that edits one connector step.
    /// </summary>
    public interface IFlowConnectorUI
    {
        IFlowConnectorTaskEditor CreateTaskEditor(IFlowConnector connectorInstance, IFlowConnectorPrivateStorage storage);
    }

    /// <summary>
    /// Names the connector species (as registered for the server) an IFlowConnectorUI edits.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class FlowConnectorUIAttribute : Attribute
    {
        public FlowConnectorUIAttribute(string species)
        {
            Species = species;
        }

        public string Species { get; }
    }

    /// <summary>
    /// The kind of value a connector step writes to its target variable.
    /// </summary>
    public enum FlowConnectorOutputType
    {
        None,
        Any,
        Text,
        String,
        SingleString,
        Int,
        Boolean,
        Scalar,
        Single,
        Object,
        SingleObject,
        ComplexObject,
        Record,
        RecordRelation,
        DataTable,
        DataSet,
        DocumentSet,
        Array,
        File,
        ForEach,
    }

    /// <summary>
    /// The control that edits the command of one connector step.
    /// </summary>
    public interface IFlowConnectorTaskEditor
    {
        /// <summary>Loads the step's command (null for a new step).</summary>
        void Bind(XElement commandElementOrNull, IVariableSpace variableSpace, IApiConnectorServiceFactory factoryOrNull);

        /// <summary>The edited command, written inside the step's command element.</summary>
        IEnumerable<XElement> CommandElementContents { get; }

        Control Control { get; }

        bool IsAcceptable { get; }

        bool IsReversible { get; }

        bool IsTrigger { get; }

        bool IsEditable { get; set; }

        FlowConnectorOutputType RootOutputType { get; }

        event EventHandler<EventArgs> AcceptableChanged;

        event EventHandler<EventArgs> RootOutputTypeChanged;

        event EventHandler<string> HelpContextChanged;
    }

    public static class FlowConnectorUIUtil
    {
        /// <summary>Maps the type of a connector output to the type of the step's target variable.</summary>
        public static FlowConnectorOutputType ConnectorOutputTypeFromVariableType(WorkflowVariable.VariableType variableType)
        {
            switch (variableType)
            {
                case WorkflowVariable.VariableType.Table:
                    return FlowConnectorOutputType.DataTable;
                case WorkflowVariable.VariableType.Record:
                    return FlowConnectorOutputType.Record;
                default:
                    return FlowConnectorOutputType.Text;
            }
        }
    }
}
