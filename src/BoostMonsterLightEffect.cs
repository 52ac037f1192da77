/*
 * Component with empty Start, Update and OnEnable; it carries no behavior of its own.
 */
using UnityEngine;

public class BoostMonsterLightEffect : MonoBehaviour 
{
	void Start () 
    {
	}
	
	void Update () 
    {
	}

    void OnEnable()
    {
    }
}
