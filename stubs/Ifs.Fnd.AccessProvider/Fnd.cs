// Stand-in for the IFS Applications 10 access provider (Ifs.Fnd.*): the client types the IFS Applications connector
// (ElbeRix.Flow.Connector.IFSApplications10) calls, run against IfsSystem.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ifs.Fnd.Data;

// The version the IFS Applications connector checks for (IFS Applications 10's access provider).
[assembly: System.Reflection.AssemblyVersion("4.52.10.0")]

namespace Ifs.Fnd
{
    [Serializable]
    public class FndException : Exception
    {
        public FndException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }

    [Serializable]
    public class FndSystemException : FndException
    {
        public FndSystemException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }

    [Serializable]
    public class FndSecurityException : FndException
    {
        public FndSecurityException(string message) : base(message)
        {
        }
    }
}

namespace Ifs.Fnd.Data
{
    public enum FndAttributeType
    {
        FndTextAttribute, FndNumberAttribute, FndIntegerAttribute, FndDateAttribute, FndBooleanAttribute
    }

    /// <summary>A typed value; IsSet tells whether it was given one (unset attributes are not sent).</summary>
    [Serializable]
    public abstract class FndAttribute
    {
        private object value;

        public string Name { get; set; }

        public bool IsSet { get; private set; }

        public object Value
        {
            get => value;
            set
            {
                this.value = value;
                IsSet = true;
            }
        }

        public abstract Type GetValueType();

        protected abstract object Convert(string text);

        public void Parse(string text) => Value = string.IsNullOrEmpty(text) ? null : Convert(text);

        public bool TryParse(string text, out object result)
        {
            try
            {
                result = string.IsNullOrEmpty(text) ? null : Convert(text);
                return true;
            }
            catch (FormatException)
            {
                result = null;
                return false;
            }
        }

        public void Assign(FndAttribute other) => Value = other?.Value;

        internal void SetFromDatabase(object dbValue) => Value = dbValue == null || dbValue is DBNull ? null : Convert(System.Convert.ToString(dbValue, CultureInfo.InvariantCulture));

        public override string ToString() => value == null ? "" : value is DateTime d ? d.ToString("yyyy-MM-dd-HH.mm.ss", CultureInfo.InvariantCulture) : System.Convert.ToString(value, CultureInfo.InvariantCulture);

        public static FndAttribute Create(FndAttributeType type, string name = null)
        {
            FndAttribute attribute;
            switch (type)
            {
                case FndAttributeType.FndNumberAttribute: attribute = new FndNumberAttribute(); break;
                case FndAttributeType.FndIntegerAttribute: attribute = new FndIntegerAttribute(); break;
                case FndAttributeType.FndDateAttribute: attribute = new FndDateAttribute(); break;
                case FndAttributeType.FndBooleanAttribute: attribute = new FndBooleanAttribute(); break;
                default: attribute = new FndTextAttribute(); break;
            }
            attribute.Name = name;
            return attribute;
        }
    }

    [Serializable]
    public class FndTextAttribute : FndAttribute
    {
        public FndTextAttribute()
        {
        }

        public FndTextAttribute(string value)
        {
            Value = value;
        }

        public override Type GetValueType() => typeof(string);

        protected override object Convert(string text) => text;
    }

    [Serializable]
    public class FndNumberAttribute : FndAttribute
    {
        public override Type GetValueType() => typeof(double);

        protected override object Convert(string text) => double.Parse(text, CultureInfo.InvariantCulture);
    }

    [Serializable]
    public class FndIntegerAttribute : FndAttribute
    {
        public override Type GetValueType() => typeof(long);

        protected override object Convert(string text) => long.Parse(text, CultureInfo.InvariantCulture);
    }

    [Serializable]
    public class FndDateAttribute : FndAttribute
    {
        public override Type GetValueType() => typeof(DateTime);

        protected override object Convert(string text) => DateTime.Parse(text, CultureInfo.InvariantCulture);
    }

    [Serializable]
    public class FndBooleanAttribute : FndAttribute
    {
        public override Type GetValueType() => typeof(bool);

        protected override object Convert(string text) => text == "TRUE" || text == "1" || bool.Parse(text);
    }

    public class FndDataColumn
    {
        public string Name { get; internal set; }
        public FndAttributeType Type { get; internal set; }
    }

    public class FndDataColumnCollection : IEnumerable<FndDataColumn>
    {
        private readonly FndDataRow row;

        internal FndDataColumnCollection(FndDataRow row)
        {
            this.row = row;
        }

        internal List<FndDataColumn> Items { get; } = new List<FndDataColumn>();

        public void Add(string name, FndAttributeType type)
        {
            Items.Add(new FndDataColumn { Name = name, Type = type });
            row.Attributes.Add(FndAttribute.Create(type, name));
        }

        /// <summary>Null when the row has no such column.</summary>
        public FndDataColumn this[string name] => Items.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));

        public IEnumerator<FndDataColumn> GetEnumerator() => Items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class FndDataRow
    {
        public FndDataRow()
        {
            Columns = new FndDataColumnCollection(this);
        }

        internal List<FndAttribute> Attributes { get; } = new List<FndAttribute>();

        public FndDataColumnCollection Columns { get; }

        public int Count => Attributes.Count;

        public FndAttribute this[int index] => Attributes[index];

        public FndAttribute this[string name] =>
            Attributes.FirstOrDefault(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase)) ?? throw new FndSystemException($"Column {name} does not exist in the row.");
    }

    public class FndDataTable
    {
        public List<FndDataRow> Rows { get; } = new List<FndDataRow>();
    }
}
