/*
 * Singleton component with empty Start and Update and no behavior of its own.
 */
using UnityEngine;

public class CoroutineProxy : SingletonMonoBehaviour<CoroutineProxy> 
{
	void Start () 
    {
	}
	
	void Update () 
    {
	}
}
