/*
 * Marker added by SetSprite to Princess-colored pieces; it defines no behavior.
 */
using UnityEngine;

[RequireComponent ( typeof ( CubeNormal )) ]
public class CubePrincess : MonoBehaviour {

	void Awake () {
	
	}

}
