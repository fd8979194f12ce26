using System;

namespace ElbeRix.Flow.Engine.Scripting.Runtime.Util
{
    /// <summary>Random numbers that may be drawn from several threads at once (one generator per thread, seeded apart).</summary>
    public class ThreadSafeRandom
    {
        private static readonly Random Seeds = new Random();

        [ThreadStatic]
        private static Random local;

        private static Random Local
        {
            get
            {
                if (local == null)
                {
                    int seed;
                    lock (Seeds)
                    {
                        seed = Seeds.Next();
                    }
                    local = new Random(seed);
                }
                return local;
            }
        }

        /// <summary>A number from <paramref name="minValue"/> to <paramref name="maxValue"/>, both included.</summary>
        public int NextInt(int minValue, int maxValue) => Local.Next(minValue, maxValue + 1);

        public double NextDouble() => Local.NextDouble();
    }
}
