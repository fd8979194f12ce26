/*
 * Wraps a row provider as a table trinket with a fixed field order and turns rows into records.
 * The field list is set at construction and passed to every row conversion, so records carry
 * exactly those fields in that order. Reading goes through readers that the provider opens afresh
 * on each call. Records, copies into another store and native values are all built by walking such
 * a reader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    /// <summary>A table: rows of records with the same fields, read through its <see cref="Provider"/>.</summary>
    [Serializable]
    public class TableTrinket : Trinket
    {
        private readonly string[] fieldNames;

        public TableTrinket(ITableTrinketDataProvider provider) : this(provider, provider.FieldNames)
        {
        }

        public TableTrinket(ITableTrinketDataProvider provider, IEnumerable<string> fieldNames)
        {
            Provider = provider ?? throw new ArgumentNullException(nameof(provider));
            // Field names come from the argument, else from the provider, else none. They are
            // copied, so later changes to the source sequence do not affect the table.
            this.fieldNames = (fieldNames ?? provider.FieldNames ?? Enumerable.Empty<string>()).ToArray();
        }

        public ITableTrinketDataProvider Provider { get; }

        public IEnumerable<string> FieldNames => fieldNames;

        public override WorkflowVariable.VariableType VariableType => WorkflowVariable.VariableType.Table;

        public static TableTrinket Empty() => Empty(Enumerable.Empty<string>());

        public static TableTrinket Empty(IEnumerable<string> fieldNames)
        {
            // Enumerated once, so the provider and the table get the same names.
            var names = fieldNames.ToList();
            return new TableTrinket(new MemoryTableTrinketDataProvider(names, Enumerable.Empty<IEnumerable<Trinket>>()), names);
        }

        public ValueTask<ITableTrinketReader> GetReader() => Provider.GetReader();

        public ValueTask<int> GetCardinality() => Provider.GetCardinality();

        /// <summary>The row at <paramref name="index"/> (from 0) as a record.</summary>
        public async ValueTask<RecordTrinket> GetRecord(int index)
        {
            // In-memory tables jump straight to the row, while others are read from the start.
            // Index 2 needs three Read calls, and a table with fewer rows throws.
            if (Provider is MemoryTableTrinketDataProvider memory)
            {
                return memory.GetRecord(index, fieldNames);
            }
            using (var reader = await GetReader().ConfigureAwait(false))
            {
                for (var i = 0; i <= index; i++)
                {
                    if (!await reader.Read().ConfigureAwait(false))
                    {
                        throw new ArgumentOutOfRangeException(nameof(index), "Table has no row " + index);
                    }
                }
                return reader.ToRecordTrinket(fieldNames);
            }
        }

        /// <summary>All rows as records.</summary>
        public async ValueTask<List<RecordTrinket>> ToRecords()
        {
            var result = new List<RecordTrinket>();
            using (var reader = await GetReader().ConfigureAwait(false))
            {
                while (await reader.Read().ConfigureAwait(false))
                {
                    result.Add(reader.ToRecordTrinket(fieldNames));
                }
            }
            return result;
        }

        /// <summary>Copies the rows into the store of <paramref name="factory"/>.</summary>
        public override async ValueTask<Trinket> EnsurePrimary(ITableTrinketFactory factory)
        {
            using (var reader = await GetReader().ConfigureAwait(false))
            {
                // The factory must consume the rows before it returns, because the reader is
                // disposed as soon as this block ends.
                return await factory.CreateTableTrinket(reader, fieldNames).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Reads every row on a thread-pool task and blocks until done, giving a list with one
        /// dictionary per row.
        /// </summary>
        public override object ToNativeType() =>
            Task.Run(async () => await ToRecords().ConfigureAwait(false)).GetAwaiter().GetResult()
                .Select(r => (Dictionary<string, object>)r.ToNativeType()).ToList();

        /// <summary>
        /// Lists names only and reads no rows, so this never touches the provider.
        /// </summary>
        public override string ToString() => "Table(" + string.Join(", ", fieldNames) + ")";
    }

    /// <summary>
    /// Each field is looked up by name on the reader's current row, so conversion is only valid
    /// after Read has returned true.
    /// </summary>
    public static class TableTrinketReaderEx
    {
        /// <summary>The reader's current row as a record of the given fields.</summary>
        public static RecordTrinket ToRecordTrinket(this ITableTrinketRecord record, IEnumerable<string> fieldNames) =>
            new RecordTrinket(fieldNames.Select(f => new KeyValuePair<string, Trinket>(f, record[f])));

        /// <summary>Reads the remaining rows as records; the caller disposes the reader.</summary>
        public static async IAsyncEnumerable<RecordTrinket> ToRecordTrinkets(this ITableTrinketReader reader, IEnumerable<string> fieldNames)
        {
            // Names are materialised once rather than re-enumerated for every row. As an async
            // iterator, nothing is read until the caller starts enumerating.
            var names = fieldNames.ToList();
            while (await reader.Read().ConfigureAwait(false))
            {
                yield return reader.ToRecordTrinket(names);
            }
        }
    }
}
