using UnityEngine;

public class CubeEffectMatch : MonoBehaviour
{
	private tk2dExtention	extention;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
	}

	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
	{
	}

	/// <summary>
	/// Pops the effect in from zero scale over 0.15s each time it is enabled, then hides it again
	/// by setting the scale back to zero.
	/// </summary>
	void OnEnable()
	{
		// The component is looked up only once and then reused on later enables.
		this.extention = this.extention ?? this.GetComponent<tk2dExtention>();
		this.extention.SetScale(0.0f);
		this.extention.LeanTweenScale(0.0f, 1.0f, 0.15f)
		.setOnComplete(()=>
		{
			this.extention.SetScale(0.0f);
		});
	}
}
