using System;
using Newtonsoft.Json;

namespace Lightrealm
{
    /// <summary>
    /// A seeded random source whose position survives a JSON round trip: the seed and the number
    /// of draws are saved, and Initialize() replays the draws so that the sequence goes on where
    /// it stopped.
    /// </summary>
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class SerializableRandom : Random
    {
        [JsonProperty] public int Seed;
        [JsonProperty] public long Draws;
        [NonSerialized] private Random random;

        public SerializableRandom() : this(0) { }

        public SerializableRandom(int seed)
        {
            Seed = seed;
            Initialize();
        }

        /// <summary>
        /// Rebuilds the generator from the seed and advances it past every draw made so far.
        /// </summary>
        public void Initialize()
        {
            random = new Random(Seed);
            for (long i = 0; i < Draws; i++)
            {
                random.NextDouble();
            }
        }

        public override double NextDouble()
        {
            if (random == null) Initialize();
            Draws++;
            return random.NextDouble();
        }

        protected override double Sample() => NextDouble();

        public override int Next() => Next(int.MaxValue);

        public override int Next(int maxValue) => Next(0, maxValue);

        public override int Next(int minValue, int maxValue)
        {
            if (minValue > maxValue) throw new ArgumentOutOfRangeException(nameof(minValue));
            return (int)(minValue + (long)(NextDouble() * ((long)maxValue - minValue)));
        }
    }
}
