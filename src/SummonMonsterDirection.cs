/*
 * Staging for summoning a monster: StartDirection soft-pauses play, starts a break and shows the
 * monster label, and the overload without a parameter also shows the black-out. ShowDeployEffect
 * sends a pooled particle along the summon path over 0.5 seconds, then starts the flash and a
 * wait. EndDirection undoes the start steps after half a second: black-out off, break released,
 * label hidden, DeployMyMonster sent, soft pause released.
 */
using UnityEngine;
using System.Collections;

public class SummonMonsterDirection : SingletonMonoBehaviour<SummonMonsterDirection>
{
	public GameObject prefabEffectSpline;

	public GameObject labelCommonMonster;
	public GameObject blackOut;
    private EffectSpline spline;
	
    void Start () 
    {
    }
	
    void Update () 
    {
    }

    public static void StartDirection(System.Action onStartedDeployMonster)
    {
        PauseManager.SetSoftPause();
        BreakManager.StartBreakNoDuration();
		
		Instance.labelCommonMonster.SetActive(true);
    }

    public static void StartDirection()
    {
        PauseManager.SetSoftPause();
        BreakManager.StartBreakNoDuration();
		
		Instance.labelCommonMonster.SetActive(true);
		Instance.blackOut.SetActive(true);
    }

    public void OnCompletedShowCommonMonster()
    {
        this.ShowDeployEffect();
    }


    public void ShowDeployEffect()
	{
		// エフェクト作成
		Vector3 effectPosition = EffectPosition.SummonMonsterPath[0].localPosition;
		ParticleObject particle = ObjectPool.EffectDeployW.Spawn(effectPosition, EffectPosition.Instance.transform);
		particle.StartEffectOneShot();
		EffectSpline spline = particle.GetComponent<EffectSpline>();
		// The first path point is listed twice, and the path ends at the local origin of the
		// EffectPosition transform the particle was spawned under.
		Vector3[] effectPath = new Vector3[6] 
        { 
            EffectPosition.SummonMonsterPath[0].localPosition, 
            EffectPosition.SummonMonsterPath[0].localPosition, 
            EffectPosition.SummonMonsterPath[1].localPosition, 
            EffectPosition.SummonMonsterPath[2].localPosition,
            EffectPosition.SummonMonsterPath[3].localPosition, 
            Vector3.zero
        };
		spline.MoveAndStopEffect(effectPath, 0.5f, this.OnCompletedDeployEffect);
	}
	
	void OnCompletedDeployEffect()
	{
		// フラッシュ演出を開始
        EffectFlag.DeployMonster(0.55f, 0.35f, 0.75f);
		
		StartCoroutine(this.WaitAndDeployMonster());
	}
	
	IEnumerator WaitAndDeployMonster()
	{
		// 出現まで0.9秒ある
		yield return new WaitForSeconds(0.9f - 0.45f);
    }
	
	IEnumerator EndDirection()
	{
		yield return new WaitForSeconds(0.5f);
		
		this.blackOut.SetActive(false);
        
        BreakManager.ReleaseBreak();
		this.labelCommonMonster.SetActive(false);
        EventChannel.SendNotification(FieldEvent.DeployMyMonster);
        PauseManager.ReleaseSoftPause();
	}
}
