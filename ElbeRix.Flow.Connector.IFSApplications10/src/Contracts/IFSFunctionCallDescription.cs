/*
 * Describes a callable function and keeps its output parameters as IFS-specific output
 * descriptions. From those outputs it derives the name of the return parameter, whether a record
 * comes back and the record's type. Assigning Outputs also picks RecordParameterDescription, so
 * the two stay in step only when outputs are set through that property.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Connector.ConfigurationSubSection;

namespace ElbeRix.Flow.Connector.IFSApplications10.Contracts
{
    [DataContract(Namespace = "http://connector.example/connector/apiconnector/1.3")]
    public class IFSFunctionCallDescription : IFSOperationDescription
    {
        private List<IFSOutputParameterDescription> outputs;

        public IFSFunctionCallDescription(string packageName, string identifier, string displayName)
            : base(packageName, identifier, displayName)
        {
            outputs = new List<IFSOutputParameterDescription>();
        }

        public const string FuncResult = "retval";

        // used for lu (method) function
        [DataMember]
        public IFSOutputParameterDescription RecordParameterDescription { get; set; }
        
        public override IList<OutputParamterDescription> Outputs
        {
            // ToList builds a new list on every read, so changes to the returned list never reach
            // the stored outputs.
            get => outputs.ToList<OutputParamterDescription>();
            set
            {
                // Takes the first output that is both a return value and a record, or null when
                // there is none; entries of other output types are dropped before the search.
                RecordParameterDescription =
                   value.OfType<IFSOutputParameterDescription>()
                        .FirstOrDefault(v => v.ArgumentType == IFSParameterArgumentType.ReturnValue && v.IsRecord); 

                outputs = value.OfType<IFSOutputParameterDescription>().ToList();
            }
        }

        /// <summary>
        /// Falls back to "retval" when no output is marked as the return value.
        /// </summary>
        public string OutputParameterName => outputs.FirstOrDefault(v => v.ArgumentType == IFSParameterArgumentType.ReturnValue)?.Identifier ?? FuncResult;
        /// <summary>
        /// Checks every output's database type, not only the return value, and does not consult
        /// RecordParameterDescription.
        /// </summary>
        public bool ReturnsRecord => outputs.Any(o => o.OracleDbType == "PL/SQL RECORD");
        /// <summary>
        /// Gives an empty string when no record parameter was found.
        /// </summary>
        public string RecordType => RecordParameterDescription?.OracleDbType ?? string.Empty;
    }
}
