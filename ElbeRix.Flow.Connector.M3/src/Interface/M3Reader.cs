/*
 * Walks the rows of an M3 result through the MvxSock socket handle and exposes each row as a
 * record of string trinkets. The caller hands in a handle that already holds the first result,
 * together with the field list. Each Read moves the handle forward, and the indexers then read
 * field values from whatever row it currently holds. Omitted fields are dropped up front, so
 * positional access counts only the fields that remain.
 */
using Infor.M3.MvxSock;
using ElbeRix.Flow.Engine.Runtime.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Connector.M3.Interface
{
    public class M3Reader : ITableTrinketReader, ITableTrinketRecord, IDisposable
    {
        SERVER_ID sid;
        bool started = false;
        readonly List<M3Field> outputFields;
        readonly bool useWide;
        readonly bool noRecordsFound;
        readonly string errorText;
        readonly int recordLimit;
        int recordsRead = 0;

        internal M3Reader(SERVER_ID sid, IEnumerable<M3Field> outputFields, bool noRecordsFound = false, string errorText = null, bool useWide = false, int recordLimit = 0)
        {
            this.sid = sid;
            // Only non-omitted fields are kept, so index 0 in the int indexer is the first field
            // that was not omitted.
            this.outputFields = outputFields.Where(f => f.Omitted == false).ToList();

            this.noRecordsFound = noRecordsFound;
            this.errorText = errorText;
            this.useWide = useWide;
            this.recordLimit = recordLimit;
        }

        public ValueTask<bool> Read()
        {
            // A recordLimit of zero or less means no limit; otherwise reading stops once that many
            // rows have been read.
            if (noRecordsFound || (recordLimit > 0 && recordsRead >= recordLimit))
                return new ValueTask<bool>(false);

            // The first call only checks More against the result already on the handle, while
            // later calls fetch the next row through Access. With recordLimit 2, calls one and two
            // report More, and call three returns false without touching the handle.
            if (started)
            {
                var resultCode = MvxSock.Access(ref sid, null);
                // A non-zero result code becomes an M3Exception, and its text comes from the wide
                // or narrow error call to match useWide.
                if (resultCode != 0)
                    throw new M3Exception((int)resultCode, (useWide ? MvxSock.GetLastErrorW(ref sid) : MvxSock.GetLastError(ref sid)));
            }
            else
            {
                started = true;
            }
            recordsRead++;

            return new ValueTask<bool>(MvxSock.More(ref sid));
        }

        /// <summary>
        /// A reader with no fields counts as empty, and so does a row whose first field value
        /// begins with "NOK".
        /// </summary>
        public bool IsEmpty => !outputFields.Any() || ((ITableTrinketRecord)this)[0].ToString().StartsWith("NOK");

        public IEnumerable<M3Field> Fields => outputFields;

        public IEnumerable<Trinket> Trinkets => Fields.Select(f => ((ITableTrinketRecord)this)[f.Name]);

        Trinket ITableTrinketRecord.this[int index] => ((ITableTrinketRecord)this)[outputFields[index].Name];

        /// <summary>
        /// Each access reads the field from the current row on the handle, so its value changes
        /// after every Read.
        /// </summary>
        Trinket ITableTrinketRecord.this[string fieldName] => StringTrinket.Create(useWide ? MvxSock.GetFieldW(ref sid, fieldName) : MvxSock.GetField(ref sid, fieldName));

        internal void Dispose(bool isDisposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
