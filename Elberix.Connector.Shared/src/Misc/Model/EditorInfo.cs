using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared.Misc.Model
{
    /// <summary>Name and version of the editor assembly a connector service supplies.</summary>
    public class EditorInfo
    {
        public string Name { get; set; }
        public string AssemblyVersion { get; set; }
        public string Version { get; set; }
        public string Assembly { get; set; }
        public string Settings { get; set; }
    }
}
