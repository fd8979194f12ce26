/*
 * Identifies stored binary data by a Guid. Two treasures are equal exactly when their identities
 * match, and the hash and text form come from the Guid too.
 */
using System;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    /// <summary>A reference to binary data kept by a <see cref="ITreasurer"/>.</summary>
    [Serializable]
    public sealed class Treasure : IEquatable<Treasure>
    {
        public Treasure(Guid identity)
        {
            Identity = identity;
        }

        public Guid Identity { get; }

        public bool Equals(Treasure other) => other != null && other.Identity == Identity;

        public override bool Equals(object obj) => Equals(obj as Treasure);

        public override int GetHashCode() => Identity.GetHashCode();

        public override string ToString() => Identity.ToString();
    }
}
