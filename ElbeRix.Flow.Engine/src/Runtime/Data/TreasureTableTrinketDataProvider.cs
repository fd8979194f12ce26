/*
 * Stores a table's rows as one treasure of binary-encoded cells and reads them back through a
 * forward-only reader. FromReader drains a source reader, writes the cells row by row via
 * TrinketBinaryFormat and records the row count. GetReader later opens the treasure, and the
 * Reader decodes exactly that many rows. The treasurer is not serialized, so after unpacking it
 * must come back through the packing context or the Treasurer setter before any reader is opened.
 * The factory at the end picks between this storage and the in-memory provider.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    /// <summary>Keeps a table's rows in a treasure, so large tables stay out of memory and out of packed state.</summary>
    [Serializable]
    public class TreasureTableTrinketDataProvider : ITableTrinketDataProvider
    {
        private readonly string[] fieldNames;
        /// <summary>
        /// The stream has no row count or end marker, so the reader stops at this number, and it
        /// must match the rows actually written.
        /// </summary>
        private readonly int cardinality;

        [NonSerialized]
        private ITreasurer treasurer;

        public TreasureTableTrinketDataProvider(Treasure treasure, IEnumerable<string> fieldNames, int cardinality, ITreasurer treasurer)
        {
            Treasure = treasure;
            this.fieldNames = fieldNames.ToArray();
            this.cardinality = cardinality;
            this.treasurer = treasurer;
        }

        public Treasure Treasure { get; }

        /// <summary>After unpacking, the treasurer is the one the packing context offers (as a service).</summary>
        [OnDeserialized]
        private void RestoreTreasurer(StreamingContext context)
        {
            // If the context offers no ITreasurer, the field stays null and GetReader throws until
            // Treasurer is set.
            if (treasurer == null && context.Context is IServiceProvider services)
            {
                treasurer = services.GetService(typeof(ITreasurer)) as ITreasurer;
            }
        }

        public ITreasurer Treasurer
        {
            get => treasurer;
            set => treasurer = value;
        }

        public IEnumerable<string> FieldNames => fieldNames;

        /// <summary>
        /// Answered from the stored count without opening the treasure.
        /// </summary>
        public ValueTask<int> GetCardinality() => new ValueTask<int>(cardinality);

        public async ValueTask<ITableTrinketReader> GetReader()
        {
            if (treasurer == null)
            {
                throw new InvalidOperationException("Stored table " + Treasure.Identity + " has no treasurer to read it from");
            }
            var stream = await treasurer.OpenTreasure(Treasure).ConfigureAwait(false);
            // The BinaryReader owns the treasure stream, so disposing the returned reader closes
            // it.
            return new Reader(new BinaryReader(stream, Encoding.UTF8), fieldNames, cardinality, treasurer);
        }

        /// <summary>Writes every row of <paramref name="reader"/> into a new treasure.</summary>
        public static async ValueTask<TreasureTableTrinketDataProvider> FromReader(ITableTrinketReader reader, IEnumerable<string> fieldNames, ITreasurer treasurer, IPackingKit packingKit)
        {
            var names = fieldNames.ToArray();
            var count = 0;
            var rows = new List<Trinket[]>();
            while (await reader.Read().ConfigureAwait(false))
            {
                // Cells are taken in the order of names. Reader later reads the same number per
                // row in the same order, so the two orders must agree.
                rows.Add(names.Select(n => reader[n]).ToArray());
                count++;
            }
            // All rows are collected before the treasure is opened. The writer leaves the stream
            // open so the treasurer controls its lifetime, and the callback returns a completed
            // task because writing is synchronous.
            var treasure = await treasurer.SaveTreasure(stream =>
            {
                using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
                {
                    foreach (var row in rows)
                    {
                        foreach (var cell in row)
                        {
                            TrinketBinaryFormat.Write(writer, cell);
                        }
                    }
                }
                return default(ValueTask);
            }).ConfigureAwait(false);
            return new TreasureTableTrinketDataProvider(treasure, names, count, treasurer);
        }

        private sealed class Reader : ITableTrinketReader
        {
            private readonly BinaryReader reader;
            private readonly string[] fieldNames;
            private readonly int cardinality;
            private readonly ITreasurer treasurer;
            /// <summary>
            /// Starts before the first row. With cardinality 2, Read moves to 0 and then 1, and the
            /// third call returns false, setting position to 2 and clearing the row.
            /// </summary>
            private int position = -1;
            private Trinket[] row;

            public Reader(BinaryReader reader, string[] fieldNames, int cardinality, ITreasurer treasurer)
            {
                this.reader = reader;
                this.fieldNames = fieldNames;
                this.cardinality = cardinality;
                this.treasurer = treasurer;
            }

            public Trinket this[string fieldName]
            {
                get
                {
                    // Linear search, and with repeated names the first match wins.
                    var index = Array.IndexOf(fieldNames, fieldName);
                    if (index < 0)
                    {
                        throw new KeyNotFoundException("Table has no field " + fieldName);
                    }
                    return this[index];
                }
            }

            public Trinket this[int index] => (row ?? throw new InvalidOperationException("The reader is not on a row"))[index];

            public IEnumerable<Trinket> Trinkets => row;

            public ValueTask<bool> Read()
            {
                // Once past the end, every further call keeps returning false without touching the
                // stream.
                if (position + 1 >= cardinality)
                {
                    position = cardinality;
                    row = null;
                    return new ValueTask<bool>(false);
                }
                position++;
                row = new Trinket[fieldNames.Length];
                for (var i = 0; i < row.Length; i++)
                {
                    // Each cell is decoded in sequence, and binary-stream cells are bound to this
                    // treasurer.
                    row[i] = TrinketBinaryFormat.Read(reader, treasurer);
                }
                return new ValueTask<bool>(true);
            }

            public void Dispose() => reader.Dispose();
        }
    }

    /// <summary>Makes the <see cref="ITableTrinketFactory"/> an execution uses: tables in memory or tables in treasures.</summary>
    public static class TableTrinketFactory
    {
        public static ITableTrinketFactory StoreInMemoryFactory() => new InMemory();

        /// <summary>Tables are written into treasures of <paramref name="treasurer"/> (row by row, read back as a stream; the SQLite platform is not needed for that).</summary>
        public static ITableTrinketFactory StoreOnDiskFactory(ITreasurer treasurer, IPackingKit packingKit, SQLite.Platform.ISQLitePlatform sqlitePlatformOrNull = null) =>
            new OnDisk(treasurer, packingKit);

        private sealed class InMemory : ITableTrinketFactory
        {
            public async ValueTask<TableTrinket> CreateTableTrinket(ITableTrinketReader reader, IEnumerable<string> fieldNames)
            {
                // The names are listed once, so the provider and the table share the same order.
                var names = fieldNames.ToList();
                return new TableTrinket(await MemoryTableTrinketDataProvider.FromReader(reader, names).ConfigureAwait(false), names);
            }
        }

        /// <summary>
        /// Every table it makes is written to a new treasure of the given treasurer.
        /// </summary>
        private sealed class OnDisk : ITableTrinketFactory
        {
            private readonly ITreasurer treasurer;
            private readonly IPackingKit packingKit;

            public OnDisk(ITreasurer treasurer, IPackingKit packingKit)
            {
                this.treasurer = treasurer;
                this.packingKit = packingKit;
            }

            public async ValueTask<TableTrinket> CreateTableTrinket(ITableTrinketReader reader, IEnumerable<string> fieldNames)
            {
                var names = fieldNames.ToList();
                return new TableTrinket(await TreasureTableTrinketDataProvider.FromReader(reader, names, treasurer, packingKit).ConfigureAwait(false), names);
            }
        }
    }
}
