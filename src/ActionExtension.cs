using System;

/// <summary>
/// デリゲート呼び出しの拡張機能.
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
