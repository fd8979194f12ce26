/*
 * Presents the rows of an IDataReader as table trinket records, addressing columns by position in
 * a fixed field order. Read advances the reader, and the indexers fetch values from the current
 * row. Byte arrays are saved through the treasurer and returned as binary stream trinkets, and
 * every other value is converted by SimpleTrinket. Disposing the object disposes the reader.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Connector.MaximoGeneric
{
    internal class MaximoTableTrinketReader : ITableTrinketReader, ITableTrinketRecord
    {
        private IDataReader reader;
        private readonly ITreasurer treasurer;
        /// <summary>
        /// Position i in a record means the column named fieldOrder[i], whatever the reader's own
        /// ordinal for that column is.
        /// </summary>
        private readonly string[] fieldOrder;

        public MaximoTableTrinketReader(IDataReader reader, IEnumerable<string> fieldOrder, ITreasurer treasurer)
        {
            this.reader = reader;
            this.treasurer = treasurer;
            this.fieldOrder = fieldOrder.ToArray();
        }

        public ValueTask<bool> Read()
        {
            return new ValueTask<bool>(reader.Read());
        }

        public Trinket this[string fieldName] => this[GetOrdinal(fieldName)];

        public Trinket this[int index]
        {
            get
            {
                var value = reader[fieldOrder[index]];

                if (value is byte[] bytes)
                {
                    // Blocks until the asynchronous save has finished, so the synchronous indexer
                    // can return the stored stream.
                    return BinaryStreamTrinket.FromTreasure(Task.Run(async () =>
                        await treasurer.SaveTreasure(async s => { await s.WriteAsync(bytes, 0, bytes.Length); })).GetAwaiter().GetResult(), treasurer);
                }

                return SimpleTrinket.ConvertToTrinket(reader[fieldOrder[index]]);
            }
        }

        /// <summary>
        /// Yields the values of the current row in fieldOrder order.
        /// </summary>
        public IEnumerable<Trinket> Trinkets => fieldOrder.Select(f => this[f]);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            // Setting the reader to null makes a second Dispose call do nothing.
            reader?.Dispose();
            reader = null;
        }

        private int GetOrdinal(string fieldName)
        {
            var index = Array.IndexOf(fieldOrder, fieldName);
            // Tries an exact match first, then a case-insensitive one. When neither matches it
            // returns -1, which the indexer rejects with an IndexOutOfRangeException.
            return index >= 0 ? index : Array.FindIndex(fieldOrder, f => string.Equals(f, fieldName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
