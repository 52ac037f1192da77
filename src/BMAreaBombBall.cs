/*
 * Animated projectile that turns one random inner normal cube into an Area cube. Awake hides it
 * and starts a sprite-cycling coroutine. Start fades it in, spins it, reparents it to the puzzle
 * anchor and tweens it onto the chosen cube; when the tween ends, the per-frame updator switches
 * from Nop to RotateAround. RotateAround spirals the ball toward the cube for 64 frames, then
 * ChangeCube converts the cube, spawns a flash and destroys the ball.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Teltetor;

public class BMAreaBombBall : MonoBehaviour
{
	tk2dSprite sprite;
	tk2dExtention extention;
	CubeNormal targetCube;
	/// <summary>
	/// Per-frame action run by Update: Nop while idle or flying, RotateAround while orbiting.
	/// </summary>
	System.Action updator;
	/// <summary>
	/// Counts orbit frames and also sets how fast RotatePointAroundPivot shrinks the orbit radius.
	/// </summary>
	int frameCounter;
	List<string> spriteNames = new List<string>()
	{
		"BM_bomball_R",
		"BM_bomball_G",
		"BM_bomball_B",
		"BM_bomball_P",
		"BM_bomball_Y",
	};

	void Awake ()
	{
		gameObject.SetLayerRecursively("Puzzle");
		frameCounter = 0;
		updator = Nop;
		sprite = GetComponent<tk2dSprite>();
		StartCoroutine(ChangeSprite());
		extention = gameObject.GetComponent<tk2dExtention>();
		// Scale and alpha start at 0 so Start can tween them up to 1 over 0.1 s.
		extention.SetScale(0);
		extention.SetAlpha(0);
	}

	void Start ()
	{
		extention.LeanTweenScale(0, 1, 0.1f);
		extention.LeanTweenAlpha(0, 1, 0.1f);

		// -1800 degrees about z is five full turns, spread over 2.4 s.
		iTween.RotateAdd(gameObject, iTween.Hash("amount", new Vector3(0, 0, -1800), "time", 2.4f, "easetype", iTween.EaseType.easeInOutQuad));

		gameObject.transform.parent = PuzzleObjects.PuzzleAnchor.transform;

		var pos = gameObject.transform.localPosition;
		pos.z = -600;
		gameObject.transform.localPosition = pos;

		// The target excludes outer cubes. z of -600 and an x offset of 35 place the ball in front
		// of it. The move waits 0.86 s, lasts 0.3 s, and iTween calls OnCompletedMove by name when
		// it finishes.
		targetCube = CubeMatrix.GetRandomNormalCubeExcludeOuterCubes();
		var targetPos = targetCube.matrixPosition.ToLocalPosition();
		targetPos.z = -600;
		targetPos.x += 35;
		iTween.MoveTo(gameObject, iTween.Hash("position", targetPos, "time", 0.3f, "delay", 0.86f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad, "oncomplete", "OnCompletedMove"));
	}	
	
	void Update ()
	{
		updator();
	}

	void Nop()
	{}

	void OnCompletedMove()
	{
		updator = RotateAround;
	}

	void RotateAround()
	{
		// Orbits at 720 degrees per second around the cube. Each frame starts from the current
		// position, so the radius shrinks cumulatively.
		transform.localPosition = RotatePointAroundPivot(transform.localPosition, targetCube.transform.localPosition, Quaternion.Euler(0,0,720 * Time.deltaTime));
		++frameCounter;

		// The updator is reset before ChangeCube so the conversion runs only once.
		if (frameCounter >= 64)
		{
			updator = Nop;
			ChangeCube();
		}
	}

	public Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Quaternion angle) {
		// The divisor grows with frameCounter: 1 on the first orbit frame and about 1.21 on the
		// last (1 + 63/300), so later frames pull the ball in harder.
		Vector3 tempPoint = (point - pivot) / (1f + frameCounter/300f);
		return angle * tempPoint + pivot;
	}

	void ChangeCube()
	{
		targetCube.ForceChangeType(CubeType.Area);
		var effectPrefab = UnityEngine.Resources.Load("BoostMonster/EffectChangeFlash") as UnityEngine.GameObject;
		Utils.InstantiateGameObject(effectPrefab, transform.localPosition, transform.parent);
		Destroy(gameObject);
	}

	IEnumerator ChangeSprite ()
	{
		int index = 0;

		while (true)
		{
			// Post-increment then wrap: index runs 0 to 4 and back to 0, changing the sprite every
			// 0.1 s until the object is destroyed.
			sprite.SetSprite(spriteNames[index++]);
			if (index >= spriteNames.Count)
			{
				index = 0;
			}

			yield return new WaitForSeconds(0.1f);
		}
	}
}
