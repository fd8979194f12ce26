/*
 * Holds a true or false value as one of two shared instances.
 */
using System;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    [Serializable]
    public sealed class BooleanTrinket : SimpleTrinket
    {
        public static readonly BooleanTrinket True = new BooleanTrinket(true);
        public static readonly BooleanTrinket False = new BooleanTrinket(false);

        /// <summary>
        /// Private, so True and False are the only instances, and Get returns one of them for any
        /// bool.
        /// </summary>
        private BooleanTrinket(bool value)
        {
            Value = value;
        }

        public bool Value { get; }

        public static BooleanTrinket Get(bool value) => value ? True : False;

        public override object ToNativeType() => Value;

        /// <summary>"True" or "False", as <see cref="bool.ToString()"/> writes them and scripts read them.</summary>
        public override string ToString() => Value ? "True" : "False";
    }
}
