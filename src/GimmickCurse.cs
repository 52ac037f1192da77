/*
 * Places a curse gimmick on a cell's background. Spawn configures ReleasableGimmick with a release
 * sound, the curse release count and the Match type, then emits bubbleCount bubbles 0.5 s apart.
 * Initialize must be called with the cell coordinates, because Despawn uses matrixPosition to
 * clear that cell's background gimmick. When the release count reaches zero or below, the destroy
 * direction plays and then calls Despawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Teltetor;

public class GimmickCurse : PoolBehaviour {
	public GameObject prefabEffectRing;
	ReleasableGimmick releasableGimmick;
    public CubePosition matrixPosition;
	EffectCurseSmoke smoke;
	FieldEnemy enemy;
    public System.Action<GimmickCurse> onCompletedDeploy;
    public int bubbleCount = 1;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public override void Spawn (Vector3 localPosition, Transform parent = null)
	{
		base.Spawn(localPosition, parent);

		releasableGimmick = GetComponent<ReleasableGimmick> ();
        releasableGimmick.SetReleaseSE(AudioClips.Find("SE_P_43"));
		// Taken off before it is added, so a pooled instance that is reused holds it once.
		releasableGimmick.onRelease -= OnRelease;
		releasableGimmick.onRelease += OnRelease;
        releasableGimmick.InitializeReleaseCount(GimmickSettings.ReleaseCountCurse);
        releasableGimmick.type = ReleasableGimmick.Type.Match;

        StartCoroutine(CreateBubble());
	}

	IEnumerator CreateBubble(){
        for (int i = 0; i < bubbleCount; i++) {
            // Each bubble is a child of this gimmick at local (-20, 5, -100); with the default
            // bubbleCount of 1 only one is made.
            ObjectPool.EffectCurseBubble.Spawn (new Vector3 (-20, 5, -100),transform);
            yield return new WaitForSeconds (0.5f);
        }
	}

	public void Initialize(int x, int y){
        matrixPosition = new CubePosition(x, y);
        var localPosition = transform.localPosition;
        // The 15-unit drop is applied on each call, so calling Initialize twice moves the sprite
        // down 30 units.
        localPosition.y -= 15;
        transform.localPosition = localPosition;
	}

	public override void Despawn ()
	{
		// The base teardown runs first, then the cell's background gimmick is cleared using the
		// stored position.
		base.Despawn ();
		CubeMatrix.RemoveBackgroundGimmick(matrixPosition.x, matrixPosition.y);
	}

    void OnRelease(int releaseCount) {
        // Counts at or below zero both end the curse, so a count that skips past zero still
        // triggers the destroy direction.
        if (releaseCount <= 0) {
            releasableGimmick.StartDestroyDirection(Despawn, matrixPosition, 0.3f);
        }
    }
}
