/*
 * Encodes a trinket as a one-byte tag followed by its payload and decodes it back, recursing into
 * records and tables. Read must consume exactly what Write produced, tag by tag and in the same
 * order. The tag values are part of every stored treasure, so changing one breaks reading of data
 * already written. Some kinds do not round-trip: null comes back as empty text, unknown trinket
 * kinds come back as text, and nested tables come back held in memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    /// <summary>Writes trinkets into a compact binary form and reads them back (rows of stored tables).</summary>
    internal static class TrinketBinaryFormat
    {
        private const byte StringTag = 1, NumberTag = 2, NaNTag = 3, TrueTag = 4, FalseTag = 5, DateTag = 6, BinaryTag = 7, RecordTag = 8, TableTag = 9, NilTag = 10;

        public static void Write(BinaryWriter writer, Trinket trinket)
        {
            switch (trinket)
            {
                // Null is stored as empty text, so it reads back as StringTrinket.Empty.
                case null:
                    writer.Write(StringTag);
                    writer.Write(string.Empty);
                    break;
                case StringTrinket s:
                    writer.Write(StringTag);
                    // BinaryWriter writes strings length-prefixed in the writer's encoding, which
                    // is what ReadString in Read expects.
                    writer.Write(s.Value ?? string.Empty);
                    break;
                case NumericTrinket n when n.IsNaN:
                    writer.Write(NaNTag);
                    break;
                case NumericTrinket n:
                    writer.Write(NumberTag);
                    // A decimal takes a fixed 16 bytes.
                    writer.Write(n.Value.Value);
                    break;
                case BooleanTrinket b:
                    writer.Write(b.Value ? TrueTag : FalseTag);
                    break;
                case DateTimeTrinket d:
                    writer.Write(DateTag);
                    // ToBinary keeps the DateTime's Kind along with its ticks.
                    writer.Write(d.Value.ToBinary());
                    break;
                case BinaryStreamTrinket bin:
                    writer.Write(BinaryTag);
                    // Only the 16-byte identity is stored, not the binary content. Reading
                    // rebuilds the trinket around the treasure with the reader's treasurer.
                    writer.Write(bin.Treasure.Identity.ToByteArray());
                    break;
                case RecordTrinket r:
                    writer.Write(RecordTag);
                    // The member count comes first, then each key followed by its value,
                    // recursively.
                    writer.Write(r.Count);
                    foreach (var pair in r)
                    {
                        writer.Write(pair.Key);
                        Write(writer, pair.Value);
                    }
                    break;
                case NilRecordTrinket _:
                    writer.Write(NilTag);
                    break;
                case TableTrinket t:
                    writer.Write(TableTag);
                    var names = t.FieldNames.ToList();
                    // Nested tables are read in full, blocking on a thread-pool task, and stored
                    // inline as field count, names, row count, then each row's cells in field
                    // order.
                    var records = System.Threading.Tasks.Task.Run(async () => await t.ToRecords().ConfigureAwait(false)).GetAwaiter().GetResult();
                    writer.Write(names.Count);
                    names.ForEach(writer.Write);
                    writer.Write(records.Count);
                    foreach (var record in records)
                    {
                        foreach (var name in names)
                        {
                            Write(writer, record[name]);
                        }
                    }
                    break;
                default:
                    // Any other kind is stored as its text and reads back as a StringTrinket.
                    writer.Write(StringTag);
                    writer.Write(trinket.ToString() ?? string.Empty);
                    break;
            }
        }

        public static Trinket Read(BinaryReader reader, ITreasurer treasurer)
        {
            var tag = reader.ReadByte();
            switch (tag)
            {
                case StringTag:
                    return StringTrinket.Create(reader.ReadString());
                case NumberTag:
                    return NumericTrinket.Create(reader.ReadDecimal());
                case NaNTag:
                    return NumericTrinket.NotANumber();
                case TrueTag:
                    return BooleanTrinket.True;
                case FalseTag:
                    return BooleanTrinket.False;
                case DateTag:
                    return new DateTimeTrinket(DateTime.FromBinary(reader.ReadInt64()));
                case BinaryTag:
                    // Reads exactly the 16 bytes written by ToByteArray.
                    return BinaryStreamTrinket.FromTreasure(new Treasure(new Guid(reader.ReadBytes(16))), treasurer);
                case NilTag:
                    return NilRecordTrinket.Instance;
                case RecordTag:
                    var count = reader.ReadInt32();
                    var members = new List<KeyValuePair<string, Trinket>>(count);
                    for (var i = 0; i < count; i++)
                    {
                        var key = reader.ReadString();
                        members.Add(new KeyValuePair<string, Trinket>(key, Read(reader, treasurer)));
                    }
                    return new RecordTrinket(members);
                case TableTag:
                    var names = new string[reader.ReadInt32()];
                    for (var i = 0; i < names.Length; i++)
                    {
                        names[i] = reader.ReadString();
                    }
                    var rows = new List<IEnumerable<Trinket>>();
                    var rowCount = reader.ReadInt32();
                    for (var r = 0; r < rowCount; r++)
                    {
                        var row = new Trinket[names.Length];
                        for (var i = 0; i < names.Length; i++)
                        {
                            row[i] = Read(reader, treasurer);
                        }
                        rows.Add(row);
                    }
                    // Inline tables are rebuilt in memory, whatever provider they had when
                    // written.
                    return new TableTrinket(new MemoryTableTrinketDataProvider(names, rows), names);
                default:
                    // An unknown tag means the stream is not positioned at a value written by
                    // Write, so decoding cannot continue.
                    throw new InvalidDataException("Unknown value tag " + tag + " in stored table");
            }
        }
    }
}
