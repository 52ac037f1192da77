using UnityEngine;

/// <summary>
/// Fills the slider of its object gradually: whenever its value is set, the bar restarts from
/// empty and rises to that value over duration seconds.
/// </summary>
public class SliderAnimation : MonoBehaviour
{
	public float duration = 0.5f;

	private UISlider slider;
	private float shown;
	private float target;

	void Awake()
	{
		slider = GetComponent<UISlider>();
		shown = slider.value;
		target = shown;
	}

	void Update()
	{
		if (slider.value != shown)
		{
			// Set from outside since the last frame.
			target = slider.value;
			shown = 0f;
		}
		if (shown < target)
		{
			shown = Mathf.Min(target, shown + Time.deltaTime / duration);
		}
		slider.value = shown;
	}
}
