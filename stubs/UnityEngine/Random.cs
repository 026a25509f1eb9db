// Stand-in of the Unity engine (UnityEngine.Random), written for this project: a seedable xorshift128
// generator, so a run is the same every time (seed 0 at start and after EngineLoop.Reset).
namespace UnityEngine
{
	public static class Random
	{
		static uint x, y, z, w;

		static Random() => InitState(0);

		/// <summary>Seeds the four state words from one seed, as a linear congruential chain.</summary>
		public static void InitState(int seed)
		{
			unchecked {
				x = (uint)seed;
				y = x * 1812433253u + 1u;
				z = y * 1812433253u + 1u;
				w = z * 1812433253u + 1u;
			}
		}

		static uint Next()
		{
			unchecked {
				uint t = x ^ (x << 11);
				x = y; y = z; z = w;
				return w = w ^ (w >> 19) ^ t ^ (t >> 8);
			}
		}

		/// <summary>In [0, 1], both ends included.</summary>
		public static float value => (Next() & 0x7FFFFF) / (float)0x7FFFFF;

		/// <summary>In [min, max], both ends included.</summary>
		public static float Range(float min, float max) => min + (max - min) * value;

		/// <summary>In [min, max), max excluded; min when the range is empty.</summary>
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			ulong span = (ulong)((long)max - min < 0 ? (long)min - max : (long)max - min);
			long r = (long)(Next() % span);
			return (int)(max > min ? min + r : min - r);
		}
	}
}
