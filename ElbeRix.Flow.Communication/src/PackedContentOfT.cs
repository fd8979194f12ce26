using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication
{
    /// <summary>Packed content whose unpacked value is of type T.</summary>
    public class PackedContent <T> : PackedContent
    {
        public PackedContent()
        {
        }

        public PackedContent(string data) : base(data)
        {
        }

        public static PackedContent<T> Create(string data) => new PackedContent<T>(data);
    }
}
