// Stand-in for Unity's uGUI namespace: the game names it and uses nothing in it.
namespace UnityEngine.UI
{
}
