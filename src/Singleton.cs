using System;

/// <summary>
/// Plain (non-Unity) singleton: Instance creates the one object of T on first use, through a
/// private constructor too.
/// </summary>
public class Singleton<T> where T : class
{
	private static T instance;

	protected Singleton()
	{
	}

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (T)Activator.CreateInstance(typeof(T), true);
			}
			return instance;
		}
	}
}
