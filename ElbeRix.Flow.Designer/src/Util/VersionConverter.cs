using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Designer.Util
{
    /// <summary>Converts the server's version to the framework's version type.</summary>
    public static class VersionConverter
    {
        public static NcAssemblyVersion ToNc(SharedAssemblyVersion version) =>
            version == null ? null : new NcAssemblyVersion { Major = version.Major, Minor = version.Minor, Build = version.Build, Revision = version.Revision };
    }
}
