using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    /// <summary>
    /// A variable of a workflow as the designer and the compiler see it: a name and a shape
    /// (simple value, record with members, table with columns). Values are trinkets.
    /// </summary>
    [Serializable]
    public abstract class WorkflowVariable
    {
        /// <summary>
        /// The shape of a variable. Callers name the three shapes in several ways; the aliases
        /// share the value of the shape they mean.
        /// </summary>
        [DataContract]
        public enum VariableType
        {
            /// <summary>Any shape (not known, or not checked).</summary>
            [EnumMember]
            Unknown = 0,
            /// <summary>A single value: text, number, boolean, date or binary data.</summary>
            [EnumMember]
            Simple = 1,
            /// <summary>Named members.</summary>
            [EnumMember]
            Record = 2,
            /// <summary>Rows of records with the same columns.</summary>
            [EnumMember]
            Table = 3,

            [XmlIgnore]
            None = Unknown,
            [XmlIgnore]
            All = Unknown,
            [XmlIgnore]
            Variant = Unknown,
            [XmlIgnore]
            Tuple = Unknown,
            [XmlIgnore]
            Binary = Unknown,
            [XmlIgnore]
            InitializedInSubTask = Unknown,
            [XmlIgnore]
            System = Unknown,

            [XmlIgnore]
            Text = Simple,
            [XmlIgnore]
            String = Simple,
            [XmlIgnore]
            Scalar = Simple,
            [XmlIgnore]
            Value = Simple,
            [XmlIgnore]
            Variable = Simple,
            [XmlIgnore]
            Atom = Simple,
            [XmlIgnore]
            Single = Simple,
            [XmlIgnore]
            SimpleVariable = Simple,
            [XmlIgnore]
            Signal = Simple,
            [XmlIgnore]
            Input = Simple,
            [XmlIgnore]
            DataVariable = Simple,

            [XmlIgnore]
            Compound = Record,
            [XmlIgnore]
            ComplexOrValue = Record,
            [XmlIgnore]
            File = Record,
            [XmlIgnore]
            FileRecord = Record,
            [XmlIgnore]
            RecordFromTable = Record,

            [XmlIgnore]
            TABLE = Table,
            [XmlIgnore]
            List = Table,
            [XmlIgnore]
            LIST = Table,
            [XmlIgnore]
            RecordSet = Table,
            [XmlIgnore]
            Dataset = Table,
            [XmlIgnore]
            Collection = Table,
            [XmlIgnore]
            ListOfRecordsFromTable = Table,
            [XmlIgnore]
            TableVariable = Table,
            [XmlIgnore]
            ListVariable = Table,
        }

        private static readonly Regex NamePattern = new Regex("^[A-Za-z_][A-Za-z0-9_]*$", RegexOptions.Compiled);

        protected WorkflowVariable(string name)
        {
            Name = name;
        }

        /// <summary>The name; the designer's variable editor renames variables in place.</summary>
        public string Name { get; set; }

        public abstract VariableType Type { get; }

        /// <summary>True for the variables the platform itself provides (userId, clientType, ...).</summary>
        public bool IsSystemVariable { get; set; }

        /// <summary>The same variable under another name.</summary>
        public abstract WorkflowVariable CloneAndRename(string newName);

        /// <summary>A name a variable may have: a letter or underscore, then letters, digits or underscores.</summary>
        public static bool IsValidName(string name) => !string.IsNullOrEmpty(name) && NamePattern.IsMatch(name);

        /// <summary>As <see cref="IsValidName"/>; throws with the reason when <paramref name="throwException"/> is set.</summary>
        public static bool IsValidVariableName(string name, bool throwException = false)
        {
            if (IsValidName(name))
            {
                return true;
            }
            if (throwException)
            {
                throw new ArgumentException("'" + name + "' is not a valid variable name: use a letter or '_' followed by letters, digits or '_'");
            }
            return false;
        }

        /// <summary>Turns any text into a valid variable name: invalid characters become '_', a leading digit gets a '_' before it.</summary>
        public static string NormalizeName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return "_";
            }
            var chars = name.Select(c => c < 128 && (char.IsLetterOrDigit(c) || c == '_') ? c : '_').ToArray();
            var result = new string(chars);
            return char.IsDigit(result[0]) ? "_" + result : result;
        }

        /// <summary>True when both have the same name and shape (members compared at any depth).</summary>
        public static bool AreVariablesEqual(WorkflowVariable a, WorkflowVariable b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (a == null || b == null || a.Name != b.Name || a.GetType() != b.GetType())
            {
                return false;
            }
            return !(a is ComplexVariable ca) || AreComplexContentsEqual(ca, (ComplexVariable)b);
        }

        /// <summary>True when both have the same members (names and shapes); the variables' own names are not compared.</summary>
        public static bool AreComplexContentsEqual(IComplexContents a, IComplexContents b) => ComplexContentFirstDifference(a, b) == null;

        /// <summary>A description of the first member in which the two differ, or null when they have the same members.</summary>
        public static string ComplexContentFirstDifference(IComplexContents a, IComplexContents b)
        {
            if (a == null || b == null)
            {
                return a == b ? null : "one of them has no members";
            }
            foreach (var member in a.Members)
            {
                if (!b.Members.TryGetValue(member.Key, out var other))
                {
                    return "member " + member.Key + " is missing";
                }
                if (member.Value.Type != other.Type)
                {
                    return "member " + member.Key + " is a " + Describe(member.Value.Type) + " instead of a " + Describe(other.Type);
                }
                if (member.Value is ComplexVariable complex)
                {
                    var inner = ComplexContentFirstDifference(complex, (ComplexVariable)other);
                    if (inner != null)
                    {
                        return member.Key + ": " + inner;
                    }
                }
            }
            var extra = b.Members.Keys.FirstOrDefault(k => !a.Members.ContainsKey(k));
            return extra == null ? null : "member " + extra + " is missing";
        }

        private static string Describe(VariableType type) => type == VariableType.Simple ? "string" : KindName(type);

        /// <summary>"simple", "record", "table" or "any" (the enum's own names are ambiguous because of its aliases).</summary>
        public static string KindName(VariableType type)
        {
            switch (type)
            {
                case VariableType.Simple:
                    return "simple";
                case VariableType.Record:
                    return "record";
                case VariableType.Table:
                    return "table";
                default:
                    return "any";
            }
        }

        public override string ToString() => Name;
    }

    /// <summary>A variable with a single value.</summary>
    [Serializable]
    public class SimpleVariable : WorkflowVariable
    {
        public SimpleVariable(string name) : base(name)
        {
        }

        public override VariableType Type => VariableType.Simple;

        public override WorkflowVariable CloneAndRename(string newName) => new SimpleVariable(newName);
    }

    /// <summary>Members of a record or columns of a table.</summary>
    public interface IComplexContents
    {
        IMemberMap Members { get; }
    }

    /// <summary>Variables by member name.</summary>
    public interface IMemberMap : IReadOnlyDictionary<string, WorkflowVariable>
    {
    }

    internal sealed class MemberMap : IMemberMap
    {
        private readonly Dictionary<string, WorkflowVariable> members;

        public MemberMap(Dictionary<string, WorkflowVariable> members)
        {
            this.members = members;
        }

        public WorkflowVariable this[string key] => members[key];
        public IEnumerable<string> Keys => members.Keys;
        public IEnumerable<WorkflowVariable> Values => members.Values;
        public int Count => members.Count;
        public bool ContainsKey(string key) => members.ContainsKey(key);
        public bool TryGetValue(string key, out WorkflowVariable value) => members.TryGetValue(key, out value);
        public IEnumerator<KeyValuePair<string, WorkflowVariable>> GetEnumerator() => members.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Members given directly (e.g. the columns a query returns).</summary>
    public class DirectComplexContents : IComplexContents
    {
        public DirectComplexContents(IEnumerable<WorkflowVariable> members)
        {
            Members = new MemberMap(ComplexVariable.ToMembers(members));
        }

        public IMemberMap Members { get; }
    }

    /// <summary>A record or a table variable: a variable with named members.</summary>
    [Serializable]
    public abstract class ComplexVariable : WorkflowVariable, IComplexContents
    {
        private List<WorkflowVariable> members;

        protected ComplexVariable(string name, IEnumerable<WorkflowVariable> members) : base(name)
        {
            this.members = ToMembers(members).Values.ToList();
        }

        /// <summary>The members in order (settable so that packing can restore them).</summary>
        public List<WorkflowVariable> Contents
        {
            get => members;
            set => members = value ?? new List<WorkflowVariable>();
        }

        /// <summary>The members by their (current) names, in the order they were given.</summary>
        public IMemberMap Members => new MemberMap(ToMembers(members));

        /// <summary>The member names in the order they were given.</summary>
        public IEnumerable<string> FieldNames() => members.Select(m => m.Name);

        /// <summary>True when every member of <paramref name="shape"/> is a member here with the same shape (e.g. this is a file record).</summary>
        public bool QuacksLike(WorkflowVariable shape)
        {
            if (!(shape is ComplexVariable complex) || complex.Type != Type && complex.Type != VariableType.Unknown)
            {
                return false;
            }
            var own = Members;
            foreach (var member in complex.Members)
            {
                if (!own.TryGetValue(member.Key, out var mine) || mine.Type != member.Value.Type
                    || (mine is ComplexVariable inner && !inner.QuacksLike(member.Value)))
                {
                    return false;
                }
            }
            return true;
        }

        internal static Dictionary<string, WorkflowVariable> ToMembers(IEnumerable<WorkflowVariable> members)
        {
            var result = new Dictionary<string, WorkflowVariable>();
            foreach (var member in members ?? Enumerable.Empty<WorkflowVariable>())
            {
                if (member != null)
                {
                    result[member.Name] = member;
                }
            }
            return result;
        }

        /// <summary>The members as a variable space (e.g. the fields a step sees inside a row).</summary>
        public WorkflowVariableCollection ToVariableCollection() => new WorkflowVariableCollection(members);
    }

    /// <summary>A variable whose value is a record.</summary>
    [Serializable]
    public class RecordVariable : ComplexVariable
    {
        /// <summary>The member of a file record that holds the file's name.</summary>
        public const string FileRecordFilenameMember = "FileName";
        /// <summary>The member of a file record that holds the file's contents.</summary>
        public const string FileRecordDataMember = "Data";
        /// <summary>The member of the seed record that holds the seed table.</summary>
        public const string SeedRecordTableMember = "SeedTable";

        public RecordVariable(string name, IEnumerable<WorkflowVariable> members) : base(name, members)
        {
        }

        public RecordVariable(string name, params WorkflowVariable[] members) : base(name, members)
        {
        }

        /// <summary>A record of simple members with these names.</summary>
        public RecordVariable(string name, IEnumerable<string> memberNames) : base(name, memberNames.Select(n => new SimpleVariable(n)))
        {
        }

        public RecordVariable(string name, params string[] memberNames) : this(name, (IEnumerable<string>)memberNames)
        {
        }

        public override VariableType Type => VariableType.Record;

        public override WorkflowVariable CloneAndRename(string newName) => new RecordVariable(newName, Members.Values);

        /// <summary>The shape of a file: its name and its contents.</summary>
        public static RecordVariable FileRecord(string name = "file") =>
            new RecordVariable(name, new SimpleVariable(FileRecordFilenameMember), new SimpleVariable(FileRecordDataMember));
    }

    /// <summary>A variable whose value is a table; the members are its columns.</summary>
    [Serializable]
    public class TableVariable : ComplexVariable
    {
        public TableVariable(string name, IEnumerable<WorkflowVariable> columns) : base(name, columns)
        {
        }

        public TableVariable(string name, params WorkflowVariable[] columns) : base(name, columns)
        {
        }

        /// <summary>A table of simple columns with these names.</summary>
        public TableVariable(string name, IEnumerable<string> columnNames) : base(name, columnNames.Select(n => new SimpleVariable(n)))
        {
        }

        public TableVariable(string name, params string[] columnNames) : this(name, (IEnumerable<string>)columnNames)
        {
        }

        public override VariableType Type => VariableType.Table;

        public override WorkflowVariable CloneAndRename(string newName) => new TableVariable(newName, Members.Values);

        public static TableVariable Create(string name, IEnumerable<WorkflowVariable> columns) => new TableVariable(name, columns);

        public static async System.Threading.Tasks.ValueTask<TableVariable> Create(string name, IAsyncEnumerable<WorkflowVariable> columns)
        {
            var list = new List<WorkflowVariable>();
            await foreach (var column in columns.ConfigureAwait(false))
            {
                list.Add(column);
            }
            return new TableVariable(name, list);
        }

        /// <summary>One row of this table as a record (named <paramref name="nameOrNull"/>, or as the table).</summary>
        public RecordVariable ToRowVariable(string nameOrNull) => new RecordVariable(nameOrNull ?? Name, Members.Values);

        /// <summary>The space a step sees inside a row: the columns first, then <paramref name="outerOrNull"/>.</summary>
        public IVariableSpace ToVariableSubspace(IVariableSpace outerOrNull = null)
        {
            var columns = ToVariableCollection();
            return outerOrNull == null ? columns : new ChainedVariableSpace(columns, outerOrNull);
        }
    }

    public static class WorkflowVariableExtensions
    {
        public static bool IsSimple(this WorkflowVariable variable) => variable is SimpleVariable;

        public static bool IsComplex(this WorkflowVariable variable) => variable is ComplexVariable;

        public static bool IsRecord(this WorkflowVariable variable) => variable is RecordVariable;

        public static bool IsTable(this WorkflowVariable variable) => variable is TableVariable;

        /// <summary>The variable as a simple variable, or null when it is of another kind.</summary>
        public static SimpleVariable AsSimple(this WorkflowVariable variable)
        {
            return variable as SimpleVariable;
        }

        public static ComplexVariable AsComplex(this WorkflowVariable variable) =>
            variable as ComplexVariable ?? throw new InvalidCastException("Variable " + variable?.Name + " has no members");

        /// <summary>The variable as a record, or null when it is of another kind.</summary>
        public static RecordVariable AsRecord(this WorkflowVariable variable)
        {
            return variable as RecordVariable;
        }

        /// <summary>The variable as a table, or null when it is of another kind.</summary>
        public static TableVariable AsTable(this WorkflowVariable variable)
        {
            return variable as TableVariable;
        }

        public static WorkflowVariableCollection ToWorkflowVariableCollection(this IEnumerable<WorkflowVariable> variables) => new WorkflowVariableCollection(variables);
    }
}
