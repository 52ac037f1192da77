// Stand-in for the Parse SDK: the game names its namespace and uses nothing in it.
namespace Parse
{
	// A namespace reaches other assemblies only through a type in it.
	internal static class NamespaceMarker
	{
	}
}
