/*
 * Runs an area effect for a special cube. Once its owning cube is affected, it takes the
 * surrounding cubes in two waves and then recolours itself as an ordinary cube. Awake subscribes
 * Affect to onAffect, and the coroutine unsubscribes it at once, so one trigger runs the sequence
 * once. Each wave locks the cells it takes and sends a Matched event: first the 3×3 block, then
 * the rest of the 5×5 block, and finally the trigger cube's own cell with its new colour. A
 * separate looping coroutine cycles the sprite through three frames.
 */
using System.Collections;
using UnityEngine;

public class CubeSpecialArea : CubeSpecialBase
{
	public int size;

	private tk2dSprite sprite;

	private string spriteName;

	private void Awake()
	{
		base.Awake();
		sprite = GetComponent<tk2dSprite>();
		this.cubeNormal.onAffect += Affect;
	}

	private void Start()
	{
		// A size of 5 or more selects the BombB frame set, and anything smaller selects the Bomb
		// set.
		if (this.size >= 5) {
			spriteName = "BombB";
		}
		else {
			spriteName = "Bomb";
		}
		StartCoroutine("AnimateSprite");
	}

	private new void OnDestroy()
	{
		this.cubeNormal.onAffect -= Affect;
		base.OnDestroy();
		StopCoroutine ("AnimateSprite");
	}

	private IEnumerator AnimateSprite()
	{
		int count = 1;
		// Frames run 1, 2, 3, 1, … every 0.1 s, producing names such as Bomb1. The loop ends once
		// the cube's colour counts as a zombie colour.
		while (true) {
			yield return new WaitForSeconds(0.1f);

			if (this.cubeNormal.color.IsZombie ()) {
				yield break;
			}

			sprite.SetSprite(spriteName + count.ToString());
			count++;
			if (count > 3) {
				count = 1;
			}
		}
	}

	public void Affect(System.Collections.Generic.List<CubeNormal> matchedCubeList)
	{
		// affected stays true until the final wave, and CanRemoveCube refuses any cube whose
		// special component is marked affected.
		this.affected = true;
		CubeManager.AddAffectingSpecialCube(cubeNormal);
		Debug.Log("Affect Start");
		StartCoroutine(AffectCoroutine(matchedCubeList));
	}
	
	private IEnumerator AffectCoroutine(System.Collections.Generic.List<CubeNormal> matchedCubeList)
	{
		Debug.Log("Affect StartCoroutine");
		
		// Unsubscribing first keeps another onAffect during the sequence, about 1.65 s of waits,
		// from starting a second run.
		this.cubeNormal.onAffect -= Affect;
		Audio.PlaySE (AudioClips.Find ("SE_P_20"));
		
		CubeMatrix.Lock(this.cubeNormal.matrixPosition.x,
						this.cubeNormal.matrixPosition.y, true);
		
		PuzzleEffect.ShowTouchEffect (this.cubeNormal.matrixPosition);
		yield return new WaitForSeconds(0.35f);
		
		PuzzleEffect.ShowTouchAreaBomb(this.cubeNormal.matrixPosition);
		yield return new WaitForSeconds(0.65f);

		System.Collections.Generic.List<CubeMatrix.Data> affectCubesIn = new System.Collections.Generic.List<CubeMatrix.Data>();
		int offset = 1;
		int limitY = this.cubeNormal.matrixPosition.y + offset;
		int limitX = this.cubeNormal.matrixPosition.x + offset;
		CubeNormal triggerCube = this.cubeNormal;
		
		// With offset 1 the loops span the 3×3 block around the cube, and CanAffectCube drops
		// cells that are off-board, already matched or not removable.
		for (int y = this.cubeNormal.matrixPosition.y - offset; y <= limitY; y++)
		{
			for (int x = this.cubeNormal.matrixPosition.x - offset; x <= limitX; x++)
			{
				if(!CanAffectCube(x,y,matchedCubeList)) continue;

				CubeMatrix.Data affectCube = CubeMatrix.Get(x,y);
				affectCubesIn.Add(affectCube);
				CubeMatrix.Lock(x, y, true);
				
				if(InGameEnd.isEnd)
				{
					BonusScore bonus = affectCube.cube.gameObject.AddComponent<BonusScore>();
					bonus.triggerCubeType = CubeType.Area;
				}
			}
		}

		PuzzleEventData.Matched eventData = new PuzzleEventData.Matched();
		eventData.triggerCube = triggerCube;
		eventData.cubeList = affectCubesIn;
		eventData.isUserOperation = true;
		eventData.specialCube = true;
		EventChannel.SendNotification(PuzzleEvent.Matched, eventData);
		
		yield return new WaitForSeconds(0.45f);

		System.Collections.Generic.List<CubeMatrix.Data> affectCubesOut = new System.Collections.Generic.List<CubeMatrix.Data>();
		offset = 2;
		limitY = this.cubeNormal.matrixPosition.y + offset;
		limitX = this.cubeNormal.matrixPosition.x + offset;

		for (int y = this.cubeNormal.matrixPosition.y - offset; y <= limitY; y++)
		{
			for (int x = this.cubeNormal.matrixPosition.x - offset; x <= limitX; x++)
			{
				if(!CanAffectCube(x,y,matchedCubeList)) continue;
				
				CubeMatrix.Data affectCube = CubeMatrix.Get(x,y);
				// Offset 2 spans the 5×5 block, and skipping first-wave cells leaves at most the
				// 16-cell outer ring. Example: around (3,3) this covers x and y from 1 to 5, minus
				// the inner block from 2 to 4.
				if(affectCubesIn.Contains(affectCube)) continue;
				affectCubesOut.Add(affectCube);
				CubeMatrix.Lock(x, y, true);

				if(InGameEnd.isEnd)
				{
					BonusScore bonus = affectCube.cube.gameObject.AddComponent<BonusScore>();
					bonus.triggerCubeType = CubeType.Area;
				}
			}
		}

		eventData = new PuzzleEventData.Matched();
		eventData.triggerCube = triggerCube;
		eventData.cubeList = affectCubesOut;
		eventData.isUserOperation = true;
		eventData.specialCube = true;
		EventChannel.SendNotification(PuzzleEvent.Matched, eventData);
		
		yield return new WaitForSeconds(0.2f);
		
		System.Collections.Generic.List<CubeMatrix.Data> triggerList = new System.Collections.Generic.List<CubeMatrix.Data>();
		System.Collections.Generic.List<FieldCharacterColor> colors = EnemyManager.GetColors();
		// If any enemy colours exist, the first one is excluded from the random new colour;
		// otherwise Invalid is passed as the exclusion.
		CubeColor excludeColor = CubeColor.Invalid;
		if(colors.Count > 0)
		{
			excludeColor = (CubeColor)colors[0];
		}
		this.cubeNormal.SetColor(Teltetor.Utils.GetRandomInList<CubeColor>(PuzzleCreator.GetCreateCubeList(),excludeColor));
		
		triggerList.Add(CubeMatrix.Get(this.cubeNormal.matrixPosition.x, this.cubeNormal.matrixPosition.y));
		eventData = new PuzzleEventData.Matched();
		eventData.triggerCube = triggerCube;
		eventData.cubeList = triggerList;
		eventData.isUserOperation = true;
		eventData.specialCube = true;

		// affected is cleared before the last Matched event is sent, so whatever that event
		// triggers already sees this cube as not affected.
		this.affected = false;

		EventChannel.SendNotification(PuzzleEvent.Matched, eventData);

		if(InGameEnd.isEnd)
		{
			LastBonus.AddSpecialCubeBonus(cubeNormal);
		}
	}
}
