// The game names this namespace in using lines and uses nothing in it.
namespace AssemblyCSharp
{
}
