/*
 * A board piece that runs its own life cycle, from spawning through falling, swapping and matching
 * to removal. Spawn resets the per-life state, wires input and event-channel handlers and
 * registers the piece with CubeManager; Despawn reverses this and reports the removal through
 * onRemoved. DecideAction reads CubeMatrix cell flags and picks the first drop, a straight fall, a
 * diagonal slip or a check of the piece above. A fall moves one row per tween through Fall,
 * FallNext and OnCompletedFall until the cell at currentPosition holds this piece, and
 * CompleteFall then settles it. Swaps use Move, Undo and Exchanged, and withinExchange defers any
 * fall until the swap ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CubeNormal : CubeBase {
	/// <summary>
	/// Spawn sets this to 1, and RankUp raises it up to PuzzleSettings.CubeLevelMax.
	/// </summary>
	public int level = 0;
	/// <summary>
	/// True from Move until Exchanged or CompleteUndo; while it is set, Move ignores new calls and
	/// Fall defers itself.
	/// </summary>
	public bool withinExchange { get; protected set; }
	/// <summary>
	/// Set when a fall or slip starts and cleared by CompleteFall; while it is set, Match and
	/// DecideAction refuse and Despawn exits early.
	/// </summary>
	public bool withinFall { get; protected set; }
	public bool withinSlip { get; protected set; }
	public bool matched { get; protected set; }
	/// <summary>
	/// Set by ChangeMonsterCube; makes CanRemoveBySpecialCube return false.
	/// </summary>
	public bool destroyTouchOnly{get;protected set;}
	public bool disableMatchEffect = false;
	public GameObject matchEffect;
	public EffectHint hintEffect;
	public CubeSpecialBase specialCubeComponent { get; protected set; }
	/// <summary>
	/// True from Spawn until the first fall tween completes; DecideAction uses it to drop the piece
	/// without checking the cell below.
	/// </summary>
	public bool initialFall { get; protected set; }
	/// <summary>
	/// Match stores the color here before MatchAndChangeType sets color to Invalid.
	/// </summary>
	public CubeColor colorBackup { get; protected set; }
	public bool isZombie { get; protected set; }

	/// <summary>
	/// Invoked with this piece when it settles in CompleteFall and again on Despawn, which then
	/// clears it.
	/// </summary>
	public System.Action<CubeBase> onCompletedFall;
	public System.Action<CubeBase> onStable;
	/// <summary>
	/// Set by Match when a dontDestroy piece is converted instead of removed; Spawn clears it.
	/// </summary>
	public bool dontDestroyAndDeploy;
	public int createId;

	/// <summary>
	/// Stored by Move, then invoked once and cleared by CompleteMove.
	/// </summary>
	protected System.Action onCompleteMove;
	protected InputReceiver inputReceiver;
	protected InputCubeMove inputMove;

	protected CubePosition positionMoveTo;
	protected CubePosition positionMoveFrom;
	public CubePosition reservePosition;
	protected CubePosition fallPosition;

	protected tk2dSprite sprite;
	protected tk2dExtention extention;

	public CubeReleaseGimmick releaseGimmick;
	protected bool isDebug = false;
	/// <summary>
	/// Run by Exchanged and CompleteUndo; Fall stores FallAfterExchange here so a fall requested
	/// during a swap starts when the swap ends.
	/// </summary>
	protected System.Action onCompleteExchange;
	/// <summary>
	/// Set through EnableJailCellChild; while it is set, the piece ignores
	/// OnCompletedMoveGimmickDeath.
	/// </summary>
	private bool gimmickChild = false;
	/// <summary>
	/// Local position captured when landing starts; the bounce offsets are measured from it.
	/// </summary>
	private Vector3 originalPosition;

	private System.Action<List<CubeNormal>> affectHandler;
	private System.Action<CubeNormal,CubeColor,int,CubePosition> removedHandler;

    /// <summary>
    /// Handlers added here are run by Affect and dropped on Despawn.
    /// </summary>
    public event System.Action<List<CubeNormal>> onAffect
    {
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Synchronized )]
        add
        {
            this.affectHandler += value;
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Synchronized )]
        remove
        {
            this.affectHandler -= value;
        }
    }

    /// <summary>
    /// Handlers get the piece, its color, a score and its matrix position once on Despawn and are
    /// then cleared; Spawn also clears them.
    /// </summary>
    public event System.Action<CubeNormal,CubeColor,int,CubePosition> onRemoved
    {
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Synchronized )]
        add
        {
            this.removedHandler += value;
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Synchronized )]
        remove
        {
            this.removedHandler -= value;
        }
    }

	private void Awake () {
		base.Awake();
	}

	private void Start () {
	}
	
	private void OnDestroy() {

	}

	/// <summary>
	/// Component lookups use ?? so each is fetched once and kept across spawns, while flags, color,
	/// scale, rotation and layer are reset on every call.
	/// </summary>
	public override void Spawn( Vector3 localPosition, Transform parent = null ) {
		base.Spawn ( localPosition, parent );

        this.matrixType = CubeMatrix.Type.Normal;

		this.level = 1;

		this.destroyTouchOnly = false;

		this.extention = this.extention ?? GetComponent<tk2dExtention>();

		dontDestroyAndDeploy = false;

		this.inputReceiver = this.inputReceiver ?? this.GetComponent<InputReceiver>();

		this.specialCubeComponent = null;
		this.sprite = this.sprite ?? this.GetComponent < tk2dSprite >();
		this.inputMove = this.inputMove ?? this.GetComponent < InputCubeMove >();
		this.gimmickChild = false;
		if ( this.inputMove != null ) {
			// Taken off before it is added, so a piece reused from the pool holds it once.
			this.inputMove.onMove -= this.OnReceiveMoveEvent;
			this.inputMove.onMove += this.OnReceiveMoveEvent;
		}
		this.withinSlip = false;
		this.withinExchange = false;
		matched = false;
		// Full white undoes any gray-out left from an earlier use.
		this.sprite.color = new Color ( 1f, 1f, 1f, 1f );

		this.removedHandler = null;
		this.isDestroy = false;
		this.releaseGimmick = this.releaseGimmick ?? this.GetComponent<CubeReleaseGimmick>();
		if(matchEffect != null)
		{
			matchEffect.SetActive(false);
		}
		this.disableMatchEffect = false;
		this.transform.localScale = new Vector3 ( 1f, 1f, 1f );
		this.transform.localRotation = Quaternion.Euler ( 0f, 0f, 0f );
		this.gameObject.layer = LayerMask.NameToLayer ( "Puzzle" );

		// These subscriptions are removed in Despawn; each += must be balanced by a -= there, or
		// the handlers run more than once per event.
		EventChannel.inGameEventReceiver += this.ReceiveInGameEvent;
		EventChannel.puzzleEventReceiver += this.ReceivePuzzleEvent;

		this.EnableMove ( true );
		// The input lock follows the global break state, so a piece spawned during a break starts
		// locked.
		if ( BreakManager.isBreak ) {
			SetWithInBreak ( true );
		} else {
			SetWithInBreak ( false );
		}

		// With initialFall set, the first DecideAction takes the drop path without looking at the
		// cell below.
		this.initialFall = true;
		this.gameObject.AddComponent < ClippingCube >();

        CubeManager.Add ( this );
	}

	/// <summary>
	/// Unregisters from CubeManager and both event channels first, so a removed piece stops
	/// reacting to broadcasts.
	/// </summary>
	public override void Despawn()
	{
		CubeManager.Remove ( this );
		EventChannel.inGameEventReceiver -= this.ReceiveInGameEvent;
		EventChannel.puzzleEventReceiver -= this.ReceivePuzzleEvent;

		this.isDestroy = true;
		if ( specialCubeComponent != null ) {
			GameObject.Destroy ( specialCubeComponent );
		}
		Trace ( "Destroy:" + id );
		// A piece still falling is not torn down: after logging, the method returns before the
		// handlers, the resets and base.Despawn.
		if ( this.withinFall ) {
			Debug.LogError ( "invalid destroy:" + id );
			return;
		}
		if ( this.removedHandler != null ) {
			// The score is 0 during play; once InGameEnd.isEnd is set, it comes from a BonusScore
			// component, which is added if missing.
			int point = 0;
			if ( InGameEnd.isEnd ) {
				var bonus = GetComponent < BonusScore > () ?? gameObject.AddComponent < BonusScore > ();
				point = bonus.Get ();
			}
			this.removedHandler ( this, this.color, point, this.matrixPosition );
		    this.removedHandler = null;
		}
		// onCompletedFall fires on removal as well as on landing, then it is cleared along with
		// the affect handlers.
		this.onCompletedFall.Call ( this );
		this.onCompletedFall = null;

		this.affectHandler = null;

		// Scale and alpha go back to 1 so that later code meets a piece at full size.
		this.extention.SetScale (1f);
		this.extention.SetAlpha (1f);
		base.Despawn ();
	}

	/// <summary>
	/// Maps game phases to the input lock and gray-out. Start unlocks input only outside a
	/// tutorial, and EndTutorial unlocks it only when the turn state is UserInput.
	/// </summary>
	public virtual void ReceiveInGameEvent( InGameEvent eventId, object eventData ) {
		switch ( eventId ) {
		case InGameEvent.Start:
			if(!Tutorial.IsActive)
			{
				this.EnableInput ( true );
			}
			break;
		case InGameEvent.End:
		case InGameEvent.UserWin:
		case InGameEvent.UserLose:
		    this.EnableInput(false);
		    break;
        case InGameEvent.StageCompleteDirectionPhase1:
            this.EnableInput(false);
		    // Clearing withinFall here means a later Despawn no longer takes its early exit for a
		    // piece caught mid-fall.
		    this.withinFall = false;
		    break;
		case InGameEvent.BoostMonsterDirectionStart:
		    this.EnableInput ( false );
		    this.EnableGrayOut ( true );
		    break;
		case InGameEvent.BoostMonsterDirectionEnd:
		    this.EnableInput ( true );
		    this.EnableGrayOut ( false );
		    break;
		case InGameEvent.UserInputStart:
		    this.EnableGrayOut ( false );
		    break;
		case InGameEvent.LastBonusStart:
		    this.EnableGrayOut ( false );
		    break;
		case InGameEvent.StartTutorial:
			this.EnableInput(false);
		    break;
		case InGameEvent.EndTutorial:
			if(TurnManager.GetState() == TurnManager.State.UserInput)
			{	
				this.EnableInput(true);
			}
		    break;
		}	
	}

	/// <summary>
	/// Break events toggle the input lock, and tutorial events unlock only chosen pieces.
	/// OnCompletedMoveGimmickDeath makes every piece that is not a gimmick child re-run
	/// DecideAction.
	/// </summary>
	public virtual void ReceivePuzzleEvent( PuzzleEvent eventId, object eventData ) {
		switch ( eventId ) {
		case PuzzleEvent.BreakStart:
			SetWithInBreak ( true );
			break;
		case PuzzleEvent.BreakEnd:
			SetWithInBreak ( false );
			// In a tutorial, input stays locked after a break; only EnableInputByTutorial unlocks
			// the listed pieces.
			if(Tutorial.IsActive){
				this.EnableInput(false);
			}
			break;
		case PuzzleEvent.GrayOut:
			EnableGrayOut ( true );
			break;
		case PuzzleEvent.EnableInputByTutorial:
			// eventData is read as a CubePosition array, and input is enabled only if this piece's
			// matrixPosition equals one of its entries.
			var swapCubePositionArray = eventData as CubePosition[] ;
			if(this.matrixPosition == null)
			{
				break;
			}
			foreach (var item in swapCubePositionArray) 
			{
				if(this.matrixPosition.Equals(item))
				{
					this.EnableInput(true);
					break;
				}
			}

			break;
		case PuzzleEvent.OnCompletedMoveGimmickDeath:
			if(this.gimmickChild){
				return;
			}
			this.DecideAction();
			break;
		}
	}

	public void InitialFall(){
		this.Fall();
	}

	/// <summary>
	/// Writes the same isLock flag as EnableInput, so the later of the two calls decides the lock.
	/// </summary>
	public void SetWithInBreak( bool isBreak ) {
		if ( this.inputReceiver == null ) {
			return;
		}
		this.inputReceiver.isLock = isBreak;
	}
	
	public void EnableGrayOut( bool enable ) {
		if ( enable ) {
			// Half brightness on RGB with alpha unchanged; false restores full white.
			this.sprite.color = new Color ( 0.5f, 0.5f, 0.5f, 1f );
		} else {
			this.sprite.color = new Color ( 1f, 1f, 1f, 1f );
		}
	} 

	public void EnableInput( bool enable ) {
		if ( this.inputReceiver == null ) {
			return;
		}
		this.inputReceiver.isLock = !enable;
	}

	/// <summary>
	/// Enabling pushes the piece 10 units along z, disables its collider, clears its fall flags and
	/// removes it from CubeManager. Disabling sets z to 0, not back to the earlier value, and
	/// re-registers the piece.
	/// </summary>
	public void EnableJailCellChild( bool enable ) {
		var collider = this.GetComponent < BoxCollider2D > ();
		this.gimmickChild = enable;
		if ( enable ) {
			this.initialFall = false;
			this.withinFall = false;
			this.withinSlip = false;
			var pos = this.transform.localPosition;
			pos.z += 10;
			this.transform.localPosition = pos;
			collider.enabled = false;
			CubeManager.Remove ( this );
		} else {
			var pos = this.transform.localPosition;
			pos.z = 0;
			this.transform.localPosition = pos;
			collider.enabled = true;
			CubeManager.Add ( this );
		}
	}

	/// <summary>
	/// Logs identity and positions, plus the matched, locked and removed flags of the CubeMatrix
	/// cell at matrixPosition.
	/// </summary>
	public void DumpStatus() {
		var log = string.Empty;
		log += "id:" + this.id + "\n";
		log += "createId:" + this.createId + "\n";
		log += "withinExchange:" + this.withinExchange + "\n";
		log += "matrixPosition: x:" + this.matrixPosition.x + " y:" + this.matrixPosition.y + "\n";
		log += "currentPosition: x:" + this.currentPosition.x + " y:" + this.currentPosition.y + "\n";
		var matrixData = CubeMatrix.Get ( this.matrixPosition.x, this.matrixPosition.y );
		log += "matched=" + matrixData.matched + "\n";
		log += "locked" + matrixData.locked + "\n";
		log += "removed" + matrixData.removed + "\n";
		Debug.Log ( log );
	}

	public void EnableMove( bool enable ) {
		if ( this.inputMove == null ) {
			return;
		}
		if ( enable ) {
			this.inputMove.Enable ();
		} else {
			this.inputMove.Disable ();
		}
	}

	/// <summary>
	/// False while falling or swapping, and always false for Gimmick-type pieces.
	/// </summary>
	public bool CanMove() {
		 if(this.withinFall || this.withinExchange || this.type == CubeType.Gimmick) {
		 	Debug.Log ( "fall:" + this.withinFall + " withinExchange:" + this.withinExchange);
		 	return false;
		 }
		 return true;
	}

	/// <summary>
	/// False for touch-only pieces, for pieces already matched and for pieces flagged dontDestroy.
	/// </summary>
	public bool CanRemoveBySpecialCube() {
		if(this.destroyTouchOnly || this.matched || this.dontDestroy){
			return false;
		}
		return true;
	}

	public void ShowHint()
	{
		hintEffect.Show();
	}

	/// <summary>
	/// The sprite comes from the color's texture name, and isZombie follows the color. The Princess
	/// color also adds a CubePrincess component.
	/// </summary>
	public virtual void SetSprite( CubeColor color, int level = 1 ) {
		var spriteName = color.ToTextureName ();
		this.sprite.SetSprite ( spriteName );
		this.color = color;
		this.level = level;

		if ( this.color.IsZombie () ) {
			this.isZombie = true;
		} else {
			this.isZombie = false;
		}
		if ( this.color == CubeColor.Princess ) {
			this.gameObject.AddComponent < CubePrincess > ();
		}

	}

    public void SetSpriteBySpriteName ( string spriteName ) {
		this.sprite.SetSprite ( spriteName );
    }
	
	/// <summary>
	/// Stops at the cap; for example, with a cap of 3, a piece at level 3 stays at 3.
	/// </summary>
	public void RankUp() {
		if ( this.level >= PuzzleSettings.CubeLevelMax ) {
			return;
		}
		this.level++;
	}

	/// <summary>
	/// Does not move the piece. It works out the neighboring cell, for example (2,5) plus a +1 x
	/// step gives (3,5), ignores targets off the board, and broadcasts a PuzzleEvent.Move carrying
	/// from and to.
	/// </summary>
	public void OnReceiveMoveEvent( PuzzleDirection direction ) {
		int sideX = this.matrixPosition.x + direction.GetMoveValueIntX ();
		int sideY = this.matrixPosition.y + direction.GetMoveValueIntY ();
		if ( !CubeMatrix.IsValidRange ( sideX, sideY ) ) {
			return;
		}
		var move = new PuzzleEventData.Move ();
		move.direction = direction;
		move.from = this.matrixPosition;
		move.to = new CubePosition( sideX, sideY );
		EventChannel.SendNotification ( PuzzleEvent.Move, move );
	}

	public void Move( CubePosition moveTo, Action onComplete ) {
		if ( this.withinExchange ) {
			return;
		}
		this.withinExchange = true;
		// The origin is copied, not referenced, so Undo can still tween back after matrixPosition
		// changes.
		this.positionMoveFrom = new CubePosition(this.matrixPosition);
		this.positionMoveTo = moveTo;
		this.onCompleteMove = onComplete;
		var move = this.GetComponent < TweenMoveCube >();
		// withinExchange stays set after the tween; only Exchanged or CompleteUndo clears it.
		move.Move ( CubeMatrix.ConvertCubePositionToVector3 ( this.positionMoveTo ), this.CompleteMove );
	}

	/// <summary>
	/// Tweens back to the origin saved by Move; CompleteUndo then ends the swap.
	/// </summary>
	public void Undo() {
		var move = this.GetComponent < TweenMoveCube >();
		move.Undo ( CubeMatrix.ConvertCubePositionToVector3 ( this.positionMoveFrom ), this.CompleteUndo );
	}

	/// <summary>
	/// Ends the swap and runs any deferred work, such as a fall queued by Fall during the swap.
	/// </summary>
	public void Exchanged() {
		this.withinExchange = false;
		this.Trace ( "exchanged:" + this.id );
		if ( this.onCompleteExchange != null ) {
			this.onCompleteExchange ();
		}
	}

	public void CompleteMove() {
		Trace ( "complete move:" + this.id );
		if ( this.onCompleteMove != null ) {
			this.onCompleteMove ();
			this.onCompleteMove = null;
		}
	}

	public void CompleteUndo() {
		Trace ( "complete undo:" + this.id );
		this.withinExchange = false;
		if ( this.onCompleteExchange != null ) {
			this.onCompleteExchange ();
		}
	}

	/// <summary>
	/// Clears the cell and despawns at once, with no scale-out; the match effect shows unless
	/// disableMatchEffect is set.
	/// </summary>
	public void RemoveSpecialCube() {
		CubeMatrix.Remove ( this.matrixPosition.x, this.matrixPosition.y );
		if(disableMatchEffect == false)
		{
			matchEffect.SetActive(true);
		}
		this.Despawn();
	}

	/// <summary>
	/// Returns false if the piece is already matched, is falling (unless its special component is
	/// affected), or the cell no longer holds it. A dontDestroy piece is converted into a special
	/// piece and stays; otherwise the cell is cleared and the piece scales out.
	/// </summary>
	public virtual bool Match( List<CubeNormal> matchedCubeList, float delay = 0f ) {
		Trace ( "Match:" + this.id );
		if ( this.matched ) {
			Debug.LogWarning ( "Match: already Matched" );
			return false;
		}
		if ( this.specialCubeComponent != null && this.specialCubeComponent.affected ) {
			Debug.Log ( "affected" );
		} else if ( this.withinFall ) {
			Debug.Log ( "Invalid match process:withinFall" );
			return false;
		}
		if ( dontDestroy ) {
			this.colorBackup = this.color;
			this.MatchAndChangeType ();
			dontDestroy = false;
			dontDestroyAndDeploy = true;
			return true;
		}
		var matrixData = CubeMatrix.Get ( this.matrixPosition.x, this.matrixPosition.y );
		// A different id in the cell means matrixPosition no longer points at this piece, so the
		// match is refused.
		if ( matrixData.cube.id != this.id ) {
			Debug.Log ( "position:" + this.matrixPosition );
			Debug.Log ( "this.id" + this.id );
			Debug.Log ( "matrixData.cube.id" + matrixData.cube.id );
			Debug.LogError ( "unmatch!!" );
			return false;
		}
		sprite.color = new Color ( 1f, 1f, 1f, 1f );
		this.matched = true;
		CubeMatrix.Remove ( this.matrixPosition.x, this.matrixPosition.y );
		ScaleOut ( delay );
		return true;
	}

	/// <summary>
	/// The shrink takes 0.3 s after the delay, and PreDespawn waits the same 0.3 s plus the delay.
	/// For example, with a delay of 0.1 the effect shows at 0.4 s and the piece despawns at 0.65 s.
	/// </summary>
	public void ScaleOut( float delay ) {
		this.extention.LeanTweenScale ( 1f, 0f, 0.3f ).setDelay ( delay );
		StartCoroutine ( this.PreDespawn ( delay ) );
	}

	public IEnumerator PreDespawn( float delay ) {
		yield return new WaitForSeconds ( 0.3f + delay );
		if(disableMatchEffect == false)
		{
			matchEffect.SetActive(true);
		}
		yield return new WaitForSeconds ( 0.25f );
		this.Despawn();
	}

	/// <summary>
	/// Tilts 15° and grows to 1.2 over 0.2 s; when the scale tween completes, MoveSpline runs the
	/// spline and despawns at its end.
	/// </summary>
	public void PreMoveSpline( float delay ) {
		LeanTween.rotateZ ( this.gameObject, 15f, 0.2f ).setDelay ( delay );
		this.extention.LeanTweenScale ( 1f, 1.2f, 0.2f )
		.setOnComplete ( this.MoveSpline )
		.setDelay ( delay );
	}

	public void MoveSpline() {
		var spline = this.GetComponent < TweenSpline >();
		spline.StartMoveSpline ( this.Despawn );
	}
	
	public void ForceChangeType( CubeType type ) {
		this.type = type;
		this.MatchAndChangeType();
	}

    public void ForceChangeColor ( CubeColor color ) {
        SetSprite ( color, 1 );
    }

	/// <summary>
	/// Destroys any existing special component, clears the color and zombie flag, then adds the
	/// component for the current type with a sound. Area pieces get size 5. Types outside these
	/// five cases get no component but still lose their color.
	/// </summary>
	public void MatchAndChangeType() {
		dontDestroy = false;

		if ( specialCubeComponent != null ) {
			GameObject.Destroy ( specialCubeComponent );
		}
		this.color = CubeColor.Invalid;
		this.isZombie = false;
		switch ( this.type ) {
		case CubeType.Cross:
			Audio.PlaySE ( AudioClips.Find ( "SE_P_16" ) );
			this.specialCubeComponent = this.gameObject.AddComponent < CubeSpecialCross > ();
			break;
		case CubeType.Horizontal:
			Audio.PlaySE ( AudioClips.Find ( "SE_P_16" ) );
			this.specialCubeComponent = this.gameObject.AddComponent < CubeSpecialHorizontal > ();
			break;
		case CubeType.Vertical:
			Audio.PlaySE ( AudioClips.Find ( "SE_P_16" ) );
			this.specialCubeComponent = this.gameObject.AddComponent < CubeSpecialVertical > ();
			break;
		case CubeType.Color:
			Audio.PlaySE ( AudioClips.Find ( "SE_P_18" ) );
			this.color = CubeColor.Invalid;
			this.specialCubeComponent = this.gameObject.AddComponent < CubeSpecialColor > ();
			break;
		case CubeType.Area:
			Audio.PlaySE ( AudioClips.Find ( "SE_P_16" ) );
			this.specialCubeComponent = this.gameObject.AddComponent < CubeSpecialArea > ();
			var areaCube = this.specialCubeComponent as CubeSpecialArea;
			areaCube.size = 5;
			break;
		}
	}

	/// <summary>
	/// Sets destroyTouchOnly, so CanRemoveBySpecialCube refuses this piece from now on.
	/// </summary>
	public void ChangeMonsterCube() {
		Audio.PlaySE( AudioClips.Find ( "SE_P_16" ));
		this.specialCubeComponent = this.gameObject.AddComponent < CubeSpecialMonster > ();
		this.color = CubeColor.Invalid;
		this.dontDestroy = false;
		this.destroyTouchOnly = true;
	}

	/// <summary>
	/// Returns whether any onAffect handler was present to receive the list.
	/// </summary>
	public bool Affect( List<CubeNormal> matchedCubeList = null ) {
		if ( this.affectHandler != null ) {
			this.affectHandler ( matchedCubeList );
			return true;
		}
		return false;
	}

	/// <summary>
	/// Order matters. Falling or matched pieces and locked or settled cells are skipped. The first
	/// drop comes next, then a straight fall, then a diagonal slip, and otherwise the piece above
	/// is checked.
	/// </summary>
	public override void DecideAction() {
		if ( this.withinFall ) {
			return;
		}
		if ( this.matched ) {
			return;
		}
		var matrixData = CubeMatrix.Get ( this.matrixPosition.x, this.matrixPosition.y );
		if ( matrixData.locked || matrixData.settled ) {
			return;
		}
		if ( this.initialFall ) {
			this.InitialFall();
			return;
		}

		if ( this.CheckFall () ) {
			this.StartFall ();
			return;
		}
		int slipValue = this.GetSlipValue ();
		if ( slipValue != 0 ) {
			this.StartSlip ( slipValue );
			return;
		}
		this.CheckUpperCube();
	}

	/// <summary>
	/// True when the cell directly below is removed and neither settled nor locked; the bottom row
	/// never falls.
	/// </summary>
	bool CheckFall() {
		if ( this.matrixPosition.y == 0 ) {
			return false;
		}
		var matrixData = CubeMatrix.Get ( this.matrixPosition.x, this.matrixPosition.y - 1 );
		if ( matrixData != null && matrixData.removed && !matrixData.settled && !matrixData.locked ) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Slips only when the cell below is occupied and its piece is not slipping. The right side is
	/// tried before the left: a side qualifies if its cell is settled or no falling piece is around
	/// it, and the diagonal cell below is removed. For example, at (3,4) it checks (4,4) and (4,3),
	/// then (2,4) and (2,3).
	/// </summary>
	int GetSlipValue() {
		if ( this.matrixPosition.y == 0 ) {
			return 0;
		}
		int checkX;
		var matrixData = CubeMatrix.Get ( this.matrixPosition.x, this.matrixPosition.y - 1 );
		if ( matrixData != null && matrixData.removed ) {
			return 0;
		}
		if ( matrixData != null ) {
			var cube = matrixData.cube as CubeNormal;
			if ( cube != null && cube.withinSlip ) {
				return 0;
			}
		}

		//right check
		checkX = this.matrixPosition.x + 1;
		matrixData = CubeMatrix.Get ( checkX, this.matrixPosition.y );
		var slipCell = CubeMatrix.Get ( checkX, this.matrixPosition.y - 1 );
		if ( ( ( matrixData != null && matrixData.settled ) || !CubeMatrix.ExistsFallCubeAround ( checkX, this.matrixPosition.y ) ) ) {
			if ( slipCell != null && slipCell.removed ) {
				return 1;
			}
		}
		//left check
		checkX = this.matrixPosition.x - 1;
		matrixData = CubeMatrix.Get ( checkX, this.matrixPosition.y );
		slipCell = CubeMatrix.Get ( checkX, this.matrixPosition.y - 1 );
		if ( ( ( matrixData != null && matrixData.settled ) || !CubeMatrix.ExistsFallCubeAround ( checkX, this.matrixPosition.y ) ) ) {
			if ( slipCell != null && slipCell.removed ) {
				return -1;
			}
		}
		return 0;
	}

	/// <summary>
	/// The landing cell is reserved before the tween starts, and the vacated cell is cleared; the
	/// refill check runs 0.02 s later in DelayRemove.
	/// </summary>
	void StartFall() {
		var fallToY = this.FindFallPosition ();
		var removePosition = new CubePosition ( this.matrixPosition );
		CubeMatrix.Remove ( removePosition.x, removePosition.y );
		CubeMatrix.Set ( this.matrixPosition.x, fallToY, this, true );
		StartCoroutine ( this.DelayRemove ( removePosition ) );
		
		this.Fall ();
	}

	/// <summary>
	/// Scans down from the row below until it finds an occupied cell and lands just above it. For
	/// example, from y=5 with rows 4 and 3 removed and row 2 occupied, it returns 3. If every row
	/// below is removed, the loop ends at -1 and the result is 0.
	/// </summary>
	int FindFallPosition() {
		int fallPosition = this.matrixPosition.y - 1;
		if ( fallPosition <= 0 ) {
			return 0;
		}
		for ( ;fallPosition >= 0; fallPosition-- ) {
			var matrixData = CubeMatrix.Get ( this.matrixPosition.x, fallPosition );
			if ( !matrixData.removed ) {
				break;
			}
		}
		return fallPosition + 1;
	}

	/// <summary>
	/// Refills the column if the vacated cell is the top cell, or if the scan up from the row above
	/// this piece's matrixPosition meets only removed cells before a top cell. It then broadcasts
	/// Fall with the column x.
	/// </summary>
	IEnumerator DelayRemove( CubePosition removePosition ) {
		yield return new WaitForSeconds(0.02f);
		var createNewCube = false;
		var matrixData = CubeMatrix.Get ( removePosition.x, removePosition.y );
		if(matrixData.top)
		{
			 createNewCube = true;
		}
		else{
			for ( var y = this.matrixPosition.y + 1 ; y < PuzzleSettings.CountRow; y++ ) {
				var checkData = CubeMatrix.Get ( removePosition.x, y );
				if ( checkData != null && !checkData.removed ) {
					break;
				}
				if ( checkData != null && checkData.top ) {
					createNewCube = true;
					break;
				}
			}
		}
		if ( createNewCube ) {
			PuzzleCreator.CreateNewCubes ( removePosition.x );
		}
		EventChannel.SendNotification ( PuzzleEvent.Fall, this.matrixPosition.x );
	}

	public void FallAfterExchange() {
		this.Fall ();
		this.onCompleteExchange = null;
	}

	/// <summary>
	/// Advances one row. A matched piece completes at once, a swapping piece queues itself on
	/// onCompleteExchange, a piece already falling is ignored, and an inactive piece completes
	/// unless this is its first drop.
	/// </summary>
	public void Fall() {
		if ( this.matched ) {
			Trace ( "Fall: allready Matched Cube" );
			this.CompleteFall ();
			return;
		}
		if ( this.withinExchange ) {
			this.onCompleteExchange = this.FallAfterExchange;
			return;
		}
		if ( withinFall ) {
			return;
		}
		// Unity's overloaded == treats a destroyed object as null.
		if ( this.gameObject == null ) {
			this.CompleteFall ();
			return;
		}

		if ( !initialFall ) {
			if ( !this.gameObject.activeSelf ) {
				this.CompleteFall ();
				return;
			}
		}

		if ( this.isDebug && !CubeMatrix.IsExistCube ( this.id, this.matrixPosition.x ) ) {
			Debug.LogError ( "Fall:not found my fall position:" + this.id );
		}
		Trace ( "Fall Start:" + this.id );

		this.StopLandingMotion();
		this.withinFall = true;
		CubeFallManager.Add ( this );
		// currentPosition is the visual row, walked down one step per tween; the reserved target
		// cell is set separately.
		this.currentPosition.y--;
		var move = GetComponent < TweenMoveCube >();
		move.Fall ( CubeMatrix.ConvertCubePositionToVector3 ( this.currentPosition ), this.OnCompletedFall );
	}

	/// <summary>
	/// Continues a fall already registered with CubeFallManager and stops once the row drops below
	/// 0.
	/// </summary>
	public void FallNext() {
		if ( this.matched ) {
			Debug.Log ( "FallNext: allready Matched Cube" );
			this.CompleteFall ();
			return;
		}
		if ( !gameObject.activeSelf ) {
			this.CompleteFall ();
			return;
		}
		if ( this.isDebug && !CubeMatrix.IsExistCube ( this.id, this.matrixPosition.x ) ) {
			Debug.LogError ( "FallNext:not found my fall position:" + this.id );
		}
		this.withinFall = true;
		this.currentPosition.y--;
		if ( this.currentPosition.y < 0 ) {
			this.CompleteFall ();
			return;
		}
		var move = GetComponent < TweenMoveCube >();
		move.Fall ( CubeMatrix.ConvertCubePositionToVector3 ( this.currentPosition ), this.OnCompletedFall );
	}

	/// <summary>
	/// Keeps stepping until the cell at currentPosition holds this piece. A position off the board
	/// keeps stepping unless y is 0. On arrival it plays the landing sound and hands over to
	/// SendFallComplete.
	/// </summary>
	public void OnCompletedFall() {
		this.initialFall = false;
		if ( this.currentPosition.IsValidPosition() ) {
			var matrixData = CubeMatrix.Get ( this.currentPosition.x, this.currentPosition.y );
			if ( matrixData.cube != this ) {
				this.FallNext();
			} else {

				this.SendFallComplete();
				Audio.PlaySE ( AudioClips.Find ( "SE_P_02" ) );
			}
		} else if ( this.currentPosition.y != 0 ) {
			this.FallNext();
		} else { 
			this.SendFallComplete();
			Audio.PlaySE ( AudioClips.Find ( "SE_P_02" ) );
		}
	}

	/// <summary>
	/// Moves one row down and slipValue columns sideways, reserving the new cell at once. The old
	/// cell stays occupied until OnCompletedSlip clears removeSlipPosition, and the piece tilts
	/// toward the slip.
	/// </summary>
	public void StartSlip( int slipValue ) {
		if ( this.matched ) {
			Trace ( "Fall: allready Matched Cube" );
			this.CompleteFall ();
			return;
		}
		this.StopLandingMotion ();
		Trace ( "StartSlip:" + this.id );
		CubeFallManager.Add ( this );
		this.withinFall = true;
		this.withinSlip = true;
		this.currentPosition.y--;
		this.currentPosition.x += slipValue;
		this.removeSlipPosition = new CubePosition ( this.matrixPosition );
		CubeMatrix.Set ( this.currentPosition.x,this.currentPosition.y, this, true );
		var move = this.GetComponent < TweenMoveCube > ();
		move.Slip ( CubeMatrix.ConvertCubePositionToVector3 ( this.currentPosition ), this.OnCompletedSlip );
		this.SlipMotion ( slipValue );
	}

	CubePosition removeSlipPosition;

	/// <summary>
	/// Frees the old cell and runs the same column-refill scan as DelayRemove. It then chains
	/// another slip or completes, and always broadcasts Fall with null data.
	/// </summary>
	public void OnCompletedSlip() {
		this.withinSlip = false;
		CubeMatrix.Remove ( this.removeSlipPosition.x, this.removeSlipPosition.y );
		var createNewCube = false;
		for ( var y = this.removeSlipPosition.y + 1 ; y < PuzzleSettings.CountRow; y++ ) {
			var checkData = CubeMatrix.Get ( this.removeSlipPosition.x, y );
			if ( checkData != null && !checkData.removed ) {
				break;
			}
			if ( checkData != null && checkData.top ) {
				createNewCube = true;
				break;
			}
		}
		if ( createNewCube ) {
			PuzzleCreator.CreateNewCubes ( removeSlipPosition.x );
		}

		int slipValue = this.GetSlipValue ();
		if ( slipValue != 0 ) {
			this.StartSlip ( slipValue );
		} else {
			this.CompleteFall ();
		}
		EventChannel.SendNotification ( PuzzleEvent.Fall, null );
	}

	public void SendFallComplete() {
		int slipValue = this.GetSlipValue ();
		if ( slipValue != 0 ) {
			this.StartSlip ( slipValue );
		} else {
			CompleteFall ();
		}
	}

	/// <summary>
	/// Unlocks the cell and resets rotation. If the cell below was removed meanwhile and is
	/// unlocked, it re-runs DecideAction instead of landing; otherwise it fires the callbacks,
	/// bounces and checks the piece above.
	/// </summary>
	void CompleteFall() {
		this.withinFall = false;
		CubeMatrix.Lock ( this.matrixPosition.x, this.matrixPosition.y, false );

		this.SetInitialRotation ();
		var checkMatrix = CubeMatrix.Get ( this.matrixPosition.x, this.matrixPosition.y - 1 );
		if ( checkMatrix != null && checkMatrix.removed && !checkMatrix.locked ) {
			this.DecideAction();
			return;
		}
		this.onCompletedFall.Call ( this );
		this.onStable.Call( this );
		this.StartLandingMotion();
		this.CheckUpperCube();
	}

	private void Trace( string log ) {
		if ( this.isDebug ) {
			Debug.Log ( log );
		}
	}

	/// <summary>
	/// A positive direction tilts +45° and a negative one -45°.
	/// </summary>
	public void SlipMotion( int direction ) {
		var angle = 45f;
		if ( direction < 0 ) {
			angle *= -1f;
		}
		this.transform.localRotation = Quaternion.Euler ( 0f, 0f, angle );
	}

	/// <summary>
	/// A three-step squash and bounce: y-scale 1→0.75 while moving down 10 units, 0.75→1.2 while
	/// moving up 10, then back to 1 at the original height. Total time is 0.4 s.
	/// </summary>
	void StartLandingMotion() {
		if ( this.matched ) {
			return;
		}
		this.originalPosition = this.transform.localPosition;
		this.LandingMotionPhase1();
	}

	/// <summary>
	/// Cancels every LeanTween on this object and resets scale; position is left where the
	/// cancelled tween stopped.
	/// </summary>
	void StopLandingMotion() {
		if ( this.matched ) {
			return;
		}
		LeanTween.cancel ( this.gameObject );
		this.extention.SetScale ( 1f );
	}
	
	void LandingMotionPhase1() {
		this.extention.LeanTweenScaleY ( 1f, 0.75f, 0.1f ).setOnComplete ( this.LandingMotionPhase2 );
		LeanTween.moveLocalY ( this.gameObject, this.originalPosition.y - 10, 0.1f );
	}

	void LandingMotionPhase2() {
		this.extention.LeanTweenScaleY ( 0.75f, 1.2f, 0.1f ).setOnComplete ( this.LandingMotionPhase3 );
		LeanTween.moveLocalY ( this.gameObject, this.originalPosition.y + 10, 0.1f );
	}

	void LandingMotionPhase3() {
		this.extention.LeanTweenScaleY ( 1.2f, 1f, 0.2f );
		LeanTween.moveLocalY ( this.gameObject, this.originalPosition.y , 0.2f );
	}

	public void SetInitialRotation() {
		this.transform.localRotation = Quaternion.Euler ( 0f, 0f, 0f );
	}

	/// <summary>
	/// Also true before the first drop, so a freshly spawned piece counts as falling.
	/// </summary>
	public bool Falling() {
		if ( this.withinFall || this.initialFall ) {
			return true;
		}
		return false;
	}
}
