/*
 * Table sources that are read row by row through ITableTrinketReader: an in-memory table of
 * trinket arrays, whose readers walk its rows by position, plus readers over a record sequence and
 * over an IDataReader. FromReader turns any reader into the in-memory form by copying the named
 * fields of each row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    /// <summary>Keeps a table's rows in memory.</summary>
    [Serializable]
    public class MemoryTableTrinketDataProvider : ITableTrinketDataProvider
    {
        private readonly string[] fieldNames;
        private readonly List<Trinket[]> rows;

        public MemoryTableTrinketDataProvider(IEnumerable<string> fieldNames, IEnumerable<IEnumerable<Trinket>> rows)
        {
            this.fieldNames = fieldNames.ToArray();
            // Each row becomes an array whose positions match fieldNames; IndexOf relies on that
            // order to find a field's value.
            this.rows = rows.Select(r => r.ToArray()).ToList();
        }

        /// <summary>Rows given as dictionaries; the fields are the keys of the first row.</summary>
        public MemoryTableTrinketDataProvider(IEnumerable<IDictionary<string, Trinket>> rows)
        {
            var list = rows.ToList();
            // For rows {a, b} then {b, c}, the fields are a and b, and the second row becomes
            // [Empty, b's value]; c is dropped. With no rows there are no fields.
            fieldNames = list.Count == 0 ? new string[0] : list[0].Keys.ToArray();
            this.rows = list.Select(r => fieldNames.Select(f => r.TryGetValue(f, out var t) ? t : StringTrinket.Empty).ToArray()).ToList();
        }

        public MemoryTableTrinketDataProvider(List<Dictionary<string, Trinket>> rows) : this(rows.Cast<IDictionary<string, Trinket>>())
        {
        }

        public IEnumerable<string> FieldNames => fieldNames;

        public ValueTask<int> GetCardinality() => new ValueTask<int>(rows.Count);

        public ValueTask<ITableTrinketReader> GetReader() => new ValueTask<ITableTrinketReader>(new Reader(this));

        internal RecordTrinket GetRecord(int index, IEnumerable<string> names)
        {
            // The names may be any subset of the fields in any order; an unknown name throws
            // KeyNotFoundException from IndexOf.
            var row = rows[index];
            return new RecordTrinket(names.Select(n => new KeyValuePair<string, Trinket>(n, row[IndexOf(n)])));
        }

        private int IndexOf(string field)
        {
            var index = Array.IndexOf(fieldNames, field);
            if (index < 0)
            {
                throw new KeyNotFoundException("Table has no field " + field);
            }
            return index;
        }

        /// <summary>Reads every row of <paramref name="reader"/> into memory.</summary>
        public static async ValueTask<MemoryTableTrinketDataProvider> FromReader(ITableTrinketReader reader, IEnumerable<string> fieldNames)
        {
            var names = fieldNames.ToArray();
            var rows = new List<IEnumerable<Trinket>>();
            // Reads until the reader reports no more rows and does not dispose it; each copied row
            // holds only the named fields, in the order of fieldNames.
            while (await reader.Read().ConfigureAwait(false))
            {
                rows.Add(names.Select(n => reader[n]).ToArray());
            }
            return new MemoryTableTrinketDataProvider(names, rows);
        }

        private sealed class Reader : ITableTrinketReader
        {
            private readonly MemoryTableTrinketDataProvider provider;
            /// <summary>
            /// Starts before the first row, so Read must be called before any field is read.
            /// </summary>
            private int position = -1;

            public Reader(MemoryTableTrinketDataProvider provider)
            {
                this.provider = provider;
            }

            /// <summary>
            /// Before the first Read, or after the last row, any field access throws.
            /// </summary>
            private Trinket[] Row => position >= 0 && position < provider.rows.Count
                ? provider.rows[position]
                : throw new InvalidOperationException("The reader is not on a row");

            public Trinket this[string fieldName] => Row[provider.IndexOf(fieldName)];

            public Trinket this[int index] => Row[index];

            public IEnumerable<Trinket> Trinkets => Row;

            public ValueTask<bool> Read()
            {
                // The position stops at Count, so further Read calls after the end keep returning
                // false. With 2 rows, Read moves to 0 and 1 (true), then to 2 (false), and stays
                // there.
                if (position < provider.rows.Count)
                {
                    position++;
                }
                return new ValueTask<bool>(position < provider.rows.Count);
            }

            public void Dispose()
            {
            }
        }
    }

    /// <summary>Reads a sequence of records as a table.</summary>
    public class RecordTrinketEnumerableReader : ITableTrinketReader
    {
        private readonly IEnumerator<RecordTrinket> records;
        private readonly string[] fieldNames;

        public RecordTrinketEnumerableReader(IEnumerable<RecordTrinket> records, IEnumerable<string> fieldNames)
        {
            this.records = records.GetEnumerator();
            this.fieldNames = fieldNames.ToArray();
        }

        /// <summary>
        /// A field that the current record lacks reads as StringTrinket.Empty.
        /// </summary>
        public Trinket this[string fieldName] => records.Current.TryGetValue(fieldName, out var value) ? value : StringTrinket.Empty;

        /// <summary>
        /// The index picks a name from fieldNames, then the field is read by that name.
        /// </summary>
        public Trinket this[int index] => this[fieldNames[index]];

        public IEnumerable<Trinket> Trinkets => fieldNames.Select(f => this[f]);

        /// <summary>
        /// Moves the record enumerator; the indexers read its Current record.
        /// </summary>
        public ValueTask<bool> Read() => new ValueTask<bool>(records.MoveNext());

        public void Dispose() => records.Dispose();
    }

    /// <summary>Reads an <see cref="System.Data.IDataReader"/> (e.g. of a DataTable) as a table of simple values.</summary>
    public class DataTableTrinketReader : ITableTrinketReader
    {
        private readonly System.Data.IDataReader reader;
        private readonly string[] fieldNames;

        public DataTableTrinketReader(System.Data.IDataReader reader, IEnumerable<string> fieldNames)
        {
            this.reader = reader;
            this.fieldNames = fieldNames.ToArray();
        }

        /// <summary>
        /// Each access converts the raw column value again; nothing is cached.
        /// </summary>
        public Trinket this[string fieldName] => SimpleTrinket.ConvertToTrinket(reader[fieldName]);

        public Trinket this[int index] => this[fieldNames[index]];

        public IEnumerable<Trinket> Trinkets => fieldNames.Select(f => this[f]);

        public ValueTask<bool> Read() => new ValueTask<bool>(reader.Read());

        public void Dispose() => reader.Dispose();
    }
}
