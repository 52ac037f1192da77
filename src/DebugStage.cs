/*
 * Singleton component holding an editor index and a stage id, with no logic here.
 */
using UnityEngine;

public class DebugStage : SingletonMonoBehaviour<DebugStage>
{
    public int editorIndex;
    public string stageId;
    void Start () 
    {
	}
	
	void Update () 
    {
	}
}
