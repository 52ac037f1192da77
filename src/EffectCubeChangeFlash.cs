/*
 * One-shot flash: hidden in Awake, it flashes in on Start, shrinks away, blinks with a repeated
 * scale ping-pong, then destroys its own object.
 */
using UnityEngine;

public class EffectCubeChangeFlash : MonoBehaviour 
{
    private tk2dExtention extention;

	void Awake ()
	{
        this.extention = this.GetComponent<tk2dExtention>();
        // Alpha and scale start at zero so nothing shows before Start begins the first phase.
        this.extention.SetAlpha(0);
        this.extention.SetScale(0);
	}

	void Start () 
    {
        this.FlashPhase1();
	}

    // 明るいフラッシュを表示する
    void FlashPhase1()
    {
        this.extention.LeanTweenAlpha(0, 1, 0.05f);
        this.extention.LeanTweenScale(
            0, 
            3, 
            0.05f
        ).setOnComplete(this.FlashPhase2);
    }

    // 小さくする
    void FlashPhase2()
    {
        this.extention.LeanTweenScale(
            3,
            0, 
            0.1f
        ).setDelay(1 * 0.05f).setOnComplete(this.FlashPhase3);
    }

    // 点滅する
    void FlashPhase3()
    {
        // Starts 0.3 seconds after the shrink ends and swings scale between 0 and 3 in 0.1-second
        // legs before Hide runs.
        this.extention.LeanTweenScale(
            0,
            3,
            0.1f
         ).setDelay(1 * 0.30f).setLoopPingPong().setRepeat(4).setOnComplete(this.Hide);
    }

    void Hide()
    {
        Destroy(gameObject);
    }
}
