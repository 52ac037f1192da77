/*
 * Pooled coin effect: each Spawn reseeds the random generator, then slides the coin sideways by a
 * random offset between -200 and 200 local units over one second and despawns it when the tween
 * ends.
 */
using System;
using UnityEngine;

public class EffectCoin : PoolBehaviour 
{
    private const float moveValue = -200f;

	void Start () 
    {
	}
	
	void Update () 
    {
	}

    public override void Spawn(Vector3 position, Transform parent)
    {
        base.Spawn(position, parent);
        Teltetor.Utils.InitializeRandomSeed();

        LeanTween.moveLocal(this.gameObject, new Vector3(transform.localPosition.x + UnityEngine.Random.Range(200f, moveValue), transform.localPosition.y, transform.localPosition.z), 1.0f).setOnComplete(() =>
        {
            Despawn();   
        });
    }

    public override void Despawn()
    {
        base.Despawn();
    }
}
