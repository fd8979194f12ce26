/*
 * Extension methods that copy the four version parts (major, minor, build and revision) field by
 * field between NcAssemblyVersion and SharedAssemblyVersion, in either direction.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Server.Util
{
  public static class VersionConverter
  {
    public static SharedAssemblyVersion ToShared(this NcAssemblyVersion assemblyVersion)
    {
      return new SharedAssemblyVersion {
        Major = assemblyVersion.Major,
        Minor = assemblyVersion.Minor,
        Build = assemblyVersion.Build,
        Revision = assemblyVersion.Revision
      };
    }

    public static NcAssemblyVersion ToNc(this SharedAssemblyVersion shared)
    {
      return new NcAssemblyVersion {
        Major = shared.Major,
        Minor = shared.Minor,
        Build = shared.Build,
        Revision = shared.Revision
      };
    }
  }
}
