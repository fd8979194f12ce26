using System;

namespace ElbeRix.Framework.Util
{
    public static class AssemblyUtil
    {
        public static NcAssemblyVersion GetAssemblyVersion(this Type type)
        {
            var version = type.Assembly.GetName().Version ?? new Version(0, 0, 0, 0);
            return new NcAssemblyVersion { Major = version.Major, Minor = version.Minor, Build = version.Build, Revision = version.Revision };
        }

        /// <summary>
        /// Two versions work together when their major and minor parts are equal.
        /// </summary>
        public static bool AssemblyVersionsCompatible(NcAssemblyVersion first, NcAssemblyVersion second)
            => first != null && second != null && first.Major == second.Major && first.Minor == second.Minor;
    }
}
