/*
 * Smoke-and-ring effect driven from outside: each smoke and the ring fade from opaque to clear
 * over a given time, and only DestroySelf removes the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectCubeSpecialArea : MonoBehaviour 
{
    // 煙
    public List<tk2dExtention> smokeExtentions;
    public tk2dExtention ringExtention;

	void Start () 
    {
	}
	
	void Update () 
    {
	}

    // 煙を透明にしていく
    public void StartAlphaFadeOutSmokes(float time)
    {
        foreach(var smoke in this.smokeExtentions)
        {
            smoke.LeanTweenAlpha(1, 0, time);
        }
    }

    public void StartAlphaFadeOutRing(float time)
    {
        this.ringExtention.LeanTweenAlpha(1, 0, time);
    }

    // 煙を破棄
    public void DestroySelf()
    {
        Destroy(this.gameObject);
    }
}
