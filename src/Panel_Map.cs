/*
 * Positions the two stage-map scroll views so that a given stage is in view, and animates moves to
 * a stage. SetPosition adds the stage's y to its parent's y, negates the sum and places it on the
 * scroll view for the map StageManager reports, with fixed start heights for stages 1 to 10 and
 * 175 to 178. MovePosition applies the same offset through an iTween move. LateUpdate switches the
 * first map's drag effect by height each frame.
 */
using UnityEngine;
using System.Collections;

public class Panel_Map : MonoBehaviour
{
    public static Panel_Map instance;
    public UIScrollView map01_scrollView;
    public Transform map01_transformScrollView;
    public int map01_startHeight;
    public int map01_momentumChangeHeight;

    public UIScrollView map02_scrollView;
    public Transform map02_transformScrollView;
    public int map02_startHeight;
    public int map02_momentumChangeHeight;

    /// <summary>
    /// Set only in SetPosition, so MovePosition and LateUpdate act on the map chosen by the last
    /// SetPosition call.
    /// </summary>
    StageManager.MapNumberEnum mapEnum;

    void Awake()
    {
        instance = this;
    }

    public void SetPosition(int stageNum)
    {
        instance.map01_scrollView.ResetPosition();
        instance.map02_scrollView.ResetPosition();
        mapEnum = StageManager.instance.mapNum;

        Debug.Log("SetPosition: " + stageNum);
        // stageNum is 1-based while stageList is indexed from zero, so stageNum must be between 1
        // and the list's count.
        Transform stage = StageManager.instance.stageList[stageNum - 1];

        //---- 마지막 스테이지 위치 ----            
        float lastPosY = stage.localPosition.y;
        float lastParentPosY = stage.parent.localPosition.y;
        Debug.Log("lastPos" + lastPosY + "  " + lastParentPosY);
        // Example: a stage at y 300 under a parent at y 1200 gives 1500, so the view moves to y
        // -1500 and the stage sits at the view's origin.
        float lastPosTotal = lastPosY + lastParentPosY;
                
        //map01
        if (stageNum <= 10)
        {
            // Negated again below, so the first ten stages put the view at y equal to
            // map01_startHeight, whatever the stage's own position.
            lastPosTotal = -map01_startHeight;
        }
        //map02
        if (stageNum >= 175 && stageNum <= 178)
        {
            lastPosTotal = -map02_startHeight;
        }

        Vector3 vec = new Vector3(0f, -lastPosTotal, 0f);

        // Any other map value leaves both views where ResetPosition put them.
        if (mapEnum == StageManager.MapNumberEnum.first)
        {
            map01_transformScrollView.localPosition = vec;
        }
        else if (mapEnum == StageManager.MapNumberEnum.second)
        {
            map02_transformScrollView.localPosition = vec;
        }

    }

    void LateUpdate()
    {
        if (mapEnum == StageManager.MapNumberEnum.first)
        {
            // Above map01_momentumChangeHeight the spring is dropped, so the view does not spring
            // back toward its bounds; at or below that height MomentumAndSpring applies.
            if (map01_transformScrollView.localPosition.y > map01_momentumChangeHeight)
            {
                map01_scrollView.dragEffect = UIScrollView.DragEffect.Momentum;
            }
            else
            {
                map01_scrollView.dragEffect = UIScrollView.DragEffect.MomentumAndSpring;
            }
        }
    }

    /// <summary>
    /// Uses the same offset as SetPosition but without the start-height cases, and moves linearly
    /// in local space over duration seconds; any map other than first moves map02.
    /// </summary>
    public void MovePosition(Transform to, float duration)
    {
        float lastPosY = to.localPosition.y;
        float lastParentPosY = to.parent.localPosition.y;
        float lastPosTotal = lastPosY + lastParentPosY;

        Vector3 vec = new Vector3(0f, -lastPosTotal, 0f);

        Hashtable hashTable = new Hashtable();
        hashTable.Add("position", vec);
        hashTable.Add("time", duration);
        hashTable.Add("easetype", iTween.EaseType.linear);
        hashTable.Add("islocal", true);

        if (mapEnum == StageManager.MapNumberEnum.first)
        {
            iTween.MoveTo(map01_scrollView.gameObject, hashTable);
        }
        else
        {
            iTween.MoveTo(map02_scrollView.gameObject, hashTable);
        }
    }

}
