// Stand-in for 2D Toolkit's tk2dCamera: a pixel-perfect camera of a native resolution; its visible
// extents in world units are that resolution times its viewport rect, centred on the camera.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	public int nativeResolutionWidth = 960;
	public int nativeResolutionHeight = 640;

	[SerializeField] tk2dCameraSettings cameraSettings = new tk2dCameraSettings();

	public tk2dCameraSettings CameraSettings
	{
		get { return cameraSettings; }
	}

	public Rect ScreenExtents
	{
		get
		{
			Rect r = cameraSettings.rect;
			float w = nativeResolutionWidth * r.width;
			float h = nativeResolutionHeight * r.height;
			return new Rect(-w * 0.5f, -h * 0.5f, w, h);
		}
	}
}
