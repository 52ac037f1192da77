// Stand-in for LeanTween's LeanTweenType: the easing curves a tween may use.
public enum LeanTweenType
{
	linear,
	easeInQuad,
	easeOutQuad,
	easeInOutQuad,
	easeInCubic,
	easeOutCubic,
	easeInOutCubic,
}
