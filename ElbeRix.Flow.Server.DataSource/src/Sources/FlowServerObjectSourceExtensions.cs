using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server.DataSource.Sources
{
    /// <summary>
    /// Version data as text, over the stream members of the source (UTF-8), and its file name.
    /// </summary>
    public static class FlowServerObjectSourceExtensions
    {
        /// <summary>The file name a version's data is kept and exported under: the short form of its Guid plus ".fso".</summary>
        public static string FlowServerObjectVersionFileName(this Guid versionIdentifier) => versionIdentifier.ToShortGuid() + ".fso";

        public static ValueTask SaveFlowServerObjectData(this IFlowServerObjectSource source, Guid dataVersionIdentifier, string data)
            => source.WriteFlowServerObjectData(dataVersionIdentifier, async stream =>
            {
                var bytes = new UTF8Encoding(false).GetBytes(data ?? "");
                await stream.WriteAsync(bytes, 0, bytes.Length);
            });

        /// <summary>The stored data, or null when the version has none.</summary>
        public static string? GetFlowServerObjectData(this IFlowServerObjectSource source, Guid dataVersionIdentifier)
        {
            if (!source.HasFlowServerObjectData(dataVersionIdentifier))
                return null;
            using (var reader = new StreamReader(source.ReadFlowServerObjectData(dataVersionIdentifier), Encoding.UTF8))
                return reader.ReadToEnd();
        }
    }
}
