// Stand-in for UnityEngine.Random (the engine's seeded random numbers), written from the game's calls.
using System;

namespace UnityEngine
{
	public static partial class Random
	{
		static int mSeed = Environment.TickCount;
		static System.Random rng = new System.Random(mSeed);

		/// <summary>Setting the seed restarts the sequence, so the same seed gives the same numbers.</summary>
		public static int seed
		{
			get { return mSeed; }
			set { mSeed = value; rng = new System.Random(value); }
		}

		/// <summary>A float in [0, 1].</summary>
		public static float value { get { return (float)rng.NextDouble(); } }

		/// <summary>A float between min and max, both included.</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }

		/// <summary>An int from min (included) to max (excluded); min when they are equal.</summary>
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			return min < max ? rng.Next(min, max) : max + 1 + rng.Next(0, min - max);
		}
	}
}
