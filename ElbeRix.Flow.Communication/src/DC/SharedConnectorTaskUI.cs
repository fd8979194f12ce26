/*
 * Editor package of a connector task: assembly bytes, compressed when IsCompressed is set, with
 * names, versions and settings; further files are nested entries of the same type, so a package
 * forms a tree.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedConnectorTaskUI
    {
        public SharedConnectorTaskUI[] AdditionalFiles { get; set; }
        public byte[] Assembly { get; set; }
        public string EditorAssemblyName { get; set; }
        public string EditorAssemblyVersion { get; set; }
        public string EditorName { get; set; }
        public string EditorVersion { get; set; }
        public string FileName { get; set; }
        public bool IsCompressed { get; set; }
        public string Settings { get; set; }
        public string Version { get; set; }
        public string AssemblyVersion { get; set; }
        public string Name { get; set; }
    }
}
