// Stand-in support for the outside services: finds a data file that a service stand-in ships (friends, products).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

internal static class DataFile
{
	/// <summary>
	/// Looks beside the program, then beside this assembly, in the service's folder or at the top; null when
	/// the file is not there.
	/// </summary>
	public static string Find(string serviceFolder, string fileName)
	{
		var folders = new List<string>();
		folders.Add(AppDomain.CurrentDomain.BaseDirectory);
		var location = Assembly.GetExecutingAssembly().Location;
		if (!string.IsNullOrEmpty(location))
		{
			folders.Add(Path.GetDirectoryName(location));
		}
		foreach (var folder in folders)
		{
			foreach (var candidate in new[] { Path.Combine(Path.Combine(folder, serviceFolder), fileName), Path.Combine(folder, fileName) })
			{
				if (File.Exists(candidate))
				{
					return candidate;
				}
			}
		}
		return null;
	}
}
