using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication
{
    /// <summary>Packed (serialized) runtime content sent between server and clients.</summary>
    public class PackedContent
    {
        public PackedContent()
        {
        }

        public PackedContent(string data)
        {
            Data = data;
        }

        public string Data { get; set; }
    }
}
