// Stand-in for Unity's UnityEngine.Physics2D: the layer collision matrix used by the 2D trigger checks.
namespace UnityEngine
{
	public static class Physics2D
	{
		static bool[,] ignored = new bool[32, 32];

		public static void IgnoreLayerCollision(int layer1, int layer2)
		{
			IgnoreLayerCollision(layer1, layer2, true);
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
			{
				Debug.LogError("IgnoreLayerCollision: layer numbers must be between 0 and 31");
				return;
			}
			ignored[layer1, layer2] = ignore;
			ignored[layer2, layer1] = ignore;
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2)
		{
			return ignored[layer1, layer2];
		}

		internal static void ResetLayers()
		{
			ignored = new bool[32, 32];
		}
	}
}
