// Stand-in for the RSG promise library: the game names its namespace and uses nothing in it.
namespace RSG
{
}
