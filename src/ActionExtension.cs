using System;

/// <summary>
/// Extensions for calling delegates.
/// </summary>
public static class ActionExtension
{
	/// <summary>
	/// Calls the action when it is set; a null action does nothing.
	/// </summary>
	public static void Call<T>(this Action<T> action, T arg)
	{
		if (action != null)
		{
			action(arg);
		}
	}
}
