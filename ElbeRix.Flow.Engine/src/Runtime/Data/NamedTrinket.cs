using System;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    /// <summary>A value with the name of the variable (or field) it belongs to.</summary>
    [Serializable]
    public class NamedTrinket
    {
        public NamedTrinket(string name, Trinket trinket)
        {
            Name = name;
            Trinket = trinket;
        }

        public string Name { get; }

        public Trinket Trinket { get; }

        public override string ToString() => Name + " = " + Trinket;
    }
}
