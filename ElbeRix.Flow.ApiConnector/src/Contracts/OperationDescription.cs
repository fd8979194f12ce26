using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.ApiConnector.Contracts
{
    internal static class ContractNamespace
    {
        public const string Value = "http://elberix.se/connector/apiconnector/1.3";
    }

    /// <summary>An operation a connector step can run, with its inputs and outputs.</summary>
    [DataContract(Namespace = ContractNamespace.Value)]
    public class OperationDescription
    {
        public OperationDescription()
        {
        }

        /// <param name="makeVoid">Whether running the operation changes (can void) data in the outside system: it has side effects.</param>
        public OperationDescription(string identifier, string displayName, bool makeVoid = true)
        {
            Identifier = identifier;
            DisplayName = displayName;
            HasSideEffects = makeVoid;
        }

        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Icon { get; set; }

        [DataMember]
        public bool HasSideEffects { get; set; }

        [DataMember]
        public virtual string HelpLink { get; set; }

        [DataMember]
        public ParentNode[] ParentNodes { get; set; } = new ParentNode[0];

        /// <summary>Null until the parameters are loaded.</summary>
        [DataMember]
        public virtual IList<InputParameterDescription> Inputs { get; set; }

        /// <summary>Null until the parameters are loaded.</summary>
        [DataMember]
        public virtual IList<OutputParamterDescription> Outputs { get; set; }

        /// <summary>Error codes (and meanings) the operation can fail with.</summary>
        [DataMember]
        public Dictionary<int, string> FailureCodes { get; set; }

        /// <summary>A file the operation needs at design time (e.g. a template), or null.</summary>
        [DataMember]
        public FileInputRequirement FileInputRequirement { get; set; }

        /// <summary>The identifier that is unique in the whole tree (parents included).</summary>
        public virtual string GetGlobalIdentifier()
        {
            return string.Join(".", (ParentNodes ?? new ParentNode[0]).Select(p => p.Identifier).Concat(new[] { Identifier }));
        }

        /// <summary>Hooks the inputs up to each other once the editor has bound them.</summary>
        public virtual void AttachInputsEvents()
        {
        }

        public override string ToString() => DisplayName;
    }

    /// <summary>An operation that waits for an event (a trigger step).</summary>
    [DataContract(Namespace = ContractNamespace.Value)]
    public class TriggerDescription : OperationDescription
    {
        public TriggerDescription()
        {
        }

        public TriggerDescription(string identifier, string displayName) : base(identifier, displayName, false)
        {
        }
    }

    /// <summary>A file an operation carries with its configuration (stored in the task).</summary>
    [DataContract(Namespace = ContractNamespace.Value)]
    public class FileInputRequirement
    {
        [DataMember]
        public string FileDialogTitle { get; set; }

        /// <summary>The file dialog filter ("label|pattern").</summary>
        [DataMember]
        public string Filter { get; set; }

        /// <summary>The file's extension, without the leading dot.</summary>
        [DataMember]
        public string Extension { get; set; }

        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public byte[] Content { get; set; }

        public void SaveFile(string path)
        {
            System.IO.File.WriteAllBytes(path, Content ?? new byte[0]);
        }
    }
}
