using UnityEngine;

public class FieldCamera : SingletonMonoBehaviour<FieldCamera>
{
	//--------------------------------------------
	//	Public field
	//--------------------------------------------
	public Animation shakeAnimation;
	
	//--------------------------------------------
	//	Private field
	//--------------------------------------------
	private tk2dCamera cameraComponent;
	public static bool withinShake;
	
	//--------------------------------------------
	//	MonoBehaviour method
	//--------------------------------------------
	// Awake is called when the script instance is begin loaded. This function is always called before any Start functions and also just after a prefab is instantiated.
	private new void Awake()
	{
		base.Awake();
		
		cameraComponent = gameObject.GetComponent<tk2dCamera>();

		withinShake = false;
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	//--------------------------------------------
	//	内部関数
	//--------------------------------------------
	public static float GetWidth()
	{
		return SingletonMonoBehaviour<FieldCamera>.Instance.cameraComponent.ScreenExtents.width;
	}

	public static void StartShake(float shakeDuration = 0.0f)
	{
		// A value of 0 means the default of 2 seconds, so a real zero-length shake cannot be asked
		// for.
		if(shakeDuration == 0.0f)
		{
			shakeDuration = 2.0f;
		}

		withinShake = true;

		// 장로 보스 혹은 출현시 연출
		iTween.ShakePosition(SingletonMonoBehaviour<FieldCamera>.Instance.gameObject, iTween.Hash("amount", new Vector3(0, 80.0f, 0), "time", shakeDuration, "oncomplete", "EndShake"));
	}

	public void EndShake()
	{
		// Static and shared: any shake sets it, and the first one to end clears it.
		withinShake = false;
	}

	// 聖域を落とした時
	public static void StartShakeByDestroyCemetery()
	{
		SingletonMonoBehaviour<FieldCamera>.Instance.shakeAnimation.Play();
	}
}
