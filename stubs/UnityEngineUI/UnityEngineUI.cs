// Stand-in for Unity's uGUI namespace: the game names it and uses nothing in it.
namespace UnityEngine.UI
{
	// A namespace reaches other assemblies only through a type in it.
	internal static class NamespaceMarker
	{
	}
}
