/*
 * Streams rows from an open data reader as records of Trinkets, in the field order the caller
 * supplies. The constructor rejects duplicate or unaliased columns. Read then copies each row into
 * a reused buffer, trims trailing whitespace from DB2 strings and saves any byte-array value
 * through the treasurer as a binary trinket. The indexers look fields up by name, resolving and
 * caching the reader ordinal and column type, and convert the buffered value on access. Read must
 * return true before any field is read, and disposing closes the reader.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Connector.Database
{
    /// <summary>
    /// Enumerates over a <see cref="IDataReader"/> that was created with a reference to a treasurer.
    /// </summary>
    class QueryRecordTrinketReader : ITableTrinketReader, ITableTrinketRecord
    {
        /// <summary>
        /// Names in output order; index access maps through this array, and every column name of
        /// the reader must appear in it.
        /// </summary>
        private readonly string[] fieldOrder;
        private readonly ITreasurer treasurer;
        private IDataReader reader;

        /// <summary>
        /// Reused for every row; a slot whose column held a byte array keeps its old value and is
        /// shadowed by currentRowBinaries instead.
        /// </summary>
        private readonly object[] currentRow;
        private readonly Dictionary<int, BinaryStreamTrinket> currentRowBinaries = new Dictionary<int, BinaryStreamTrinket>();
        /// <summary>
        /// Filled lazily on the first access by each name and never cleared.
        /// </summary>
        private readonly Dictionary<string, int> ordinalCache = new Dictionary<string, int>();
        private readonly Dictionary<int, Type> fieldTypeCache = new Dictionary<int, Type>();
        private readonly bool isDb2Reader;

        public QueryRecordTrinketReader(IDataReader reader, string[] fieldOrder, ITreasurer treasurer)
        {
            this.reader = reader;
            this.fieldOrder = fieldOrder;
            this.treasurer = treasurer;
            // Quotes are stripped before comparison, so "Id" and Id count as the same field and
            // raise the duplicate error.
            var foundFields = new HashSet<string>(reader.FieldCount);

            for (var i = 0; i < reader.FieldCount; i++)
            {
                if (!foundFields.Add(reader.GetName(i).Trim('"')))
                {
                    throw new Exception("Duplicate field in query " + reader.GetName(i));
                }
            }

            // Any reader column absent from fieldOrder is an error. A name containing one of the
            // listed characters after its first position gets a more specific message: for
            // example, SUM(x) is reported because '(' is at index 3.
            if (foundFields.Any(f => !this.fieldOrder.Contains(f)))
            {
                var notAllowed = ".,:*'^¨!@#¤%&/()=?";
                var invalidCharacters = foundFields.Where(f => f.IndexOfAny(notAllowed.ToCharArray()) > 0);
                if (invalidCharacters.Any())
                {
                    throw new Exception("Invalid character in out parameter! " + string.Join(" ", invalidCharacters));
                }

                throw new Exception("Query field is missing alias");
            }

            // Sized once from FieldCount and reused by every Read.
            this.currentRow = new object[this.reader.FieldCount];

            this.isDb2Reader = this.reader is IBM.Data.DB2.Core.DB2DataReader ||
                            this.reader is IBM.Data.DB2.iSeries.iDB2DataReader;
        }

        public async ValueTask<bool> Read()
        {
            // Binaries from the previous row are dropped first, so a false return leaves no stale
            // binary entries behind.
            currentRowBinaries.Clear();
            if (!reader.Read())
            {
                return false;
            }

            for (var i =0; i < reader.FieldCount; i++)
            {
                // Null database values arrive here as null, and Oracle decimals go through the
                // decimal-safe path.
                var o = reader.GetDecimalSafeValue(i);
                if (isDb2Reader)
                {
                    if (o is string s)
                    {
                        o = s.TrimEnd();
                    }
                }

                var bytes = o as byte[];
                if (bytes == null)
                {
                    currentRow[i] = o;
                }
                else
                {
                    // Each byte array is written to a new treasure and exposed as a binary trinket
                    // for this row only, with columns saved one after another.
                    var treasure = await treasurer.SaveTreasure(async stream =>
                    {
                        await stream.WriteAsync(bytes, 0, bytes.Length);
                    });

                    var binaryTrinket = BinaryStreamTrinket.FromTreasure(treasure, treasurer);
                    currentRowBinaries.Add(i, binaryTrinket);
                }
            }

            return true;
        }

        public Trinket this[string fieldName] => GetTrinketByField(fieldName);

        /// <summary>
        /// The index is a position in fieldOrder, not a reader ordinal, so index 0 is the first
        /// requested field even if the query selects it last.
        /// </summary>
        public Trinket this[int index] => GetTrinketByField(fieldOrder[index]);

        public IEnumerable<Trinket> Trinkets => fieldOrder.Select(f => this[f]);

        /// <summary>
        /// A second call returns early because reader is set to null.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (reader == null)
            {
                return;
            }
            reader.Close();
            reader.Dispose();
            reader = null;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private Trinket GetTrinketByField(string fieldName)
        {
            var ordinal = GetOrdinal(fieldName);
            if (currentRowBinaries.TryGetValue(ordinal, out var binaryTrinket))
            {
                return binaryTrinket;
            }
            // Non-binary values are converted again on every access, using the cached column type.
            return DatabaseTrinketConvert.GetTrinket(currentRow[ordinal], GetFieldType(ordinal));
        }

        private Type GetFieldType(int ordinal)
        {
            if (fieldTypeCache.TryGetValue(ordinal, out var type))
            {
                return type;
            }

            var fieldType = reader.GetFieldType(ordinal);
            // Null and DBNull types are returned uncached, so a later call asks the reader again.
            if (fieldType == null || fieldType == typeof(DBNull))
            {
                // Do not cache these, as they may change
                return fieldType;
            }

            fieldTypeCache[ordinal] = fieldType;
            return fieldType;
        }

        private int GetOrdinal(string fieldName)
        {
            if (ordinalCache.TryGetValue(fieldName, out var ordinalFromCache))
            {
                return ordinalFromCache;
            }

            int ordinal;
            // For DB2, an all-uppercase name is looked up as it is and any other name in double
            // quotes, e.g. ID stays ID and Id becomes "Id"; if that lookup throws, the plain name
            // is tried.
            if (reader is IBM.Data.DB2.iSeries.iDB2DataReader || 
                reader is IBM.Data.DB2.Core.DB2DataReader)
            {
                // Try uppercase if already uppercase (no quote needed)
                try
                {
                    ordinal = reader.GetOrdinal(fieldName.ToUpper() == fieldName ? fieldName : "\"" + fieldName + "\"");
                }
                catch
                {
                    // Try original case as fallback
                    ordinal = reader.GetOrdinal(fieldName);
                }
            }
            else
            {
                ordinal = reader.GetOrdinal(fieldName);
            }

            // The result of the fallback path is cached as well, so each name is resolved once.
            ordinalCache[fieldName] = ordinal;
            return ordinal;
        }
    }
}
