// Stand-in for 2D Toolkit's tk2dCameraSettings: the camera's viewport rect.
using UnityEngine;

[System.Serializable]
public class tk2dCameraSettings
{
	public Rect rect = new Rect(0f, 0f, 1f, 1f);
}
