// Stand-in for UnityEngine.Random: a static, seedable generator over System.Random.
namespace UnityEngine
{
	public static partial class Random
	{
		static System.Random s_rng = new System.Random();

		public static void InitState(int seed)
		{
			s_rng = new System.Random(seed);
		}

		// Uniform in [0, 1], both ends included.
		public static float value
		{
			get { return s_rng.Next(0, (1 << 24) + 1) / (float)(1 << 24); }
		}

		// Inclusive of both ends; the bounds may come in either order.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// Max excluded; with min > max the result lies in (max, min].
		public static int Range(int min, int max)
		{
			if (min == max)
			{
				return min;
			}
			if (min < max)
			{
				return s_rng.Next(min, max);
			}
			return min - s_rng.Next(0, min - max);
		}
	}
}
