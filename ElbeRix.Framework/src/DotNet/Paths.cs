using System;
using System.IO;
using System.Reflection;

namespace ElbeRix.Framework.DotNet
{
    public static class Paths
    {
        /// <summary>
        /// The user's application data folder of this version: %APPDATA%\ElbeRix\&lt;major.minor.build of the program&gt;.
        /// </summary>
        public static string ApplicationDataPath
        {
            get
            {
                var version = (Assembly.GetEntryAssembly() ?? typeof(Paths).Assembly).GetName().Version ?? new Version(0, 0, 0);
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ElbeRix", version.ToString(3));
            }
        }
    }
}
