/*
 * Pooled curse bubble: StartAnimation resets its one tracked sprite to full scale, and StartScale
 * shrinks it from 1 to 0 over 1.5 seconds.
 */
using UnityEngine;

public class EffectCurseBubble : PoolBehaviour 
{
    // 動きの仕方が違うので真中にいるやつ(1つだけ)だけ調整のために個別で管理
    public tk2dExtention extention;

    /*
      アニメーションを開始する
     *
     */ 
    public void StartAnimation()
    {
        LeanTween.cancel(this.gameObject);//アニメの重複を避けるためにキャンセルしておく　こいつは、一番最初に呼び出す
        this.extention.SetScale(1);
    }

    /*
      Scaleを開始
     *
     */ 
    public void StartScale()
    {
        this.extention.LeanTweenScale(1, 0, 1.5f);//1.5秒で0へ
    }


}
