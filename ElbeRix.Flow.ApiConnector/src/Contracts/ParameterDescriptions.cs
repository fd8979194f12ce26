/*
 * Describes the inputs and outputs of an operation as a tree of data-contract objects, where
 * Record and Table parameters hold their members in ComplexContents and other parameters have
 * none. Because the contracts set IsReference, an object reached twice in the graph is serialized
 * once and referenced afterwards. GetAsWorkflowVariable walks that tree recursively to build the
 * matching workflow variable shape. The indexers and extension methods all look members up by
 * exact, case-sensitive Identifier and return the first match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.ApiConnector.Contracts
{
    /// <summary>
    /// An input or output of an operation. A complex parameter (record, table) holds its members in
    /// ComplexContents.
    /// </summary>
    [DataContract(Namespace = ContractNamespace.Value, IsReference = true)]
    public abstract class MethodParameterDescription
    {
        /// <summary>
        /// Leaves ComplexContents as the empty list from its initializer and every other member at
        /// its default.
        /// </summary>
        protected MethodParameterDescription()
        {
        }

        protected MethodParameterDescription(string identifier, string displayName, WorkflowVariable.VariableType type, IList<MethodParameterDescription> complexContents)
        {
            Identifier = identifier;
            DisplayName = displayName;
            Type = type;
            // ToList copies the caller's list, so later changes to the argument do not reach this
            // parameter; a null argument becomes an empty list.
            ComplexContents = complexContents?.ToList() ?? new List<MethodParameterDescription>();
        }

        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public WorkflowVariable.VariableType Type { get; set; }

        [DataMember]
        public List<MethodParameterDescription> ComplexContents { get; set; } = new List<MethodParameterDescription>();

        /// <summary>The .NET type the value is converted to or from (assembly qualified name).</summary>
        [DataMember]
        public string DotNetTypeName { get; set; }

        public Type DotNetType
        {
            // An empty name returns null without a lookup, and throwOnError false makes a name
            // that cannot be resolved also return null instead of throwing.
            get => string.IsNullOrEmpty(DotNetTypeName) ? null : System.Type.GetType(DotNetTypeName, false);
            // Assigning null clears DotNetTypeName, which makes the getter return null again.
            set => DotNetTypeName = value?.AssemblyQualifiedName;
        }

        /// <summary>
        /// Filters lazily, so each enumeration re-reads the current ComplexContents.
        /// </summary>
        public IEnumerable<InputParameterDescription> InputParameterDescriptions => ComplexContents.OfType<InputParameterDescription>();

        /// <summary>
        /// Builds a new list on every access, so adding to it does not change ComplexContents.
        /// </summary>
        public IList<OutputParamterDescription> OutputParamterDescriptions => ComplexContents.OfType<OutputParamterDescription>().ToList();

        /// <summary>The member with the given identifier (null if there is none).</summary>
        public MethodParameterDescription this[string identifier] => ComplexContents.FirstOrDefault(c => c.Identifier == identifier);

        /// <summary>The workflow variable (named like the parameter, or nameOrNull) that holds a value of the parameter.</summary>
        public WorkflowVariable GetAsWorkflowVariable(string nameOrNull = null)
        {
            var name = nameOrNull ?? Identifier;
            // Members marked Omitted are dropped. Each remaining member is converted under its own
            // Identifier, because nameOrNull applies only to the top level.
            var members = ComplexContents.Where(c => !(c is OutputParamterDescription output) || !output.Omitted).Select(c => c.GetAsWorkflowVariable()).ToList();
            switch (Type)
            {
                case WorkflowVariable.VariableType.Table:
                    // A table needs at least one column: a Table parameter with no members, or
                    // with only omitted ones, gets a single simple column named "Value".
                    return new TableVariable(name, members.Any() ? members : new List<WorkflowVariable> { new SimpleVariable("Value") });
                case WorkflowVariable.VariableType.Record:
                    return new RecordVariable(name, members);
                // Every other type, Simple included, becomes a SimpleVariable, and any members it
                // holds are ignored.
                default:
                    return new SimpleVariable(name);
            }
        }

        public override string ToString() => DisplayName;
    }

    [DataContract(Namespace = ContractNamespace.Value, IsReference = true)]
    public class InputParameterDescription : MethodParameterDescription
    {
        public InputParameterDescription()
        {
        }

        /// <summary>
        /// Produces a simple parameter with no members that is not writable.
        /// </summary>
        public InputParameterDescription(string identifier, string displayName, bool isMandatory)
            : this(identifier, displayName, WorkflowVariable.VariableType.Simple, new MethodParameterDescription[0], isMandatory)
        {
        }

        public InputParameterDescription(string identifier, string displayName, WorkflowVariable.VariableType type, IList<MethodParameterDescription> complexContents, bool isMandatory = false, bool writable = false)
            : base(identifier, displayName, type, complexContents)
        {
            IsMandatory = isMandatory;
            Writable = writable;
        }

        [DataMember]
        public bool IsMandatory { get; set; }

        /// <summary>The parameter names a variable the operation writes back to.</summary>
        [DataMember]
        public bool Writable { get; set; }

        /// <summary>
        /// Starts as a fresh RuntimeConfiguration, so a newly constructed parameter always has a
        /// runtime value object.
        /// </summary>
        [DataMember]
        public RuntimeConfiguration RuntimeValue { get; set; } = new RuntimeConfiguration();

        /// <summary>The value (as invariant text) the parameter has when none is given.</summary>
        [DataMember]
        public string DefaultValue { get; set; }

        [DataMember]
        public string ValidationPattern { get; set; }

        [DataMember]
        public string[] AllowedValues { get; set; }

        [DataMember]
        public bool IsProtected { get; set; }

        [DataMember]
        public bool CanBeConfigurationReference { get; set; }

        /// <summary>The configuration value (property path) the parameter can refer to.</summary>
        [DataMember]
        public string ConfigurationMapping { get; set; }

        /// <summary>
        /// Has no DataMember attribute, so the data contract leaves it out and it is not carried
        /// through serialization.
        /// </summary>
        public bool AllowLeadingZero { get; set; }

        /// <summary>Raised by the editor when the runtime value changed.</summary>
        public event Action<IVariableSpace> RuntimeValueChanged;

        public event Action AllowedValuesChanged;

        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        public void RaiseRuntimeValueChanged(IVariableSpace variableSpace) => RuntimeValueChanged?.Invoke(variableSpace);

        public void RaiseAllowedValuesChanged() => AllowedValuesChanged?.Invoke();

        /// <summary>
        /// Hides the base indexer and searches only input members. A call made through a
        /// MethodParameterDescription reference still uses the base indexer, which can also return
        /// an output member.
        /// </summary>
        public new InputParameterDescription this[string identifier] => InputParameterDescriptions.FirstOrDefault(c => c.Identifier == identifier);
    }

    [DataContract(Namespace = ContractNamespace.Value, IsReference = true)]
    public class OutputParamterDescription : MethodParameterDescription
    {
        public OutputParamterDescription()
        {
        }

        public OutputParamterDescription(string identifier, string displayName, WorkflowVariable.VariableType type, IList<MethodParameterDescription> complexContents)
            : base(identifier, displayName, type, complexContents)
        {
        }

        /// <summary>Left out of the step's result.</summary>
        [DataMember]
        public bool Omitted { get; set; }

        /// <summary>For a table output: the largest number of rows kept (0 = all).</summary>
        [DataMember]
        public int RowLimit { get; set; }

        /// <summary>
        /// Indexes output members only: with members [in A, out B], this[0] is B. The list is
        /// rebuilt on each call, and an index that is out of range throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public OutputParamterDescription this[int index] => OutputParamterDescriptions[index];
    }

    public static class MethodParameterDescriptionExtensions
    {
        public static T GetByIdentifier<T>(this IEnumerable<T> parameters, string identifier) where T : MethodParameterDescription
        {
            // A null sequence, or one with no match, yields null. When identifiers are duplicated,
            // the earliest entry wins.
            return parameters?.FirstOrDefault(p => p.Identifier == identifier);
        }

        public static T GetByIdentifierOrNull<T>(this IEnumerable<T> parameters, string identifier) where T : MethodParameterDescription
        {
            // Gives the same result as GetByIdentifier, including null for a null sequence.
            return parameters.GetByIdentifier(identifier);
        }

        /// <summary>The parameter's runtime value as text; empty when there is no parameter or no value.</summary>
        public static string GetRuntimeValueOrEmptyString(this InputParameterDescription parameter, ITrinketSpace trinkets)
        {
            // A null parameter, a null RuntimeValue or a null runtime value all yield an empty
            // string.
            return parameter?.RuntimeValue?.GetRuntimeValue(trinkets) ?? string.Empty;
        }
    }
}
