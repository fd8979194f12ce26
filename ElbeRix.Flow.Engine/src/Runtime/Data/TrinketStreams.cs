/*
 * Turns workflow values into bytes for a response and finds the stored binary data they refer to.
 * WriteResponse chooses the output by kind of value: binary data is copied from its stream,
 * records and tables become JSON through the engine's converter, and anything else is written as
 * its text. FindTreasures walks records and tables recursively and yields each treasure it meets.
 * OpenTreasure only wraps an id in a Treasure for the treasurer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public static class TrinketStreams
    {
        /// <summary>
        /// Writes the value as the body of a response: binary data as it is, a record or table as
        /// JSON, any other value as UTF-8 text.
        /// </summary>
        public static async Task WriteResponse(this Trinket trinket, Stream stream, string contentType)
        {
            // Binary data returns early, so it is never converted to text.
            if (trinket is BinaryStreamTrinket binary)
            {
                // Only the source stream is disposed after copying; the target stream stays open
                // for the caller.
                using (var source = await binary.Read().ConfigureAwait(false))
                {
                    await source.CopyToAsync(stream).ConfigureAwait(false);
                }
                return;
            }
            var text = trinket is RecordTrinket || trinket is TableTrinket
                ? Newtonsoft.Json.JsonConvert.SerializeObject(trinket, new JsonTrinketEngineConverter())
                : trinket.ConvertToStringTrinket().Value;
            // UTF8Encoding(false) writes no byte order mark, so the body starts with the text
            // itself.
            var bytes = new UTF8Encoding(false).GetBytes(text);
            await stream.WriteAsync(bytes, 0, bytes.Length).ConfigureAwait(false);
        }

        /// <summary>The treasures of every binary value in this value, at any depth of records and tables.</summary>
        public static async IAsyncEnumerable<Treasure> FindTreasures(this Trinket trinket)
        {
            // Simple values other than binary data match no case and yield nothing.
            switch (trinket)
            {
                case BinaryStreamTrinket binary:
                    yield return binary.Treasure;
                    break;
                case RecordTrinket record:
                    foreach (var value in record.Values)
                    {
                        await foreach (var treasure in value.FindTreasures().ConfigureAwait(false))
                        {
                            yield return treasure;
                        }
                    }
                    break;
                case TableTrinket table:
                    // A table kept in a treasure yields that treasure first, then any treasures
                    // found in its rows.
                    if (table.Provider is TreasureTableTrinketDataProvider stored)
                    {
                        yield return stored.Treasure;
                    }
                    // Every row is read and searched recursively like any other value.
                    foreach (var row in await table.ToRecords().ConfigureAwait(false))
                    {
                        await foreach (var treasure in row.FindTreasures().ConfigureAwait(false))
                        {
                            yield return treasure;
                        }
                    }
                    break;
            }
        }

        /// <summary>Opens the treasure with this id.</summary>
        public static Task<Stream> OpenTreasure(this ITreasurer treasurer, Guid identity) => treasurer.OpenTreasure(new Treasure(identity));
    }
}
