/*
 * On Start, narrows the tk2d camera's viewport to a band at the top of the screen: height 510/1280
 * ≈ 0.398, y (640-255)/640 ≈ 0.602, so it ends at 1.
 */
using UnityEngine;

// フィールドカメラのRectを調整する
public class AdjustCameraRect : MonoBehaviour 
{
	void Awake () 
    {
	}
	
	void Start () 
    {
        tk2dCamera camera = this.GetComponent<tk2dCamera>();
        Rect rect = camera.CameraSettings.rect;
        // 横方向は1280 x 510
        float twice = 1280f;
        rect.height = 510f / twice;
        float half = twice / 2f;
        rect.y = (half - 255) / half;
        // Rect is a struct, so the edited copy has to be written back.
        camera.CameraSettings.rect = rect;
	}
	
	void Update () 
    {
	}

    void OnEnable()
    {
    }
}
