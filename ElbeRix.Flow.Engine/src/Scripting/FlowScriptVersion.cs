using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>
    /// The version of the FlowScript language a script or template was written for. Callers name
    /// the versions in several ways; the aliases share the value of the version they mean.
    /// </summary>
    [DataContract]
    public enum FlowScriptVersion
    {
        /// <summary>The first language version.</summary>
        [EnumMember]
        V1 = 1,
        /// <summary>The language of release 1.8.2.</summary>
        [EnumMember]
        V82 = 2,
        /// <summary>The current language version.</summary>
        [EnumMember]
        V2 = 3,

        [XmlIgnore]
        Version1 = V1,
        [XmlIgnore]
        Track4GL = V1,
        [XmlIgnore]
        VERSION_1_8_2 = V82,
        [XmlIgnore]
        Salzach = V2,
        [XmlIgnore]
        Default = V2,
    }

    /// <summary>The settings a script is read and run with.</summary>
    public class FlowScriptContext
    {
        /// <summary>The version new scripts are written in.</summary>
        public const FlowScriptVersion LatestVersion = FlowScriptVersion.V2;

        public FlowScriptContext(FlowScriptVersion version)
        {
            Version = version;
        }

        public FlowScriptVersion Version { get; }
    }
}
