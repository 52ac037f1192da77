/*
 * Runs a puzzle gimmick that must be released a set number of times before it goes away.
 * TryRelease counts one release down, reports the remaining count through onRelease and the debug
 * text, and swaps the sprite for that count. It returns true only on the call that brings the
 * count to zero. The caller then starts StartDestroyDirection, which waits, shrinks the sprite,
 * plays effects and sound, and finally invokes the stored callback. StartReleaseDirection plays
 * the smoke, effect and sound without the ring, shrinking or callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ReleasableGimmick : MonoBehaviour {
	public enum Type {
		Match,
		Around,
		None,
	};

	public Type type = Type.Match;
	public System.Action<int> onRelease;

	// Debug
	public tk2dTextMesh textMesh;
	/// <summary>
	/// Write-only: assigning it copies the number into textMesh when one is set.
	/// </summary>
	private int debugReleaseCount {
		set {
			if (textMesh != null) {
				textMesh.text = value.ToString();
			}
		}
	}

	public GameObject prefabDestroyEffect;

    private Dictionary<int, string> spriteDictionary;
    private tk2dSprite sprite;
	private int releaseCount;

	System.Action onCompletedDestroyDirection;
	tk2dExtention extention;
	CubePosition matrixPosition;

    AudioClip releaseSE;
    void Start() {
        // This object's own tk2dSprite, unless one was passed to SetTK2DSprite before Start ran.
        sprite = sprite ?? GetComponent<tk2dSprite>();
    }
    void Update() {
    }
    public void InitializeReleaseCount(int releaseCount) {
        this.releaseCount = releaseCount;
        debugReleaseCount = this.releaseCount;
    }
    public void SetSprites(Dictionary<int, string> spriteDictionary) {
        this.spriteDictionary = spriteDictionary;
    }
    public void SetReleaseSE(AudioClip releaseSE) {
        this.releaseSE = releaseSE;
    }

    /// <summary>
    /// Example with a count of 2: the first call returns false and leaves the count at 1, showing
    /// the sprite keyed 1 if present. The second call returns true at 0. Later calls return false
    /// without invoking onRelease.
    /// </summary>
    public bool TryRelease() {
        if (releaseCount <= 0) {
            return false;
        }

        releaseCount--;

        if (onRelease != null) {
            onRelease(releaseCount);
        }

        debugReleaseCount = releaseCount;

        // At zero no sprite swap happens, since the gimmick is about to be destroyed.
        if (releaseCount <= 0) {
            return true;
        }

        if (spriteDictionary != null && spriteDictionary.ContainsKey(releaseCount)) {
            sprite.SetSprite(spriteDictionary[releaseCount]);
        }
        return false;
    }

    public void StartDestroyDirection(System.Action onCompleted, CubePosition matrixPosition, float delay = 0.3f) {
        onCompletedDestroyDirection = onCompleted;
        this.matrixPosition = matrixPosition;
        StartCoroutine(DestroyDirection(delay));
    }

    public void SetTK2DSprite(tk2dSprite sprite) {
        this.sprite = sprite;
    }

    IEnumerator DestroyDirection(float delay) {
        yield return new WaitForSeconds(delay);

        // Needs a tk2dExtention on the sprite's object; it tweens the x scale to 0 over 0.3
        // seconds.
        extention = sprite.GetComponent<tk2dExtention>();
        extention.LeanTweenScale(sprite.scale.x, 0.0f, 0.3f).setOnComplete(DestroyDirectionAfterScaleOut);
    }

    void DestroyDirectionAfterScaleOut() {
        PuzzleEffect.ShowGimmickRing(matrixPosition);
        PuzzleEffect.ShowGimmickReleaseSmoke(matrixPosition);
        if (prefabDestroyEffect != null) {
			// Release effect
			Vector3 pos = transform.localPosition;
			// Places the effect 200 units lower in z than the gimmick, under the same parent.
			pos.z -= 200.0f;
            Teltetor.Utils.InstantiateGameObject(prefabDestroyEffect, pos, transform.parent);
        }
        // Both coroutines start together, so the sound plays at 0.1 seconds and the callback fires
        // at 0.3 seconds after the shrink ends.
        StartCoroutine(DelayPlaySE());


        StartCoroutine(CompletedDestroyDirection());
    }
    public  void StartReleaseDirection(CubePosition matrixPosition)
    {
        PuzzleEffect.ShowGimmickReleaseSmoke(matrixPosition);
        if (prefabDestroyEffect != null)
        {
            // Release effect
            Vector3 pos = transform.localPosition;
            pos.z -= 200.0f;
            Teltetor.Utils.InstantiateGameObject(prefabDestroyEffect, pos, transform.parent);
        }
        StartCoroutine(DelayPlaySE());
    }
    IEnumerator DelayPlaySE() {
        yield return new WaitForSeconds(0.1f);
        if (releaseSE != null) {
            Audio.PlaySE(releaseSE);
        }
	}
    
	IEnumerator CompletedDestroyDirection() {
		yield return new WaitForSeconds(0.3f);
		// Invokes the callback stored by the latest StartDestroyDirection call.
		if (onCompletedDestroyDirection != null) {
			onCompletedDestroyDirection();
		}
	}
}
