/*
 * A pooled battlefield unit that walks along x, stops to trade blows with whatever its attack
 * collider touches, and tumbles off and despawns when its health runs out. Spawn resets per-life
 * state and subscribes to game and pause events, and Setup, called afterwards, creates the target
 * list and collider layers. Each frame Update runs whichever method is in the swappable updator
 * (Nop, Walk, OvserveAttackTargets or DeadMotion). Collider callbacks fill a priority-sorted
 * target list. Attacks run as a tween, then Attack, then a OneShotTimer wait that re-enters
 * StartAttackMotion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class FieldCharacter : PoolBehaviour {

	public AttackCollider attackCollider;
	public string guid;
	public FieldCharacterType type { get; protected set; }
	public FieldCharacterType target { get; protected set; }
	public List<FieldCharacter> attackTargetList { get; protected set; }
	public List<FieldCharacterColor> colors { get; protected set; }
	public int healthMax;
	public int health;
	public int knockBackHealth;
	public int attackPower;
	public int moveDirection { get; protected set; }
	public bool bossFlag;
	public bool leaderFlag;
	public Action onFall;
	public Action onCompletedFall;
	public Action onWalk;
	public Action onStand;
	public Action<FieldCharacter> onDead;
	public Action onKnockBack;
	public Action<Action> attackMotion;
	public string iconName;
	/// <summary>
	/// Sort key for attackers' target lists, lowest first; Spawn resets it to 0.
	/// </summary>
	protected int priority;

	public FieldCharacter.DelegateFindAttackTarget findAttackTarget;

	/// <summary>
	/// Sprite names per state, read by SetSprite; when it is null no sprite is ever changed.
	/// </summary>
	protected class SpriteData {
		public string walk;
		public string attack;
		public string die;
		public string win;
		
		public SpriteData(string walk, string attack, string die, string win) {
			this.walk = walk;
			this.attack = attack;
			this.die = die;
			this.win = win;
		}
	}

	/// <summary>
	/// Signature of canHit, which Hit calls once per attacker color to decide whether damage
	/// applies.
	/// </summary>
	protected delegate bool DelegateCanHit(FieldCharacterColor attackCharacterColor);

	public delegate List<FieldCharacter> DelegateFindAttackTarget();

	/// <summary>
	/// Raised by DelayDespawn just before despawning; attackers subscribe in OnAttackTargetEnter so
	/// they can drop this unit from their lists.
	/// </summary>
	public Action<FieldCharacter> onCompletedDead;

	/// <summary>
	/// Checked only in Walk and only for allies; the early return there also stops the vertical
	/// bob.
	/// </summary>
	private const float AllyWalkingLimit = 200f; // 味方キャラが歩く上限値　これ以上の位置では歩くことを止める
	/// <summary>
	/// In seconds; SetAttackTimer multiplies by 1000, so 5 becomes a 5000 passed to OneShotTimer.
	/// </summary>
	protected float attackInterval = 5f;
	/// <summary>
	/// Speed saved by StartWalkForWaveStart and put back by StandForWaveStart.
	/// </summary>
	protected float moveValueOriginal;
	/// <summary>
	/// True from the end of Attack until the attack timer fires; while set, StartAttackMotion only
	/// waits.
	/// </summary>
	protected bool waitAttack;
	/// <summary>
	/// True while the attack lunge tween runs; Stand clears it because it cancels that tween.
	/// </summary>
	protected bool withinAttack;
	protected bool withinHit;

	/// <summary>
	/// Units moved along x per frame (times moveDirection), so speed depends on frame rate.
	/// </summary>
	protected float moveValue = 1f;
	/// <summary>
	/// Walk bob: walkValueY is the step per frame, walkValueSum counts progress toward 10, and
	/// walkDirectionY is the current sign.
	/// </summary>
	protected float walkValueY;
	protected float walkValueSum;
	protected float walkDirectionY;

	protected Action updatorInternal;
	/// <summary>
	/// Set once the death motion starts so nothing can replace DeadMotion; Spawn clears it.
	/// </summary>
	protected bool lockedUpdator;
	protected Action attackWaitCompleted;
	protected Action startDeadMotion;
	protected Action onHit;
	protected Action onCompletedHitMotion;

	protected FieldCharacterState state;
	protected SpriteData spriteData;
	protected FieldCharacter.DelegateCanHit canHit;
	protected tk2dSprite sprite;
	protected float knockBackAmount;
	protected float deadMotionCompletePositionY;
	protected HorizontalCollider horizontalCollider;

	protected Vector2 deadMotionVelocity;
	protected float originalPositionY;
	protected Vector2 deployPosition;

	/// <summary>
	/// Updator stashed while a pause is active, restored by OnCompletedSoftPause.
	/// </summary>
	protected Action updatorBackup;

	/// <summary>
	/// Set by hard pause; Update does nothing while it is true.
	/// </summary>
	protected bool isPause;

	/// <summary>
	/// The setter is ignored while locked. During a pause it keeps Nop running and stores the
	/// requested value in updatorBackup, so the state change takes effect when the pause ends.
	/// </summary>
	protected Action updator {
		get { return this.updatorInternal; }
		set {
			if (this.lockedUpdator) {
				return;
			}

			if (!PauseManager.withinPause) {
				this.updatorInternal = value;
			} else {
				this.updatorInternal = this.Nop;
				this.updatorBackup = value;
			}
		}
	}

	protected virtual void Awake() {
		this.sprite = this.GetComponent<tk2dSprite>();
	}
	
	/// <summary>
	/// Resets everything a previous life may have left behind, because the object comes back from a
	/// pool. Event handlers are added here and removed in Despawn, so each spawn and despawn pair
	/// leaves the subscriptions balanced.
	/// </summary>
	public override void Spawn(Vector3 localPosition, Transform parent = null) {
        this.isPause = false;
		base.Spawn(localPosition, parent);
		
		this.colors = new List<FieldCharacterColor>();

		this.lockedUpdator = false;
		
		if (this.sprite != null) {
			this.sprite.color = new Color(1, 1, 1, 1);
		}
		this.transform.localRotation = Quaternion.Euler(0, 0, 0);
		
		this.waitAttack = false;
		this.withinAttack = false;
		this.withinHit = false;

		if (this.attackCollider != null) {
			this.attackCollider.gameObject.SetActive(true);
			this.attackCollider.onAttackTargetEnter = this.OnAttackTargetEnter;
			this.attackCollider.onAttackTargetStay = this.OnAttackTargetStay;
			this.attackCollider.onAttackTargetExit = this.OnAttackTargetExit;
		}

		this.deployPosition 	= this.transform.localPosition;
		this.originalPositionY 	= this.transform.localPosition.y;

		EventChannel.inGameEventReceiver += this.ReceiveInGameEvent;
		// Goes through the setter, so during a pause Nop is also stored as the backup.
		this.updator = this.Nop;
		
		PauseManager.onStartedSoftPause += this.OnStartedSoftPause;
		PauseManager.onCompletedSoftPause += this.OnCompletedSoftPause;
		PauseManager.onStartedHardPause += this.OnStartedHardPause;
		PauseManager.onCompletedHardPause += this.OnCompletedHardPause;
		this.horizontalCollider = this.gameObject.GetComponent<HorizontalCollider>();
		this.horizontalCollider.enabled = true;
		this.priority = 0;
	}
	
	public virtual void Appear() {
	}
	
	/// <summary>
	/// Tweens are cancelled first so none keep moving the object after it is returned. The target
	/// list is checked for null because Setup creates it and may not have run.
	/// </summary>
	public override void Despawn() {
		LeanTween.cancel(this.gameObject);
		
		base.Despawn();

		this.updator = this.Nop;

		EventChannel.inGameEventReceiver -= this.ReceiveInGameEvent;
		if (this.attackTargetList != null) {
			this.attackTargetList.Clear();
		}

		PauseManager.onStartedSoftPause -= this.OnStartedSoftPause;
		PauseManager.onCompletedSoftPause -= this.OnCompletedSoftPause;
		PauseManager.onStartedHardPause -= this.OnStartedHardPause;
		PauseManager.onCompletedHardPause -= this.OnCompletedHardPause;
	}

	/// <summary>
	/// Removes the same handlers again in case the object is destroyed while still spawned;
	/// removing a handler that is not subscribed has no effect.
	/// </summary>
	private void OnDestroy() {
		EventChannel.inGameEventReceiver -= this.ReceiveInGameEvent;
		PauseManager.onStartedSoftPause -= this.OnStartedSoftPause;
		PauseManager.onCompletedSoftPause -= this.OnCompletedSoftPause;
		PauseManager.onStartedHardPause -= this.OnStartedHardPause;
		PauseManager.onCompletedHardPause -= this.OnCompletedHardPause;

		LeanTween.cancel(this.gameObject);
	}

	/// <summary>
	/// TurnStart re-enables the colliders. Non-boss enemies get theirs back after a 0.3 s
	/// coroutine, started only when active because Unity can't run coroutines on an inactive
	/// object. End stands live units still, stops the attack timer, turns off both colliders and
	/// forgets all targets.
	/// </summary>
	protected virtual void ReceiveInGameEvent(InGameEvent eventId, object eventData) {
		switch (eventId) {
		case InGameEvent.TurnStart: {
				if (!this.bossFlag && this.type == FieldCharacterType.Enemy) {
					if (this.gameObject.activeSelf) {
						this.StartCoroutine(this.DelayActiveAttackCollider());
					}
				} else {
					this.attackCollider.gameObject.SetActive(true);
				}
				this.horizontalCollider.enabled = true;
			}
			break;
		case InGameEvent.End: {
				if (this.state != FieldCharacterState.Die) {
					this.Stand();
				}
				this.ReleaseAttackTimer();
				this.attackCollider.gameObject.SetActive(false);
				this.attackTargetList.Clear();
				this.horizontalCollider.enabled = false;
			}
			break;
		}
	}

	private IEnumerator DelayActiveAttackCollider() {
		yield return new WaitForSeconds(0.3f);
		this.attackCollider.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Call after Spawn and once type and target are set: it creates the target list, a new guid
	/// and the Walk state. Each side's horizontal collider looks at the opposing side's attack
	/// collider layer.
	/// </summary>
	public void Setup() {
		this.waitAttack = false;
		this.attackTargetList = new List<FieldCharacter>();
		this.guid = System.Guid.NewGuid().ToString();
		this.state = FieldCharacterState.Walk;
		this.SetSprite(this.state);
		
		if (this.attackCollider != null) {
			this.attackCollider.SetTargetLayerId(FieldCharacterTypeExtend.GetLayerId(this.target));
		}
		
		if (this.type == FieldCharacterType.Ally) {
			this.horizontalCollider.targetLayer = Field.LayerIdAttackColliderEnemy;
		} else {
			this.horizontalCollider.targetLayer = Field.LayerIdAttackColliderAlly;
		}
	}

	protected virtual void Start() {
	}
	
	protected virtual void Update() {
        if (this.isPause)
            return;

		this.updatorInternal();
	}

	public FieldCharacterState GetState() { return this.state; }

	/// <summary>
	/// Handler attached in OnAttackTargetEnter; it detaches itself and drops the dead unit from
	/// this unit's targets.
	/// </summary>
	private void OnCompleteDead(FieldCharacter deadCharacter) {
		deadCharacter.onCompletedDead -= this.OnCompleteDead;
		this.attackTargetList.Remove(deadCharacter);
	}

	protected void Nop() {}

	/// <summary>
	/// States without a case (Walk, Nop, WaitAttack) show the walk sprite.
	/// </summary>
	public virtual void SetSprite(FieldCharacterState state) {
		if (this.spriteData == null) { return; }

		string spriteName = null;
		switch (state) {
		default:                         spriteName = this.spriteData.walk;   break;
		case FieldCharacterState.Attack: spriteName = this.spriteData.attack; break;
		case FieldCharacterState.Die:    spriteName = this.spriteData.die; break;
		case FieldCharacterState.Win:    spriteName = this.spriteData.win; break;
		}
		this.sprite.SetSprite(spriteName);
	}

	/// <summary>
	/// Ignored for dead units or once the game has ended. It sets the Walk updator and state and
	/// starts the bob from a random height.
	/// </summary>
	public virtual void StartWalk() {
		if (this.state == FieldCharacterState.Die) { return; }

		if (InGameEnd.isEnd) { return; }
		
		if (this.onWalk != null) { this.onWalk(); }
		
		// Copies z into y; Stand writes originalPositionY into both, so after a Stand this puts y
		// back on the baseline.
		this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.z, this.transform.localPosition.z);

		this.walkValueY = 0.9f;
		// Random offset in 0–10 is added to y and also seeds walkValueSum, so units in a group bob
		// out of phase.
		this.walkValueSum = UnityEngine.Random.Range(0f, 10f);
		this.transform.localPosition = new Vector3(this.transform.localPosition.x , this.transform.localPosition.y + this.walkValueSum, this.transform.localPosition.z);
		
		this.walkDirectionY = 1f;

		this.updator = this.Walk;
		this.state = FieldCharacterState.Walk;
	}
	
	/// <summary>
	/// Per-frame walk step. Stand runs before StartAttackMotion because Stand sets state to Nop and
	/// StartAttackMotion returns at once in the Walk state.
	/// </summary>
	protected void Walk() {
		if (this.attackTargetList.Count > 0) {
			this.Stand();
			this.StartAttackMotion();
			return;
		}

		if (this.type == FieldCharacterType.Ally) {
			var pos = this.transform.localPosition;
			if (pos.x >= AllyWalkingLimit) { return; }
		}
		
		float currentMoveValue = this.moveDirection * this.moveValue;
		
		// The flip is checked before adding. For example, starting at sum 4, seven frames rise 0.9
		// each (sum 10.3); the eighth flips, resets to 0 and moves down, and the descent lasts
		// twelve frames until the sum passes 10 again.
		if (this.walkValueSum >= 10f) {
			this.walkDirectionY *= -1f;
			this.walkValueSum = 0f;
		}
		
		this.walkValueSum 	+= this.walkValueY;

		this.transform.localPosition = new Vector3((this.transform.localPosition.x + (currentMoveValue)), this.transform.localPosition.y + (this.walkValueY * this.walkDirectionY),  this.transform.localPosition.z);
	}
	
	/// <summary>
	/// World x of the attack collider minus its width.
	/// </summary>
	public float GetEdgePositionOfEnemy() {
		return this.attackCollider.transform.position.x - this.attackCollider.colliderWidth;
	}
	
	public virtual void KnockBack() {
		if (this.onKnockBack != null) { this.onKnockBack(); }
	}

	/// <summary>
	/// Walks at a given speed with both colliders off, so the unit cannot engage; TurnStart turns
	/// them back on.
	/// </summary>
	public void StartWalkForWaveStart(float moveValue) {
		this.moveValueOriginal = this.moveValue;
		this.moveValue = moveValue;

		this.attackCollider.gameObject.SetActive(false);
		this.horizontalCollider.enabled = false;
		this.StartWalk();
	}

	public void StandForWaveStart() {
		this.moveValue = this.moveValueOriginal;
		this.Stand();
	}
	
	/// <summary>
	/// Does nothing once health is 0 or less. Otherwise it cancels all tweens (ending any lunge or
	/// shake), clears withinAttack and puts y and z back at originalPositionY.
	/// </summary>
	public virtual void Stand() {
		if (this.health <= 0) { return; }

		if (this.onStand != null) { this.onStand(); }
		this.SetSprite(FieldCharacterState.Walk);
		this.updator = this.Nop;
		LeanTween.cancel(this.gameObject);
		this.withinAttack = false;
		this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.originalPositionY, this.originalPositionY);
		this.state = FieldCharacterState.Nop;
	}

	/// <summary>
	/// Starts the fall-away: the effect appears 120 above, the die sprite is set and the attack
	/// timer is stopped. The updator is set to DeadMotion and then locked, and a coroutine despawns
	/// the unit after one second.
	/// </summary>
	public void StartDeadMotion() {
		if (this.onDead != null) { this.onDead(this); }

		if (this.attackCollider != null) {
			this.attackCollider.gameObject.SetActive(false);
		}
		ObjectPool.EffectDead.Spawn<EffectDead>(new Vector3(this.transform.localPosition.x, this.transform.localPosition.y + 120, this.transform.localPosition.z), Field.Instance.transform);
		this.SetSprite(FieldCharacterState.Die);
		this.ReleaseAttackTimer();
		LeanTween.cancel(this.gameObject);

		// Integer Range excludes the maximum, so x is 8–11 and y is 10–19.
		float x = UnityEngine.Random.Range(8, 12);
		float y = UnityEngine.Random.Range(10, 20);
		this.deadMotionVelocity = new Vector2(x, y);

		this.deadMotionCompletePositionY = this.transform.localPosition.y;
		this.updator = this.DeadMotion;
		this.lockedUpdator = true;

		float rotAngle = UnityEngine.Random.Range(180 * this.moveDirection * -1, 300 * this.moveDirection * -1);
		LeanTween.rotateZ(this.gameObject, rotAngle, 1f);
		this.StartCoroutine(this.DelayDespawn(1f));
	}
	
	/// <summary>
	/// Per frame: x moves opposite to moveDirection and y rises by the velocity, which loses 1 each
	/// frame. For example, vy 15 climbs 15+14+…+1 = 120 units before falling.
	/// </summary>
	protected void DeadMotion() {
		this.transform.localPosition = new Vector3(this.transform.localPosition.x + this.deadMotionVelocity.x * this.moveDirection * -1, this.transform.localPosition.y + this.deadMotionVelocity.y, this.transform.localPosition.z);
		this.deadMotionVelocity.y -= 1;
	}
	
	/// <summary>
	/// onCompletedDead fires before Despawn so attackers can remove this unit from their lists
	/// while it is still spawned.
	/// </summary>
	private IEnumerator DelayDespawn(float delay) {
		yield return new WaitForSeconds(delay);
		
		if (this.onCompletedDead != null) { this.onCompletedDead(this); }
		this.updator = this.Nop;
		LeanTween.cancel(this.gameObject);
		this.Despawn();
	}

	/// <summary>
	/// Returns at most one target, or null. It first takes the earliest living target, in priority
	/// order, that shares any color with this unit, provided its own first color isn't None.
	/// Otherwise it takes the first living non-leader. If none exists, it takes the list head only
	/// when TurnChecker reports no allies. Colors must hold at least one entry.
	/// </summary>
	protected virtual List<FieldCharacter> FindAttackTarget() {
		if (this.attackTargetList.Count <= 0) { return null; }
		
		List<FieldCharacter> attackTargetList = new List<FieldCharacter>();

		if (this.colors[0] != FieldCharacterColor.None) { 
			FieldCharacter target = this.attackTargetList.Find(
				delegate(FieldCharacter character) {
					if (character.health <= 0) { return false; }
					
					foreach (var myColor in this.colors) {
						if (character == null) { return false; }
						
						foreach (var targeColor in character.colors) {
							if (myColor == targeColor) {
								return true;
							}
						}
					}
					
					return false;
				}
			);
			
			if (target != null) {
				attackTargetList.Add(target);
				return attackTargetList;
			}
		}
		
		if (this.attackTargetList.Count > 0) {

			//リーダーかどうか
			FieldCharacter target = this.attackTargetList.Find(
			delegate(FieldCharacter character) {
				return (character.leaderFlag == false && character.health > 0);
			}
										);

			if(target == null)
			{
				if (!TurnChecker.ExistsAlly())
				{
					attackTargetList.Add(this.attackTargetList[0]);
				}
				else
				{
					return null;
				} 
			}
			else
			{
				attackTargetList.Add(target);
			}
			
			
			return attackTargetList;
		}
		
		return null;
	}

	/// <summary>
	/// Bosses and allies may always attack. Other units need a target, and they are refused when a
	/// leader is among the targets while allies exist; a leader can arrive here through the color
	/// match in FindAttackTarget.
	/// </summary>
	protected bool CanAttack(List<FieldCharacter> targets) {
		if((true == this.bossFlag) || (FieldCharacterType.Ally == this.type))
		{
			return true;
		}

		if((null == targets) || (0 >= targets.Count))
		{
			return false;
		}
		FieldCharacter target = targets.Find(
			delegate(FieldCharacter character) 
			{
				return character.leaderFlag;
			}
		);

		if(true == TurnChecker.ExistsAlly())
		{
			if((null != target))
			{
				return false;
			}
		}

		return true;
	}

	
	/// <summary>
	/// Returns when dead or walking. A free, permitted unit either resumes walking (no target) or
	/// lunges and then runs Attack. Otherwise it enters WaitAttack and polls each frame through
	/// OvserveAttackTargets.
	/// </summary>
	protected virtual void StartAttackMotion() {
		if (this.state == FieldCharacterState.Die || this.state == FieldCharacterState.Walk) { return; }
		
		List<FieldCharacter> attackTargetList = this.FindAttackTarget();
		
		if (this.waitAttack == false && this.withinAttack == false && this.CanAttack(attackTargetList)) {
			if (attackTargetList == null) {
				this.StartWalk();
				return;
			}
			
			this.state = FieldCharacterState.Attack;
			this.withinAttack = true;
			this.AttackMotion(this.Attack);
		} else {
			this.state = FieldCharacterState.WaitAttack;
			this.updator = this.OvserveAttackTargets;
			this.attackWaitCompleted = this.StartAttackMotion;
		}
	}

	/// <summary>
	/// Lunges 20 units along moveDirection and back (0.08 s ping-pong, repeat 2), then runs
	/// completeHandler. Stand cancels it.
	/// </summary>
	protected virtual void AttackMotion(Action completeHandler) {
		Audio.PlaySE(AudioClips.Find("SE_F_01"));
		this.SetSprite(FieldCharacterState.Attack);
		LeanTween.moveLocal(this.gameObject, new Vector3((this.transform.localPosition.x + (20 * this.moveDirection)), this.transform.localPosition.y, this.transform.localPosition.y), 0.08f).setLoopPingPong().setRepeat(2).setOnComplete(completeHandler);
	}
	
	/// <summary>
	/// Targets are looked up again because the list may have changed during the lunge. Each target
	/// is hit with this unit's colors and power, and then this unit takes the target's power back
	/// through its own Hit. The loop stops at the first target that is already dead.
	/// </summary>
	protected virtual void Attack() {
		if (this.state == FieldCharacterState.Die) { return; }
		
		List<FieldCharacter> attackTargetList = this.FindAttackTarget();
		this.withinAttack = false;
		this.waitAttack = true;

		bool hitFlag = false;
		if (attackTargetList != null) {
			foreach (var target in attackTargetList) {
				if (target.health <= 0) {
					break;
				}
				target.Hit(this.colors, this.attackPower);

				//hit
				bool isHit = true;
				// An ally attacking a boss takes no counter-damage when it shares a non-None color
				// with the boss, or when the boss's first color is None.
				if(this.type == FieldCharacterType.Ally && target.bossFlag )
				{
					if (target.colors[0] != FieldCharacterColor.None) { 

						foreach (var myColor in this.colors) {
							FieldCharacterColor attackCh = target.colors.Find(
								targetColor => targetColor == myColor);
							if (attackCh != FieldCharacterColor.None) {
								isHit = false;
								break;
							}
						}
					}
					else
					{
						isHit = false;
					}
				}

				if(true == isHit)
				{
					this.Hit(target.colors, target.attackPower);
				}
				
				hitFlag = true;
			}
		}
		
		if (hitFlag) {
			ObjectPool.EffectHit.Spawn<EffectHit>(new Vector3(this.transform.localPosition.x + this.attackCollider.transform.localPosition.x, this.transform.localPosition.y + this.attackCollider.transform.localPosition.y, this.transform.localPosition.z - 1f), Field.Instance.transform);
		}

		// If the counter-hit killed this unit, Hit has already started its death, so no wait is
		// scheduled.
		if (this.health <= 0) {
			return;
		}

		// WaitAttack with OvserveAttackTargets: the unit walks off if its targets vanish, or stays
		// waiting until the timer clears waitAttack.
		this.state = FieldCharacterState.WaitAttack;
		this.updator = this.OvserveAttackTargets;
		this.attackWaitCompleted = this.StartAttackMotion;
		this.SetSprite(FieldCharacterState.Walk);
		this.SetAttackTimer();
    }

	protected void SetAttackTimer() {
		OneShotTimer.Set(this.attackInterval * 1000, this.OnCompleteWaitAttack);
	}

	/// <summary>
	/// Cancels the pending timer by passing the same handler that SetAttackTimer registered.
	/// </summary>
	protected void ReleaseAttackTimer() {
		OneShotTimer.Release(this.OnCompleteWaitAttack);
	}

	/// <summary>
	/// Clears the wait and re-enters StartAttackMotion through attackWaitCompleted.
	/// </summary>
	private void OnCompleteWaitAttack() {
		this.waitAttack = false;
		if (this.attackWaitCompleted != null) { this.attackWaitCompleted(); }
	}
	
	protected void OvserveAttackTargets() {
		if (this.attackTargetList.Count <= 0) {
			this.StartWalk();
		} else {
			this.StartAttackMotion();
		}
    }
	
	/// <summary>
	/// Damage applies only if canHit accepts at least one attacker color, so an empty color list
	/// deals nothing; canHit must be assigned before any hit. At 0 health this sets Die, turns off
	/// both colliders, stops the timer and calls startDeadMotion. Surviving a positive hit plays
	/// the shake.
	/// </summary>
	public void Hit(List<FieldCharacterColor> attackCharacterColors, int damage) {
		if (this.state == FieldCharacterState.Die) { return; }
		
		bool canHit = false;
		foreach (var attackCharacterColor in attackCharacterColors) {
			if (this.canHit(attackCharacterColor)) {
				canHit = true;
				break;
			}
		}
		if (!canHit) { return; }

		if (this.health <= 0) {
			return;
		}

		this.health -= damage;

		if(this.onHit != null) {
			this.onHit();
		}
		if (this.health <= 0) { 
			this.state = FieldCharacterState.Die;
			this.horizontalCollider.enabled = false;
			if (this.attackCollider != null) {
				this.attackCollider.gameObject.SetActive(false);
			}
			this.ReleaseAttackTimer();
			if (this.startDeadMotion != null) { this.startDeadMotion(); }
		} else if (damage > 0) {
			this.HitMotion();
		}
	}
	
	/// <summary>
	/// Shakes 5 units on x (0.1 s ping-pong, repeat 2); withinHit keeps a second hit from starting
	/// an overlapping shake.
	/// </summary>
	protected void HitMotion() {
		if (this.withinHit) { return; }

		this.withinHit = true;
		LeanTween.moveX(this.gameObject, this.transform.localPosition.x + 5, 0.1f).setLoopPingPong().setRepeat(2).setOnComplete(
			delegate(){
				if(this.onCompletedHitMotion != null) {
					this.onCompletedHitMotion();
				}
				this.withinHit = false;
			}
		);
	}

	/// <summary>
	/// Ignores repeats and dying units, subscribes to the target's death and keeps the list sorted
	/// by ascending priority, so FindAttackTarget looks at low-priority values first.
	/// </summary>
	protected void OnAttackTargetEnter(GameObject go) {
		FieldCharacter attackTarget = go.GetComponent<FieldCharacter>();

		FieldCharacter registered = this.attackTargetList.Find(target => attackTarget == target);
		if (registered != null) {
			return;
		}
		if (attackTarget.GetState() == FieldCharacterState.Die) {
			return;
		}

		attackTarget.onCompletedDead += this.OnCompleteDead;
		this.attackTargetList.Add(attackTarget);

		this.attackTargetList.Sort(
			delegate(FieldCharacter a, FieldCharacter b) {
				return a.priority - b.priority;
			}
		);
	}
	
	
	protected void OnAttackTargetStay(GameObject go) {
	}
	
	/// <summary>
	/// Mirrors the enter handler. When the last target leaves, the unit resumes walking, which
	/// StartWalk refuses if it is dead or the game has ended.
	/// </summary>
	protected void OnAttackTargetExit(GameObject go) {
		FieldCharacter attackTarget = go.GetComponent<FieldCharacter>();
		if (attackTarget == null) {
			Debug.LogWarning("OnAttackTarget: Exit:" + this.type + " name=" + go.name);
			return;
		}
		
		attackTarget.onCompletedDead -= this.OnCompleteDead;
		this.attackTargetList.Remove(attackTarget);

		this.attackTargetList.Sort(
			delegate(FieldCharacter a, FieldCharacter b) {
				return a.priority - b.priority;
			}
		);

		if (this.attackTargetList.Count <= 0) {
			this.StartWalk();
		}
	}

	/// <summary>
	/// Drops fallAmount over 0.5 s with ease-in after the delay, then records the landing spot as
	/// the new baseline.
	/// </summary>
	public void Fall(float fallAmount, float delay) {
		if(this.onFall != null) {
			this.onFall();
		}

		LeanTween.moveLocal(this.gameObject, new Vector3(this.transform.localPosition.x, this.transform.localPosition.y - fallAmount, this.transform.localPosition.z), 0.5f).setDelay(delay).setEase(LeanTweenType.easeInQuad).setOnComplete(
			delegate() {
				this.OnCompleteDeployByFall();
			}
		);
	}

	/// <summary>
	/// Stand and StartWalk return to this y afterwards.
	/// </summary>
	public void OnCompleteDeployByFall() {
		if (this.onCompletedFall != null) {
			this.onCompletedFall();
		}
		this.deployPosition 	= this.transform.localPosition;
		this.originalPositionY 	= this.transform.localPosition.y;
	}

	/// <summary>
	/// Pauses tweens and parks the updator. A dying unit keeps DeadMotion running because the
	/// locked updator is left alone.
	/// </summary>
	protected virtual void OnStartedSoftPause() {
		LeanTween.pause(this.gameObject);

		if (this.lockedUpdator) {
			return;
		}
		this.updatorBackup = this.updatorInternal;
		this.updatorInternal = this.Nop;
	}

	/// <summary>
	/// Restores through the setter, so if a pause is still active the value goes back into the
	/// backup.
	/// </summary>
	protected virtual void OnCompletedSoftPause() {
		LeanTween.resume(this.gameObject);

		if (this.lockedUpdator) {
			return;
		}
		if (this.updatorBackup != null) {
			this.updator = this.updatorBackup;
			this.updatorBackup = null;
		}
	}

	/// <summary>
	/// Only Update is skipped; tweens and timers are not paused here.
	/// </summary>
	protected virtual void OnStartedHardPause() {
        this.isPause = true;
	}

	protected virtual void OnCompletedHardPause() {
		this.isPause = false;
	}

	/// <summary>
	/// Includes any override set by StartWalkForWaveStart.
	/// </summary>
	public float GetMoveValue() {
		return this.moveValue;
	}
}
