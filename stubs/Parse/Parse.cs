// Stand-in for the Parse SDK: the game names its namespace and uses nothing in it.
namespace Parse
{
}
