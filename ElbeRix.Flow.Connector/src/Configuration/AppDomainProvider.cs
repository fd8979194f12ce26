/*
 * Creates and caches one application domain per name, in which a resolver object loads assemblies
 * by simple name from a map of file paths. GetIFS9Domain and GetIFS10Domain pass the DLLs of their
 * folder unless other paths are given. GetDomain, under a lock, builds a domain on first use and
 * returns the cached one afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ElbeRix.Flow.Connector.Configuration
{
    /// <summary>
    /// One application domain per IFS version, in which that version's client assemblies are resolved from the given
    /// paths (default: the IFS9 / IFS10 folder beside this assembly), so two versions can be loaded side by side.
    /// </summary>
    public static class AppDomainProvider
    {
        private static readonly object Lock = new object();
        /// <summary>
        /// Guarded by Lock; once a name is cached, later calls return its domain and the paths they
        /// pass are ignored.
        /// </summary>
        private static readonly Dictionary<string, AppDomain> Domains = new Dictionary<string, AppDomain>();

        private static string BaseFolder => Path.GetDirectoryName(typeof(AppDomainProvider).Assembly.Location) ?? AppDomain.CurrentDomain.BaseDirectory;

        public static Dictionary<string, string> IFS9AssemblyPaths => AssemblyPathsIn(Path.Combine(BaseFolder, "IFS9"));

        public static Dictionary<string, string> IFS10AssemblyPaths => AssemblyPathsIn(Path.Combine(BaseFolder, "IFS10"));

        public static AppDomain GetIFS9Domain(Dictionary<string, string> assemblyPaths = null) => GetDomain("IFS9", assemblyPaths ?? IFS9AssemblyPaths);

        public static AppDomain GetIFS10Domain(Dictionary<string, string> assemblyPaths = null) => GetDomain("IFS10", assemblyPaths ?? IFS10AssemblyPaths);

        internal static Dictionary<string, string> AssemblyPathsIn(string folder)
        {
            // Keyed by file name without extension, ignoring case, so "IFS9\Foo.Client.dll" gives
            // "Foo.Client"; a missing folder yields an empty map.
            return Directory.Exists(folder)
                ? Directory.GetFiles(folder, "*.dll").ToDictionary(f => Path.GetFileNameWithoutExtension(f), f => f, StringComparer.OrdinalIgnoreCase)
                : new Dictionary<string, string>();
        }

        private static AppDomain GetDomain(string name, Dictionary<string, string> assemblyPaths)
        {
            lock (Lock)
            {
                if (!Domains.TryGetValue(name, out var domain))
                {
                    // ApplicationBase is this assembly's folder, so the new domain can load the
                    // resolver type from it.
                    domain = AppDomain.CreateDomain("ElbeRix.Flow.Connector." + name, null, new AppDomainSetup { ApplicationBase = BaseFolder });
                    var type = typeof(AssemblyResolver);
                    // The resolver is created inside the new domain and handed back as a proxy, so
                    // Install registers its handler in that domain.
                    var resolver = (AssemblyResolver)domain.CreateInstanceFromAndUnwrap(type.Assembly.Location, type.FullName);
                    resolver.Install(assemblyPaths);
                    // A domain is cached only after its resolver is installed.
                    Domains.Add(name, domain);
                }

                return domain;
            }
        }

        /// <summary>Lives in the new domain and resolves assemblies there by simple name from the given paths.</summary>
        private class AssemblyResolver : MarshalByRefObject
        {
            public void Install(Dictionary<string, string> assemblyPaths)
            {
                // Re-keyed case-insensitively, whatever comparer the passed map had.
                var paths = new Dictionary<string, string>(assemblyPaths, StringComparer.OrdinalIgnoreCase);
                // args.Name is a full assembly name such as "Foo.Client, Version=..."; the part
                // before the first comma is looked up, and an unknown name returns null, so
                // resolution fails as it would without the handler.
                AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
                    paths.TryGetValue(args.Name.Split(',')[0], out var path) ? Assembly.LoadFile(path) : null;
            }
        }
    }
}
