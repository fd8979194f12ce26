/*
 * A value type that names one version of one server object by two Guids. Two values are equal only
 * when both Guids match, so it can be used as a key in dictionaries and sets; the default value
 * holds Guid.Empty twice.
 */
using System;

namespace ElbeRix.Flow.Designer
{
    /// <summary>A version of a server object, by the object's and the version's identifier.</summary>
    public struct DesignerVersionIdentifier : IEquatable<DesignerVersionIdentifier>
    {
        public DesignerVersionIdentifier(Guid serverObjectIdentifier, Guid versionIdentifier)
        {
            ServerObjectIdentifier = serverObjectIdentifier;
            VersionIdentifier = versionIdentifier;
        }

        public Guid ServerObjectIdentifier { get; }

        public Guid VersionIdentifier { get; }

        public bool Equals(DesignerVersionIdentifier other) =>
            ServerObjectIdentifier == other.ServerObjectIdentifier && VersionIdentifier == other.VersionIdentifier;

        public override bool Equals(object obj) => obj is DesignerVersionIdentifier other && Equals(other);

        /// <summary>
        /// The first hash is multiplied by 31 and the second added, so swapping the two Guids
        /// usually gives a different hash; overflow wraps in the default unchecked context.
        /// </summary>
        public override int GetHashCode() => ServerObjectIdentifier.GetHashCode() * 31 + VersionIdentifier.GetHashCode();
    }
}
