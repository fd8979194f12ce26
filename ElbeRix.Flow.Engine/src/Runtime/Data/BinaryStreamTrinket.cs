/*
 * Wraps binary data stored elsewhere: the value holds only a Treasure and the ITreasurer that
 * keeps it, and every read goes back to that treasurer as a stream. The treasurer is not
 * serialized, so after unpacking it is looked up again from the streaming context. Without one,
 * the value still compares and prints by its treasure but cannot be read.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    /// <summary>Binary data (a file's contents), kept as a treasure by a treasurer.</summary>
    [Serializable]
    public sealed class BinaryStreamTrinket : SimpleTrinket
    {
        /// <summary>
        /// Left out of serialization; RestoreTreasurer fills it again after unpacking.
        /// </summary>
        [NonSerialized]
        private ITreasurer treasurer;

        private BinaryStreamTrinket(Treasure treasure, ITreasurer treasurer)
        {
            Treasure = treasure;
            this.treasurer = treasurer;
        }

        public Treasure Treasure { get; }

        /// <summary>After unpacking, the treasurer is the one the packing context offers (as a service).</summary>
        [OnDeserialized]
        private void RestoreTreasurer(StreamingContext context)
        {
            // The null check keeps a treasurer that is already set; if the context offers no
            // IServiceProvider, or no ITreasurer service, the field stays null and Read throws.
            if (treasurer == null && context.Context is IServiceProvider services)
            {
                treasurer = services.GetService(typeof(ITreasurer)) as ITreasurer;
            }
        }

        public ITreasurer Treasurer => treasurer;

        public static BinaryStreamTrinket FromTreasure(Treasure treasure, ITreasurer treasurer) =>
            new BinaryStreamTrinket(treasure ?? throw new ArgumentNullException(nameof(treasure)), treasurer);

        /// <summary>Copies the stream into a new treasure.</summary>
        public static async Task<BinaryStreamTrinket> FromStream(Stream stream, ITreasurer treasurer)
        {
            // The copy starts at the stream's current position, and the stream is not disposed
            // here; the treasure gets a new id from the extension overload.
            var treasure = await treasurer.SaveTreasure(async s => await stream.CopyToAsync(s).ConfigureAwait(false)).ConfigureAwait(false);
            return new BinaryStreamTrinket(treasure, treasurer);
        }

        /// <summary>Opens the binary data for reading; the caller disposes the stream.</summary>
        public Task<Stream> Read()
        {
            if (treasurer == null)
            {
                throw new InvalidOperationException("Binary value " + Treasure.Identity + " has no treasurer to read it from");
            }
            return treasurer.OpenTreasure(Treasure);
        }

        public async Task<byte[]> ToByteArray()
        {
            // Buffers the whole treasure in memory; both streams are disposed even when the copy
            // fails.
            using (var stream = await Read().ConfigureAwait(false))
            using (var memory = new MemoryStream())
            {
                await stream.CopyToAsync(memory).ConfigureAwait(false);
                return memory.ToArray();
            }
        }

        public override object ToNativeType() => Treasure;

        public override string ToString() => Treasure.Identity.ToString();

        /// <summary>
        /// Two values are equal when their treasures are, whatever treasurer each one holds.
        /// </summary>
        public override bool Equals(object obj) => obj is BinaryStreamTrinket b && b.Treasure.Equals(Treasure);

        public override int GetHashCode() => Treasure.GetHashCode();
    }
}
