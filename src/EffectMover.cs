/*
 * Spawns copies of effectPrefab in four placements: under a given parent at this object's local
 * position, at the parent's origin with a one-second iTween glide, or unparented at this object's
 * world position. Each copy gets a world rotation of either none or -90 degrees about X.
 */
using UnityEngine;
using System.Collections;

public class EffectMover : MonoBehaviour {

	public GameObject effectPrefab;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void MakeEffect( Transform parent ){
		GameObject obj = Instantiate( effectPrefab ) as GameObject;
		// Assigning the parent keeps the copy's world pose, so the next line's numbers are copied
		// as they are into the parent's space.
		obj.transform.parent = parent;
		obj.transform.localPosition = transform.localPosition;
		obj.transform.rotation = Quaternion.Euler( 0f, 0f, 0f );
	}
	public void MakeEffect90( Transform parent ){
		GameObject obj = Instantiate( effectPrefab ) as GameObject;
		obj.transform.parent = parent;
		obj.transform.localPosition = transform.localPosition;
		// Parenting changes localScale to keep the copy's world size; resetting it to one lets the
		// copy take on the parent's scale.
		obj.transform.localScale = Vector3.one;
		obj.transform.rotation = Quaternion.Euler( -90f, 0f, 0f );
	}
	
	public void MakeEffectHere(){
		// This object's own position, already in world space.
		var pos = transform.position;

		Instantiate( effectPrefab, pos, Quaternion.Euler( -90f, 0f, 0f ) );
	}
	public void MakeEffect90HereAndMove( Transform parent, Vector3 destination ){
		GameObject obj = Instantiate( effectPrefab ) as GameObject;
		obj.transform.parent = parent;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		obj.transform.rotation = Quaternion.Euler( -90f, 0f, 0f );
		
		Hashtable hash = new Hashtable();
		// With islocal true the destination is read in the parent's local space, and the move
		// takes one second.
		hash.Add ( "position" , destination );
		hash.Add ( "islocal" , true );
		hash.Add ( "time" , 1 );
		
		iTween.MoveTo ( obj, hash );
	}
}
