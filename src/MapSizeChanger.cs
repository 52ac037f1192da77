/*
 * Sets this UITexture's width to 960 only when InitUI reports Ratio4to3.
 */
using UnityEngine;

public class MapSizeChanger : MonoBehaviour 
{
	void Start () 
	{
		if(InitUI.instance.ratio == InitUI.Ratio4to3)
		{
			transform.GetComponent<UITexture>().width = 960;
		}
	}
}
