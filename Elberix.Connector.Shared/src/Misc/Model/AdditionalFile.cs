/*
 * Holds one extra file, with its name, version and raw bytes, shipped alongside a task or
 * management UI.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared.Misc.Model
{
    public class AdditionalFile
    {
        public byte[] Data { get; set; }
        public string FileName { get; set; }
        public string Version { get; set; }
    }
}
