/*
 * Defines plain data shapes for the results of reading OPC UA variables: a status snapshot copied
 * from an Opc.Ua StatusCode, a read result with a value, status text and two timestamps, and two
 * subclasses that add history and modification details. An attribute that carries a single byte
 * level is also declared here.
 */
namespace ElbeRix.Flow.Connector.OPCUA.VariableOperations
{
    using System;
	using Opc.Ua;

    public class AccessLevelAttribute : Attribute
    {
        public byte Level { get; }
        public AccessLevelAttribute(byte level) { Level = level; }
    }

    public class OperationResultStatus { 
        /// <summary>
        /// Builds a new mutable object from the StatusCode's properties, casting LimitBits and
        /// AggregateBits to int so that the result holds only primitive fields.
        /// </summary>
        public static OperationResultStatus FromStatusCode(StatusCode statusCode) {
            return new OperationResultStatus {
                Code = statusCode.Code,
                CodeBits = statusCode.CodeBits,
                SubCode = statusCode.SubCode,
                FlagBits = statusCode.FlagBits,
                LimitBits = (int)statusCode.LimitBits,
                SemanticsChanged = statusCode.SemanticsChanged,
                StructureChanged = statusCode.StructureChanged,
                HasDataValueInfo = statusCode.HasDataValueInfo,
                Overflow = statusCode.Overflow,
                AggregateBits = (int)statusCode.AggregateBits
            };

        }
   
        public uint Code { get; set; } 
        public uint CodeBits { get; set; }
        public uint SubCode { get; set; }
        public uint FlagBits { get; set; }
        public int LimitBits { get; set; }
        public bool SemanticsChanged { get; set; }
        public bool StructureChanged { get; set; }
        public bool HasDataValueInfo { get; set; }
        public bool Overflow { get; set; }
        public int AggregateBits { get; set; }
    }

    public class ReadValueOutput {
        public string Value { get; set; }
        public string Status { get; set; }
        public DateTime SourceTimestamp { get; set; }
        public DateTime ServerTimestamp { get; set; }
        public OperationResultStatus ResultDetails { get; set; }
    }

    /// <summary>
    /// Inherits every ReadValueOutput field and adds only HistoryInfo.
    /// </summary>
    public class ReadValueOutputHistory : ReadValueOutput
    {
        public string HistoryInfo { get; set; }
    }

    /// <summary>
    /// Extends the history result again, adding an update type, an update time and a user name.
    /// </summary>
    public class ReadValueOutputHistoryModified : ReadValueOutputHistory
    {
        public string UpdateType { get; set; }
        public DateTime UpdateTime { get; set; }
        public string UserName { get; set; }
    }
}
