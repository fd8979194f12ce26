using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Connector.Configuration
{
    /// <summary>
    /// Where the IFS client assemblies of each IFS version lie and whether they must run in their own application
    /// domain; read from IFSConfiguration.xml beside the connector assembly. No file means no configuration (null).
    /// </summary>
    [XmlRoot("IFSConfiguration")]
    public class IFSConfiguration
    {
        public const string FileName = "IFSConfiguration.xml";

        public enum IFSVersion
        {
            IFS9,
            IFS10,
            IFSApplications10
        }

        public class VersionConfiguration
        {
            [XmlAttribute]
            public bool Enabled { get; set; } = true;

            /// <summary>Folder of the version's client assemblies (Ifs.Fnd.*.dll); relative to the configuration file.</summary>
            [XmlAttribute]
            public string AssemblyFolder { get; set; }
        }

        [XmlAttribute]
        public bool OwnAppDomainRequired { get; set; } = true;

        [XmlElement("IFS9")]
        public VersionConfiguration IFS9Configuration { get; set; } = new VersionConfiguration();

        [XmlElement("IFS10")]
        public VersionConfiguration IFS10Configuration { get; set; } = new VersionConfiguration();

        [XmlElement("IFSApplications10")]
        public VersionConfiguration IFSApplications10Configuration { get; set; } = new VersionConfiguration();

        [XmlIgnore]
        public string BaseFolder { get; set; }

        /// <summary>Reads the file (default: IFSConfiguration.xml beside this assembly); null when there is none.</summary>
        public static IFSConfiguration LoadFromFile(string path = null)
        {
            path = path ?? Path.Combine(Path.GetDirectoryName(typeof(IFSConfiguration).Assembly.Location) ?? string.Empty, FileName);
            if (!File.Exists(path))
            {
                return null;
            }

            using (var stream = File.OpenRead(path))
            {
                var configuration = (IFSConfiguration)new XmlSerializer(typeof(IFSConfiguration)).Deserialize(stream);
                configuration.BaseFolder = Path.GetDirectoryName(Path.GetFullPath(path));
                return configuration;
            }
        }

        /// <summary>Simple assembly name to file path of every assembly in the version's folder.</summary>
        public Dictionary<string, string> GetAssemblyPathsFromConfig(IFSVersion version)
        {
            var configuration = version == IFSVersion.IFS9 ? IFS9Configuration : version == IFSVersion.IFS10 ? IFS10Configuration : IFSApplications10Configuration;
            if (string.IsNullOrWhiteSpace(configuration?.AssemblyFolder))
            {
                return new Dictionary<string, string>();
            }

            return AppDomainProvider.AssemblyPathsIn(Path.Combine(BaseFolder ?? string.Empty, configuration.AssemblyFolder));
        }
    }
}
