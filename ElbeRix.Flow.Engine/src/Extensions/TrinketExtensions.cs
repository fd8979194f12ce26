/*
 * Type tests for the trinket kinds, and a shorthand for turning any trinket into text.
 */
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Extensions
{
    public static class TrinketExtensions
    {
        /// <summary>
        /// These checks are plain type tests, so subclasses of each trinket class match as well.
        /// </summary>
        public static bool IsRecord(this Trinket trinket) => trinket is RecordTrinket;

        public static bool IsTable(this Trinket trinket) => trinket is TableTrinket;

        public static bool IsBinary(this Trinket trinket) => trinket is BinaryStreamTrinket;

        /// <summary>The value as text (see <see cref="TrinketConvert.ConvertToStringTrinket"/>).</summary>
        public static StringTrinket AsString(this Trinket trinket) => trinket.ConvertToStringTrinket();
    }
}
