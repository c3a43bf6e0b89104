// Stand-in for the game engine's Random: a seeded generator.
namespace UnityEngine {
	public static class Random {
		static System.Random s_random = new System.Random();
		public static void InitState(int seed) { s_random = new System.Random(seed); }
		/// <summary>Float range: max inclusive, as in the engine.</summary>
		public static float Range(float min, float max) { return min + (float)s_random.NextDouble() * (max - min); }
		/// <summary>Int range: max exclusive, as in the engine.</summary>
		public static int Range(int min, int max) { return max <= min ? min : s_random.Next(min, max); }
		public static float value { get { return (float)s_random.NextDouble(); } }
		public static Vector2 insideUnitCircle {
			get { float a = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); }
		}
	}
}
