/*
 * Runs a boss on the field: its spine animation, walking, attacking, being hit and knocked back,
 * and its death. SetParameterEnemy fills in stats from an enemy detail, then sets up hit
 * thresholds and the health meter through SetParameterCommon. Turn events call StartMotion. While
 * a Hit or KnockBack motion runs, new requests are held in nextMotion and started by
 * OnCompletedMotion. An attack plays the "Attack" animation and deals damage from a named
 * coroutine after attackWaitTime. CancelAttack uses the attackCancel flag to stop that damage. The
 * last boss plays a timed defeat sequence that ends in the ally's winner direction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//--------------------------------------------
//	ボス共通
//--------------------------------------------

public class FieldBoss : FieldCharacter
{
	// アニメーション名
	private const string animationWalk   = "Walk";
	private const string animationStand  = "Stand";
	private const string animationFall   = "Deploy";
	private const string animationDeploy = "Deploy";
	private const string animationKnockBack = "Hit";
	private const string animationHit = "Hit";
	private const string animationDead = "Dead";

	// 受け身エフェクト
	public GameObject fallCompleteEffect;

	// 体力ゲージ
	public FieldBossHealthMeter healthMeter;

	// プレハブ破壊時のパーティクル
	public GameObject prefabDestroyEffect;

	// データ
	public EnemySet.Detail detailEnemy { get; private set; }

	// ボスのスパイン
	public SmoothMoves.BoneAnimation bossAnimation { get; private set; }

	// フラグたち
	public bool withinAttackMotion { get; private set; }

	// ダブルアタック用
	private List<FieldCharacter> knockBackCharacterList;

	// ボス攻撃間隔調整.
	private float attackWaitTime = 1.5f;

	/// <summary>
	/// Name of the last clip given to SetAnimation; it is only written here, and
	/// CheckAndOnCompletedAttack asks the animation directly whether "Attack" still plays.
	/// </summary>
	private string currentAnimation;

	/// <summary>
	/// Handler that AttackMotion stores and OnCompletedWaitAttackMotion runs once the wait ends; in
	/// practice it is Attack, so the damage lands then.
	/// </summary>
	private System.Action onCompleteWaitAttackMotion;

	/// <summary>
	/// When set, the pending WaitAndAttack completion deals no damage; it is set by CancelAttack
	/// and OnDead and cleared when a new attack starts.
	/// </summary>
	private bool attackCancel;

	public bool isPlayingAnimation;

	// ボスモーション.
	private enum Motion
	{
		None,
		Walk,
		Stand,
		Hit,
		KnockBack,
		Attack,
	};

	/// <summary>
	/// Motion now in progress; None means a new request can start at once.
	/// </summary>
	private Motion currentMotion;

	/// <summary>
	/// Holds at most one deferred request; a later request made during Hit or KnockBack overwrites
	/// an earlier one.
	/// </summary>
	private Motion nextMotion;


	protected override void Awake()
	{
		base.Awake();
		
		knockBackCharacterList = new List<FieldCharacter>();
	}

	// 初期化
	public override void Spawn(Vector3 localPosition,Transform parent = null)
	{
		base.Spawn(localPosition,parent);

		currentMotion = Motion.None;
		nextMotion = Motion.None;

		// Stays subscribed until Despawn removes it, so every Spawn must be paired with a Despawn
		// to avoid duplicate handlers.
		knockBackAmount = 180;

		horizontalCollider = gameObject.GetComponent<HorizontalCollider>();
		horizontalCollider.enabled = true;

		// 優先順位
		priority = 5;

		attackCancel = false;

		// イベント通知
		EventChannel.fieldEventReceiver += ReceiveFieldEvent;
	}

	// 登場演出.
	public override void Appear()
	{
		isPlayingAnimation = false;
	}

	// デストロイ
	public override void Despawn()
	{
		// The spine lives on its own GameObject created by BossAnimations, so it is destroyed
		// separately below.
		base.Despawn();

		// イベント通知
		EventChannel.fieldEventReceiver -= ReceiveFieldEvent;


		// Despawning the last boss ends the game as a win only once it has been defeated; a
		// despawn for any other reason (a loss, the stage's teardown) sends neither event.
		if (type == FieldCharacterType.Enemy && detailEnemy.type == EnemySet.EnemyType.LastBoss && health <= 0)
		{
			EventChannel.SendNotification(InGameEvent.End);
			EventChannel.SendNotification(InGameEvent.UserWin);
		}

		if( bossAnimation != null && bossAnimation.gameObject != null )
		{
			// スパインを破棄
			GameObject.Destroy(bossAnimation.gameObject);
		}
	}

	// イベント受け取り
	private void ReceiveFieldEvent(FieldEvent eventId, object data)
	{
		switch (eventId)
		{
			case FieldEvent.LeaderDown:
				break;
		}
	}

	// ちょっと待ってから止めて立つ
	private IEnumerator DelayStop()
	{
		// Polls every 0.1 seconds until the current attack clears withinAttack, then stops the
		// animation and stands.
		while( withinAttack )
		{
			yield return new WaitForSeconds(0.1f);
		}

		bossAnimation.Stop();
		Stand();
	}

	// 共通パラメータ初期化
	public void SetParameterCommon()
	{
		onWalk            += OnWalk;
		onStand           += OnStand;
		onKnockBack       += OnKnockBack;
		onFall            += OnFall;
		onDead            += OnDead;
		onHit             += OnHit;

		// 最初はヘルスがMAXなので設定しない.
		nextHitMotionHealth = (int)(health * 0.7f);
		// Both thresholds come from the current health, which equals healthMax when
		// SetParameterEnemy calls this. With 1000 health, the hit reaction fires below 700 and the
		// knockback below 300, and each fires only once.
		nextKnockBackHealth = (int)(health * 0.3f);

		// メーター初期化
		healthMeter.Initialize(healthMax, colors[0]);

		// 初期設定
		Setup();
	}

	// ボスパラメータ
	public void SetParameterEnemy(EnemySet.Detail detail)
	{
		detailEnemy = detail;
		type       = FieldCharacterType.Enemy;
		iconName   = detail.enemyId + "_icon";

		// スパイン作成.
		bossAnimation = BossAnimations.Instantiate(detail.enemyId, type,transform);
		onCompletedFall   += OnCompleteDeployEnemy;

		// 攻撃間隔調整.
		attackWaitTime = BossAnimations.GetAttackWaitTime(detail.enemyId);

		// 攻撃対象
		target        = FieldCharacterType.Ally;
		// 移動方向
		moveDirection = -1;

		// 移動
		var speed = detail.marchSpeed / 60.0f;  // 1フレームあたり
		attackCollider.onAttackTargetEnter = OnAttackTargetEnter;
		// The collider is sized from half the attack range, so a range of 200 gives 100.
		attackCollider.SetColliderSize(detail.attackRange / 2f);

		// ヘルス.
		healthMax  = detail.health;
		health     = healthMax;
		// A separate value from nextKnockBackHealth, which is the one OnHit checks.
		knockBackHealth = healthMax / 2;

		// 攻撃力
		attackPower = detail.attack;

		// 攻撃間隔
		attackInterval = detail.attackInterval;

		// 移動数値
		moveValue = speed;

		// 死亡時（ラスボスだけ違う）
		if(detailEnemy.type == EnemySet.EnemyType.LastBoss)
		{
			// The last boss uses StartDeadMotionLastBoss, which can postpone death when both sides
			// go down together.
			startDeadMotion = StartDeadMotionLastBoss;
		}
		else
		{
			startDeadMotion = StartDeadMotion;
		}

		// ボスフラグ
		bossFlag = true;

		// 属性
		colors = new List<FieldCharacterColor>();
		colors.Add(detail.color);

		// ヒット判定
		canHit = CanHitEnemy;

		SetParameterCommon();

		Setup();
	}
	
	// 歩き開始.
	void OnWalk()
	{
		 SetAnimation(animationWalk);
	}

	// 待機開始.
	void OnStand()
	{
		SetAnimation(animationStand);

	}

	void OnKnockBack()
	{
		Audio.PlaySE(AudioClips.Find("SE_F_18"));
		OneShotTimer.Release(OnCompletedWaitAttackMotion);
		SetAnimation(animationKnockBack);
	}

	// 落下開始.
	void OnFall()
	{
		SetAnimation(animationDeploy);
	}

	// 死亡開始.
	void OnDead(FieldCharacter character)
	{
		// Drops the updator so no walk or attack logic runs after death.
		OneShotTimer.Release(OnCompletedWaitAttackMotion);
		updator = null;

		// Makes a pending WaitAndAttack finish without dealing damage.
		attackCancel = true;
		// Removing itself means score and sound are added at most once, however often onDead is
		// raised, including by LastBossDeadDirection.
		onDead -= OnDead;

		// ポイント加算
		if(detailEnemy.type == EnemySet.EnemyType.LastBoss)
		{
			// ステージの最終ボスだったら巨大ボススコアを加算
			if(StageData.cachedStageDetail.lastStageOfArea)
			{
				InGameScore.Add(InGameScore.Type.DefeatedEnemy, MasterData.Score.BCAreaBoss);
			}
			else
			{
				InGameScore.Add(InGameScore.Type.DefeatedEnemy, MasterData.Score.BCBoss);
			}
		}
		else
		{
			// Non-last bosses play the defeat sound here and add the middle-boss score.
			Audio.PlaySE(AudioClips.Find("SE_F_11"));
			InGameScore.Add(InGameScore.Type.DefeatedEnemy, MasterData.Score.BCMiddle);
		}

		// 死亡アニメーションに切り替え
		SetAnimation(animationDead);
	}

	private void SetAnimation(string animationName)
	{
		// Every change goes through CrossFade, so clips blend instead of cutting.
		currentAnimation = animationName;
		bossAnimation.CrossFade(currentAnimation);
	}

	//-------------------------------------------
	// ラスボスの死亡モーション開始
	// お互い死亡か、相方が死亡済みかで
	// その時点で勝敗を確定し、ラスボスに終了イベントを送る.
	// その後勝利者側に終了イベントを送る.
	//-------------------------------------------
	public void StartDeadMotionLastBoss()
	{
		// 死亡済みか
		if( FieldBaseAlly.GetInstance().GetHealth() <= 0 )
		{
			// 味方死亡済みなので、体力1にしておく
			health = 1;
		}
		else
		{
			// This branch is reached only while the ally base still has health. In the other
			// branch the boss is set to 1 health, so a mutual defeat is not treated as the boss
			// losing. Unsubscribing and clearing onStand keep the sequence from starting twice or
			// being disturbed by a stand animation.
			startDeadMotion -= StartDeadMotionLastBoss;
			onStand = null;
			StartCoroutine(LastBossDeadDirection());
		}
	}

	// ライバルの死亡演出
	public IEnumerator LastBossDeadDirection()
	{
		// The sequence runs on fixed waits: 1.8 s and 0.2 s for the fall, 0.8 s of trembling and
		// 1.5 s of the final flight, about 4.3 s before the winner direction.
		EventChannel.SendNotification(InGameEvent.End);

		EventChannel.SendNotification(InGameEvent.StageCompleteDirectionPhase1);

		//--------------
		// boss Down
		// 倒れる
		//--------------
		state = FieldCharacterState.Die;
		// Nop as the updator and the disabled collider stop all walking, targeting and collisions
		// during the sequence.
		updator = Nop;
		ReleaseAttackTimer();
		LeanTween.cancel(gameObject);
		var collider = GetComponent<HorizontalCollider>();
		collider.enabled = false;

		// シェイク
		Debug.Log("shake");
		// A duration of 0 makes FieldCamera use its default shake of 2 seconds.
		FieldCamera.StartShake(0.0f);

		bossAnimation.CrossFade("Down");
		yield return new WaitForSeconds(1.8f);

		bossAnimation.Stop();
		yield return new WaitForSeconds(0.2f);

		EventChannel.SendNotification(InGameEvent.StageCompleteDirectionPhase2);

		//--------------
		// getBoss
		// ビビる
		//--------------
		LeanTween.moveX(gameObject, transform.localPosition.x + 5.0f, 0.05f).setLoopPingPong().setRepeat(0);
		// A ping-pong of 5 units with 0.05 s legs gives a fast tremble, which is cancelled after
		// 0.8 s.
		yield return new WaitForSeconds(0.8f);
		LeanTween.cancel(gameObject);

		EventChannel.SendNotification(InGameEvent.StageCompleteDirectionPhase3);

		//--------------
		// boss Dead
		// 天に召される
		//--------------
		bossAnimation.CrossFade(animationDead);

		if( onDead != null )
		{
			onDead(this);
		}

		FieldCamera.StartShake(0.0f);

		// With moveDirection -1 for an enemy, each frame adds 15 to x. Each frame also adds vy to
		// y, and vy drops by 1 per frame. The boss rises for 20 frames, a total of 20+19+…+1 =
		// 210, then falls.
		deadMotionVelocity = new Vector2(-15.0f, 20.0f);
		attackCollider.onAttackTargetEnter = null;
		attackCollider.onAttackTargetStay = null;
		attackCollider.onAttackTargetExit = null;
		// Clearing the collider callbacks keeps the flying body from collecting attack targets.
		updator = LastBossDeadMotion;
		LeanTween.rotateZ(gameObject, -300.0f, 1.0f);
		Audio.PlaySE(AudioClips.Find("SE_F_08"));


		var effectPosition = transform.localPosition;
		effectPosition.y += 150.0f;
		// The destroy effect is parented to the field and placed 150 units above the boss.
		Teltetor.Utils.InstantiateGameObject(prefabDestroyEffect, effectPosition, SingletonMonoBehaviour<Field>.Instance.transform);

		// 演出完了
		yield return new WaitForSeconds(1.5f);

		// Hands over to the ally side once the boss's own sequence has finished.
		FieldBaseAlly.GetInstance().StartWinnerDirection();

	}

	// ラスボスの死亡モーション
	protected void LastBossDeadMotion()
	{
		// 移動
		transform.localPosition = new Vector3(transform.localPosition.x + deadMotionVelocity.x * moveDirection, transform.localPosition.y + deadMotionVelocity.y, transform.localPosition.z);
		// Acts as gravity, so the arc turns over after 20 frames.
		deadMotionVelocity.y -= 1.0f;
	}

	// SendMessage
	protected override void ReceiveInGameEvent(InGameEvent eventId, object eventData)
	{
		base.ReceiveInGameEvent(eventId, eventData);
		switch (eventId)
		{
			case InGameEvent.TurnStart:
				// Goes through StartMotion, so a walk requested during Hit or KnockBack waits in
				// nextMotion.
				StartMotion(Motion.Walk);
				break;
			
			case InGameEvent.TurnEnd:
				// ノックバック中ならスキップする.
				if (currentMotion == Motion.KnockBack)
				{
					break;
				}
				// The knockback's own completion picks Stand when the field is not active, and a
				// dead boss should not be revived into Stand.
				if(health > 0)
				{
					StartMotion(Motion.Stand);
				}
				break;

			case InGameEvent.End:
				if (health <= 0)
				{
					// Makes sure a defeated boss cannot finish a pending attack after the game
					// ends.
					CancelAttack();
				}
				break;
			
			case InGameEvent.Continue:
				StartMotion(Motion.Stand);
				// Resets the boss to waiting for targets and empties the motion queue, so a
				// continue starts from a clean state. waitAttack false allows the next attack at
				// once.
				state = FieldCharacterState.WaitAttack;
				updator = OvserveAttackTargets;
				attackWaitCompleted = StartAttackMotion;
				currentMotion = Motion.None;
				nextMotion = Motion.None;
				waitAttack = false;
				ReleaseAttackTimer();
				break;
		}
	}

	// ダブルアタック対応
	public IEnumerator WaitKnockBackAll()
	{
		// The 0.1 s wait gives GetKnockBackColliders time to collect the characters in range
		// before they are knocked back.
		yield return new WaitForSeconds(0.1f);
		foreach (FieldCharacter target in knockBackCharacterList)
		{
			// Each collected character is also passed to the normal target handler before the
			// knockback.
			OnAttackTargetEnter(target.gameObject);
		}
		KnockBackAll();
	}

	public void GetKnockBackColliders(GameObject go)
	{
		// Used as the collider's enter callback during the ally deploy; it only collects the
		// character and does not knock it back.
		knockBackCharacterList.Add(go.GetComponent<FieldCharacter>());
	}

	public void KnockBackAll()
	{
		foreach (FieldCharacter go in knockBackCharacterList)
		{
			go.KnockBack();
		}
	}

	// 歩きか攻撃開始.
	private void WalkOrAttack()
	{
		// Attacks again if targets are still in range after a hit or knockback, and walks
		// otherwise.
		if (attackTargetList.Count <= 0)
		{
			StartWalk();
		}
		else
		{
			StartAttackMotionInternal();
		}
	}

	// 立ち止まる.
	public override void Stand()
	{
		// A running attack animation must not be cut by Stand; CheckAndOnCompletedAttack picks the
		// next motion.
		if (withinAttackMotion)
		{
			return;
		}
		base.Stand();
	}

	// 歩き開始.
	public override void StartWalk()
	{		
		if (withinAttackMotion)
		{
			return;
		}
		
		// Walk is refused while dead, attacking or after the game has ended, and onWalk only fires
		// when all the checks pass.
		if (state == FieldCharacterState.Die)
		{
			return;
		}
		if (withinAttack)
		{
			return;
		}

		if(InGameEnd.isEnd)
		{
			return;
		}

		if (onWalk != null)
		{
			onWalk();
		}
		updator = Walk;
		state = FieldCharacterState.Walk;
	}

	// 攻撃ターゲット検索.
	protected override List<FieldCharacter> FindAttackTarget()
	{
		// An empty list gives null, which CanAttack and Attack use as "no target".
		if (attackTargetList.Count <= 0)
		{
			return null;
		}
		// Returns a copy, so Hit callbacks that change attackTargetList do not break the loop in
		// Attack.
		return new List<FieldCharacter>(attackTargetList);
	}

	// 攻撃開始 (S200系).
	protected override void StartAttackMotion()
	{
		StartMotion(Motion.Attack);
	}
	
	// 攻撃開始.
	private void StartAttackMotionInternal()
	{
		// 死亡検査.
		if (state == FieldCharacterState.Die || state == FieldCharacterState.Walk)
		{
			// Dead or walking bosses do not attack; finishing the motion lets any queued request
			// run.
			OnCompletedMotion();
			return;
		}

		// ターゲットがいるか検査.
		var targets = FindAttackTarget();


		// 攻撃検査.
		if (waitAttack == false && withinAttack == false && CanAttack(targets))
		{
			// No target means CanAttack allowed an empty attack; the boss walks on instead.
			if (targets == null)
			{
				OnCompletedMotion();
				StartMotion(Motion.Walk);
				return;
			}
			// 攻撃開始.
			state = FieldCharacterState.Attack;
			withinAttack = true;

			// 攻撃モーション開始.
			AttackMotion(Attack);
		}
		else
		{
			// 攻撃待機.
			state = FieldCharacterState.WaitAttack;
			// Cooling down or mid-attack: the attack is retried through attackWaitCompleted once
			// the wait ends.
			attackWaitCompleted = StartAttackMotionInternal;
		}
	}

	// 攻撃.
	protected override void Attack()
	{
		if (state == FieldCharacterState.Die)
		{
			return;
		}

		// Targets are fetched again at damage time, so characters that left range during the
		// wind-up are not hit.
		var targets = FindAttackTarget();
		if (targets != null)
		{
			foreach (var target in targets)
			{
				// Every target in range takes the full attackPower with the boss's colors.
				target.Hit(colors, attackPower);
			}
			if (health <= 0)
			{
				return;
			}
		}
	}
	
	// ボスの攻撃モーション開始.
	protected override void AttackMotion(System.Action completeHandler)
	{
		// Clearing attackCancel here means a cancel from an earlier attack does not suppress this
		// one.
		isPlayingAnimation = true;
		attackCancel = false;

		// Stopping first makes "Attack" restart from its beginning.
		bossAnimation.Stop();
		SetAnimation("Attack");
		
		withinAttackMotion = true;
		// Damage is dealt later, in OnCompletedWaitAttackMotion, and never here.
		onCompleteWaitAttackMotion = completeHandler;
		updator = CheckAndOnCompletedAttack;

		// Started by name so CancelAttack can stop it with StopCoroutine("WaitAndAttack").
		StartCoroutine("WaitAndAttack");
	}
	
	// ダメージを与えたらisActionをfalse、isPlayするまで待つ.
	private IEnumerator WaitAndAttack()
	{
		// attackWaitTime comes from BossAnimations per enemy, 1.5 s by default, and it times the
		// hit within the animation.
		yield return new WaitForSeconds(attackWaitTime);

		OnCompletedWaitAttackMotion();
	}
	
	// ダメージを与えたらisActionをfalse、isPlayするまで待つ.
	private void OnCompletedWaitAttackMotion()
	{
		// A cancelled attack ends quietly, with no sound and no damage, and the flag is used up.
		if (attackCancel)
		{
			attackCancel = false;
			onCompleteWaitAttackMotion = null;
			withinAttackMotion = false;
			
			return;
		}

		// The attack sound plays just before the damage handler.
		Audio.PlaySE(AudioClips.Find("SE_F_04"));

		if (onCompleteWaitAttackMotion != null)
		{
			onCompleteWaitAttackMotion();
		}
	}
	
	// isPlayingでisActionチェック、攻撃が終わって歩き始める.
	private void CheckAndOnCompletedAttack()
	{
		// Called as the updator each frame until the "Attack" clip stops, then it returns the boss
		// to waiting.
		if (!bossAnimation.IsPlaying("Attack"))
		{
			withinAttackMotion = false;
			withinAttack = false;
			// waitAttack stays true until SetAttackTimer's cooldown ends, so
			// StartAttackMotionInternal waits in the meantime.
			waitAttack = true;
			
			updator           = OvserveAttackTargets;
			state             = FieldCharacterState.WaitAttack;
			updator           = OvserveAttackTargets;
			attackWaitCompleted = StartAttackMotion;
			
			// The next attack comes through attackWaitCompleted = StartAttackMotion when the timer
			// fires.
			SetAttackTimer();
			
			OnCompletedMotion();
			
			isPlayingAnimation = false;
			
			// While paused the boss stands instead of walking on.
			if (!PauseManager.withinPause)
			{
				StartMotion(Motion.Walk);
			}
			else
			{
				StartMotion(Motion.Stand);
			}
		}
	}
	
	//------------------------------------------
	//	内部関数
	//------------------------------------------
	public void SetCharacterId(string id)
	{

	}

	// 味方のブレ時
	public bool CanHitAlly(FieldCharacterColor attackCharacterColor)
	{
		return true;
	}

	// 敵のブレ時
	public bool CanHitEnemy(FieldCharacterColor attackCharacterColor)
	{
		// テストモードのとき、無敵になる.
		if (EnemyManager.DisableAllyAttack)
		{
			return false;
		}

		// 敵属性が無属性の時
		if(colors[0] == FieldCharacterColor.None)
		{
			// A boss with no color can be hit by any color. Otherwise the attack's color must
			// match one of the boss's colors.
			return true;
		}
	
		// 属性がボスの属性
		foreach(FieldCharacterColor color in colors)
		{
			if(color == attackCharacterColor)
			{
				return true;
			}
		}

		return false;
	}

	//--------------------------------------------
	//	ボスエネミー
	//--------------------------------------------

	// モーション完了
	void OnCompleteDeployEnemy()
	{
		bossAnimation.CrossFade(animationStand);

		var position = transform.localPosition;
		position.z -= 1;
		position.y += 30;

		// The landing effect goes 30 units up and 1 nearer on z so it draws in front of the boss,
		// and it is turned 90° on Y.
		var effect = Teltetor.Utils.InstantiateGameObject(fallCompleteEffect, position, SingletonMonoBehaviour<Field>.Instance.transform);
		effect.transform.localRotation = Quaternion.Euler(0, 90, 0);

		// サウンド
		if(detailEnemy.type == EnemySet.EnemyType.LastBoss)
		{
			Audio.PlaySE(AudioClips.Find("SE_F_16"));
		}
		else
		{
			Audio.PlaySE(AudioClips.Find("SE_F_15"));
		}

	}

	//--------------------------------------------
	//	ボスアライド
	//--------------------------------------------

	// 登場モーション
	public void StartDeployMotion(Vector3 toPosition)
	{
		// スパイン開始.
		bossAnimation.Stop();
		// Play, not CrossFade, so the deploy clip starts at once.
		bossAnimation.Play(animationDeploy);

		// 登場モーションコンポーネント追加.
		var component = gameObject.AddComponent<FieldMonsterDeployMotion>();
		// The added component moves the boss to toPosition and calls OnCompleteDeployAlly when it
		// arrives.
		component.StartMotion(toPosition, OnCompleteDeployAlly);
	}

	// モーション完了
	void OnCompleteDeployAlly()
	{
		var position = transform.localPosition;
		position.z -= 1;
		position.y += 30;

		var effect = Teltetor.Utils.InstantiateGameObject(fallCompleteEffect, position, SingletonMonoBehaviour<Field>.Instance.transform);
		effect.transform.localRotation = Quaternion.Euler(0, 90, 0);
		
		// 演出開始.
		StartCoroutine(DeployDirection());

		// サウンド
		Audio.PlaySE(AudioClips.Find("SE_F_15"));
	}

	// 登場演出
	// 近くの敵にノックバックを与える
	private IEnumerator DeployDirection()
	{
		FieldCamera.StartShake(1.0f);
		// During the deploy, characters entering the attack range are only collected for the
		// knockback burst.
		attackCollider.onAttackTargetEnter = GetKnockBackColliders;
		StartCoroutine(WaitKnockBackAll());
		
		// The two waits add up to 2.5 s before normal targeting is restored.
		yield return new WaitForSeconds(0.5f);
		
		yield return new WaitForSeconds(2.0f);

		//ひと段落したらノックバック
		// 登場演出完了
		attackCollider.onAttackTargetEnter = OnAttackTargetEnter;
		// Reset is called after the normal enter callback is restored.
		attackCollider.Reset();
		
		StartMotion(FieldBoss.Motion.Walk);
	}

	//--------------------------------------------
	//	共通
	//--------------------------------------------

	// 中断開始時にTweenを一時停止させる.
	protected override void OnStartedSoftPause()
	{
		// Pauses tweens such as the knockback slide and the tremble, so they stay in step with the
		// soft pause.
		LeanTween.pause(gameObject);
	}
	
	// 中断終了時にTweenを再開させる.
	protected override void OnCompletedSoftPause()
	{
		LeanTween.resume(gameObject);
	}
	
	// ノックバック.
	public override void KnockBack()
	{
		base.KnockBack();
		
		LeanTween.cancel(gameObject);
		CancelAttack();
		SetAnimation("Hit");

		// Zeroing the threshold makes OnHit's knockback branch fire only once per spawn.
		nextKnockBackHealth = 0;
		// Slides the boss by KnockBackDistance against its moving direction over 0.5 s; with
		// moveDirection -1 the slide goes toward +x. The motion ends only when the tween
		// completes, which releases any request queued meanwhile.
		LeanTween.move(gameObject, new Vector3(transform.localPosition.x - moveDirection * FieldSettings.KnockBackDistance, transform.localPosition.y, transform.localPosition.z), 0.5f).setOnComplete( () => {
			OnCompletedMotion();
			if( TurnManager.GetState() == TurnManager.State.FieldActive )
			{
				WalkOrAttack();
			}
			else
			{
				StartMotion(Motion.Stand);
			}
		});

	}

	private float nextHitMotionHealth = 0;
	private float nextKnockBackHealth = 0;

	// ヒット発生
	void OnHit()
	{
		healthMeter.UpdateMeter(health);

		// The knockback check comes first, so a hit that drops health below both thresholds gives
		// only the knockback. The hit reaction can still fire on a later hit.
		if (health < nextKnockBackHealth && nextKnockBackHealth != 0)
		{
			StartMotion(Motion.KnockBack);
		}
		else if (health < nextHitMotionHealth && nextHitMotionHealth != 0)
		{
			// 攻撃中止
			CancelAttack();
			SetAnimation(animationHit);
			// Zeroed so the hit reaction happens once. The motion ends at once, since there is no
			// tween to wait for.
			nextHitMotionHealth = 0;

			OnCompletedMotion();
			if( TurnManager.GetState() == TurnManager.State.FieldActive )
			{
				WalkOrAttack();
			}
			else
			{
				StartMotion(Motion.Stand);
			}
		}
	}

	// 攻撃キャンセル.
	void CancelAttack()
	{
		// WaitAndAttackを終了させる.
		attackCancel = true;
		
		// 攻撃待機状態へ.
		state = FieldCharacterState.WaitAttack;
		updator = OvserveAttackTargets;
		
		withinAttackMotion = false;
		withinAttack = false;

		StopCoroutine("WaitAndAttack");
	}

	// モーション開始.
	private void StartMotion(Motion motion)
	{
		switch (currentMotion)
		{
			case Motion.Hit:
				// Requests made during Hit or KnockBack are queued; only the last one is kept.
				nextMotion = motion;
				return;
			
			case Motion.KnockBack:
				nextMotion = motion;
				return;

			case Motion.Attack:
				if (motion == Motion.KnockBack)
				{
					// A knockback interrupts an attack: the attack is cancelled so its pending
					// damage is dropped.
					CancelAttack();
				}
				break;
		}

		// Any other case replaces the current motion right away.
		currentMotion = motion;
		StartMotion();
	}

	// モーション開始.
	private void StartMotion()
	{
		Debug.Log("start motion:" + currentMotion);
		switch (currentMotion)
		{
			case Motion.Walk:
				StartWalk();
				break;
			
			case Motion.Stand:
				Stand();
				break;
			
			case Motion.Attack:
				StartAttackMotionInternal();
				break;
			
			case Motion.KnockBack:
				KnockBack();
				break;
		
			case Motion.Hit:
				HitMotion();
				break;			
		}
	}

	// モーション終了.
	private void OnCompletedMotion()
	{
		// Clears the current motion first, so a queued request can start and a plain completion
		// leaves the boss free.
		currentMotion = Motion.None;
		if (nextMotion != Motion.None)
		{
			currentMotion = nextMotion;
			nextMotion = Motion.None;
			StartMotion();
		}
	}

	// 現在攻撃中かどうか.
	public bool WithinAttack()
	{
		// Exposes the attack flag to other code.
		return withinAttack;
	}
}
