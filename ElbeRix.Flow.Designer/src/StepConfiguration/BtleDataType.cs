/*
 * Bluetooth LE value types: signed and unsigned integers of 8, 16, 32 and 64 bits, plus UTF-8
 * text. The FriendlyName attribute gives each member a readable name in place of its identifier.
 */
using ElbeRix.Framework;
using System;

namespace ElbeRix.Flow.Designer.StepConfiguration
{
    public enum BtleDataType
    {
        [FriendlyName("Signed Byte")]
        Int8,
        [FriendlyName("Signed 16-bit Integer")]
        Int16,
        [FriendlyName("Signed 32-bit Integer")]
        Int32,
        [FriendlyName("Signed 64-bit Integer")]
        Int64,
        [FriendlyName("Unsigned Byte")]
        UInt8,
        [FriendlyName("Unsigned 16-bit Integer")]
        UInt16,
        [FriendlyName("Unsigned 32-bit Integer")]
        UInt32,
        [FriendlyName("Unsigned 64-bit Integer")]
        UInt64,
        [FriendlyName("UTF-8 Text")]
        Utf8Text
    }
}
