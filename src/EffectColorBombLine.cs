/*
 * Color bomb line effect: StartEffect tints the sprite by the target cube's color and moves it to
 * that cube, after which WaitAndMatch fades it out, sends a Matched event for that single cube and
 * destroys the effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectColorBombLine : MonoBehaviour 
{
    private tk2dSprite sprite;
    private tk2dExtention extention;

    private CubeNormal target;
    private float matchDelay;

	void Awake ()
	{
	    this.sprite = this.GetComponent<tk2dSprite>();
        this.extention = this.GetComponent<tk2dExtention>();
	}
	
	void Start () 
    {
	}
	
	void Update () 
    {
	}

    // 初期化
    public void StartEffect(CubeNormal target, float matchDelay)
    {
        this.matchDelay = matchDelay;
        this.target = target;
        this.sprite.SetSprite(this.target.color.ToTextureNameColorBombLine());
        LeanTween.moveLocal(
            this.gameObject, 
            target.transform.localPosition, 
            0.25f
        ).setEase(LeanTweenType.easeInOutQuad).setOnComplete(this.WaitAndMatch);
    }

    // マッチと削除処理
    public void WaitAndMatch()
    {
        this.StartCoroutine(this.WaitAndMatchCoroutine());
    }

    IEnumerator WaitAndMatchCoroutine()
    {
        // Waits 0.2 seconds plus the given delay after the move; with matchDelay 0.1 the match
        // fires 0.55 seconds after StartEffect (0.25 move plus 0.3 wait).
        yield return new WaitForSeconds(0.2f + this.matchDelay);
        
        extention.LeanTweenAlpha(1, 0, 0.3f);
        var eventData = new PuzzleEventData.Matched();
        var cubeList = new List<CubeMatrix.Data>();
        cubeList.Add(CubeMatrix.Get(this.target.matrixPosition.x, this.target.matrixPosition.y));
        eventData.cubeList = cubeList;
        eventData.isUserOperation = true;
        eventData.specialCube = true;
        // The cell is unlocked before the notification goes out, and the object is destroyed after
        // 0.3 seconds, the same length as the fade.
        CubeMatrix.Lock(this.target.matrixPosition.x, this.target.matrixPosition.y, false);
        EventChannel.SendNotification(PuzzleEvent.Matched, eventData);
        Destroy(this.gameObject, 0.3f);
    }
}
