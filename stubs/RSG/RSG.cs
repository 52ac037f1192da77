// Stand-in for the RSG promise library: the game names its namespace and uses nothing in it. A namespace needs a
// type in it for the game's `using` to see it.
namespace RSG
{
	internal static class NamespaceMarker
	{
	}
}
