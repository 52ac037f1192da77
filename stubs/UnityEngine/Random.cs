// Stand-in for Unity's UnityEngine.Random: a seedable xorshift128 generator, so runs repeat exactly.
namespace UnityEngine
{
	public static class Random
	{
		static uint s0, s1, s2, s3;
		static int currentSeed;

		static Random()
		{
			InitState(0);
		}

		public static void InitState(int seed)
		{
			currentSeed = seed;
			s0 = (uint)seed;
			s1 = s0 * 1812433253u + 1u;
			s2 = s1 * 1812433253u + 1u;
			s3 = s2 * 1812433253u + 1u;
		}

		// Reading gives the seed last set.
		public static int seed
		{
			get { return currentSeed; }
			set { InitState(value); }
		}

		static uint NextUInt()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1;
			s1 = s2;
			s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		// 0..1, both ends included.
		public static float value
		{
			get { return (NextUInt() & 0x7FFFFFu) * (1f / 8388607f); }
		}

		// Float range: both ends included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// Int range: min included, max left out (if max < min: max left out, min included).
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			uint r = NextUInt();
			if (min < max) return (int)(min + (long)(r % (ulong)((long)max - min)));
			return (int)(min - (long)(r % (ulong)((long)min - max)));
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = Range(0f, Mathf.PI * 2f);
				float radius = Mathf.Sqrt(value);
				return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
			}
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 dir = onUnitSphere;
				return dir * Mathf.Pow(value, 1f / 3f);
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f);
				float angle = Range(0f, Mathf.PI * 2f);
				float r = Mathf.Sqrt(1f - z * z);
				return new Vector3(r * Mathf.Cos(angle), r * Mathf.Sin(angle), z);
			}
		}
	}
}
