using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    /// <summary>
    /// A runtime value of a workflow: a simple value (text, number, boolean, date, binary stream),
    /// a record of named trinkets or a table of records. Trinkets are immutable.
    /// </summary>
    [Serializable]
    public abstract class Trinket
    {
        /// <summary>The variable kind this value fills: simple, record or table.</summary>
        public abstract WorkflowVariable.VariableType VariableType { get; }

        /// <summary>The value as a plain .NET object (string, decimal, bool, DateTime, dictionary, ...).</summary>
        public abstract object ToNativeType();

        /// <summary>This value with its tables (at any depth) stored by <paramref name="factory"/>; simple values stay as they are.</summary>
        public virtual ValueTask<Trinket> EnsurePrimary(ITableTrinketFactory factory) => new ValueTask<Trinket>(this);

        public RecordTrinket AsRecord() => this as RecordTrinket ?? throw new InvalidCastException("Value is not a record");

        public TableTrinket AsTable() => this as TableTrinket ?? throw new InvalidCastException("Value is not a table");

        /// <summary>True when this value has the same shape (kind and, for records and tables, the same field names) as the variable.</summary>
        public bool QuacksLike(WorkflowVariable variable)
        {
            if (variable == null)
            {
                return false;
            }
            switch (variable)
            {
                case TableVariable table:
                    return this is TableTrinket t && new HashSet<string>(t.FieldNames).SetEquals(table.Members.Keys);
                case RecordVariable record:
                    if (!(this is RecordTrinket r))
                    {
                        return false;
                    }
                    foreach (var member in record.Members)
                    {
                        if (!r.TryGetValue(member.Key, out var inner) || !inner.QuacksLike(member.Value))
                        {
                            return false;
                        }
                    }
                    return true;
                default:
                    return this is SimpleTrinket;
            }
        }

        /// <summary>A value for a variable that is not in the trinket space: empty text, empty record or empty table.</summary>
        public static Trinket MissingInSpace(WorkflowVariable variable)
        {
            switch (variable)
            {
                case TableVariable table:
                    return TableTrinket.Empty(table.Members.Keys);
                case RecordVariable record:
                    var members = new Dictionary<string, Trinket>();
                    foreach (var member in record.Members)
                    {
                        members[member.Key] = MissingInSpace(member.Value);
                    }
                    return new RecordTrinket(members);
                default:
                    return StringTrinket.Empty;
            }
        }
    }
}
