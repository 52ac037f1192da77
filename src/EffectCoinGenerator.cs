/*
 * Spawns count pooled coin effects under the Field, each with a sound and 0.02 seconds apart;
 * count 10 takes about 0.2 seconds, and 0 or less spawns nothing.
 */
using UnityEngine;
using System.Collections;

public class EffectCoinGenerator : SingletonMonoBehaviour<EffectCoinGenerator> 
{
	void Start () 
    {
	}
	
	void Update () 
    {
	}

    public static void Create(int count, Vector3 createPosition)
    {
        // The coroutine runs on the singleton, so an instance must exist.
        Instance.StartCoroutine(Instance.CreateCoroutine(count, createPosition));
    }

    IEnumerator CreateCoroutine(int count, Vector3 createPosition)
    {
        for (var i = 0; i < count; i++)
        {
            ObjectPool.EffectCoin.Spawn<EffectCoin>(createPosition, SingletonMonoBehaviour<Field>.Instance.transform);
            Audio.PlaySE(AudioClips.Find("SE_F_17"));
            yield return new WaitForSeconds(0.02f);
        }
    }
}
