/*
 * Serializable description of one M3 transaction, tied to the program node it belongs to and to
 * its transaction kind. ParseType turns the native one-letter code into a TransactionType.
 */
using ElbeRix.Flow.ApiConnector.Contracts;
using System;
using System.IO;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.M3.Contracts
{
    [DataContract(Namespace = NetMessageTags.Namespace)]
    public class M3TransactionDescription : OperationDescription
    {
        public M3TransactionDescription(string identifier, string displayName, bool hasSideEffects) : base(identifier, displayName, hasSideEffects)
        {
        }

        [DataMember]
        public M3ProgramNode Program { get; set; }

        [DataMember]
        public TransactionType Type { get; set; }

        /// <summary>
        /// Joins program and transaction identifiers with a dot, e.g. program "ABC" and transaction
        /// "Get" give "ABC.Get"; Program must be set first or this throws NullReferenceException.
        /// </summary>
        public override string GetGlobalIdentifier()
        {
            return this.Program.Identifier + "." + Identifier;
        }

        public static TransactionType ParseType(string nativeType)
        {
            // Codes are matched exactly and case-sensitively, so "s" or a null code falls to the
            // default branch and throws.
            switch (nativeType)
            {
                case "S":
                    return TransactionType.Single;
                case "I":
                    return TransactionType.Insert;
                case "M":
                    return TransactionType.Multiple;
                case "U":
                    return TransactionType.Update;
                default:
                    throw new InvalidDataException(string.Format("The transaction type '{0}' is unknown.", nativeType));
            }
        }
    }
}
