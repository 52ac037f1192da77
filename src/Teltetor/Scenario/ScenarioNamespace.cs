namespace Teltetor.Scenario
{
	/// <summary>
	/// The game names this namespace in using lines and uses nothing in it.
	/// </summary>
	internal static class ScenarioNamespace
	{
	}
}
