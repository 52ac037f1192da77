/*
 * Places copies of effectPrefab the same ways as EffectMover but without a tween: under a given
 * parent at this object's local position or at the parent's origin, or unparented at this object's
 * world position. Each copy is rotated 0 or -90 degrees about X in world space.
 */
using UnityEngine;

public class EffectSpawner : MonoBehaviour {

	public GameObject effectPrefab;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void MakeEffect( Transform parent ){
		GameObject obj = Instantiate( effectPrefab ) as GameObject;
		obj.transform.parent = parent;
		obj.transform.localPosition = transform.localPosition;
		obj.transform.rotation = Quaternion.Euler( 0f, 0f, 0f );
	}
	public void MakeEffect90( Transform parent ){
		GameObject obj = Instantiate( effectPrefab ) as GameObject;
		obj.transform.parent = parent;
		obj.transform.localPosition = transform.localPosition;
		obj.transform.localScale = Vector3.one;
		obj.transform.rotation = Quaternion.Euler( -90f, 0f, 0f );
	}
	
	public void MakeEffectHere(){
		var pos = transform.position;

		Instantiate( effectPrefab, pos, Quaternion.Euler( -90f, 0f, 0f ) );
	}
	public void MakeEffect90Here( Transform parent ){
		GameObject obj = Instantiate( effectPrefab ) as GameObject;
		obj.transform.parent = parent;
		// Zero local position puts the copy on the parent's pivot, wherever this spawner sits.
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		obj.transform.rotation = Quaternion.Euler( -90f, 0f, 0f );
	}
}
