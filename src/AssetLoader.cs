using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads a list of assets of one kind by name. Loading finishes on a later frame, so LoadStart
/// returns at once and the completion handler receives the loader with assets filled, keyed by
/// name.
/// </summary>
public class AssetLoader<T> where T : UnityEngine.Object
{
	public Dictionary<string, T> assets { get; private set; }

	public AssetLoader()
	{
		assets = new Dictionary<string, T>();
	}

	public void LoadStart(AssetType type, List<string> names, Action<AssetLoader<T>> onCompleted)
	{
		// The coroutine runs on the scene's coroutine host, made here when the scene has none.
		CoroutineProxy host = SingletonMonoBehaviour<CoroutineProxy>.Instance;
		if (host == null)
		{
			host = new GameObject("CoroutineProxy").AddComponent<CoroutineProxy>();
		}
		host.StartCoroutine(Load(type, new List<string>(names), onCompleted));
	}

	private IEnumerator Load(AssetType type, List<string> names, Action<AssetLoader<T>> onCompleted)
	{
		yield return null;
		foreach (string name in names)
		{
			T asset = Resources.Load(type.ToString() + "/" + name, typeof(T)) as T;
			if (asset == null)
			{
				Debug.LogWarning("AssetLoader: no asset " + type.ToString() + "/" + name);
			}
			assets[name] = asset;
		}
		if (onCompleted != null)
		{
			onCompleted(this);
		}
	}
}
