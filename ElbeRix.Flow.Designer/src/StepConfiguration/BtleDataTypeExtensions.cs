/*
 * Gives an exhaustive match over BtleDataType. The caller supplies one function per data type, and
 * Match invokes only the function for the given value and returns its result, so the work of the
 * other branches never runs.
 */
using System;

namespace ElbeRix.Flow.Designer.StepConfiguration
{
    public static class BtleDataTypeExtensions
    {
        public static T Match<T>(
            this BtleDataType dataType,
            Func<T> onSignedInt8,
            Func<T> onSignedInt16,
            Func<T> onSignedInt32,
            Func<T> onSignedInt64,
            Func<T> onUnsignedInt8,
            Func<T> onUnsignedInt16,
            Func<T> onUnsignedInt32,
            Func<T> onUnsignedInt64,
            Func<T> onUtf8Text)
        {
            // Any value outside the nine listed cases, such as an undefined enum value cast from
            // an integer, throws ArgumentException rather than falling back to a default.
            switch(dataType)
            {
                case BtleDataType.Int8: return onSignedInt8();
                case BtleDataType.Int16: return onSignedInt16();
                case BtleDataType.Int32: return onSignedInt32();
                case BtleDataType.Int64: return onSignedInt64();
                case BtleDataType.UInt8: return onUnsignedInt8();
                case BtleDataType.UInt16: return onUnsignedInt16();
                case BtleDataType.UInt32: return onUnsignedInt32();
                case BtleDataType.UInt64: return onUnsignedInt64();
                case BtleDataType.Utf8Text: return onUtf8Text();
                default: throw new ArgumentException("Unknown BTLE data type");
            }
        }
    }
}
