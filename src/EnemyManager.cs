/*
 * Runs the stage's enemy waves as a queue: setup code enqueues each wave through AddQueue, and
 * in-game events then pull waves off one at a time. A repeat Ready event or a WaveEnd dequeues the
 * next wave into currentWave, and TurnStart sets it marching and hooks each enemy's death
 * callbacks. Deaths remove enemies from currentWave, and once the last death motion finishes with
 * waves still queued, WaveEnd is broadcast, which closes the loop. Static accessors give other
 * code the current wave's enemies, colors, march speed and wave number, and a counter tracks
 * nested requests to disable ally attacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyManager : SingletonMonoBehaviour<EnemyManager>
{
    public const float DeployFallAmount = 250;

    /// <summary>
    /// Cap on the current wave's list in AddEnemyCurrentWave; an enemy arriving when the list
    /// already holds 99 gets FieldEnemyForceDestroy instead of joining.
    /// </summary>
    public const int EnemyMax = 99;
    /// <summary>
    /// Local x that PrepareNextWave moves a wave's first enemy to, with the others keeping their
    /// offsets; AddEnemyCurrentWave also places new enemies near it.
    /// </summary>
    public const float InitialPosition = 260f;

    /// <summary>
    /// Local x that DeActiveAllEnemyWithoutFirst moves each waiting wave's first enemy back to,
    /// with the rest of that wave keeping their spacing.
    /// </summary>
    public float WaitPosition = 600f;

    public DeployCounter deployCounter;
    public EffectTombstoneBackground effectTombstone;

    public GameObject warningBoss;

    /// <summary>
    /// Distinct non-Invalid colors of the marching wave, rebuilt in StartMarchCurrentWave;
    /// SetColors can replace the list outright.
    /// </summary>
    private List<FieldCharacterColor> colors;

    private WaveDetail currentWave;
    /// <summary>
    /// Appear callbacks still pending from PrepareNextWave; reaching zero sends TurnEnd.
    /// </summary>
    private int nextWaveEnemyCount;
    /// <summary>
    /// Set once the current wave starts marching, so later TurnStart events don't restart it;
    /// cleared when a new wave is dequeued or when every enemy has finished going back after a
    /// Continue.
    /// </summary>
    private bool withinMarchingCurrentWave;
    /// <summary>
    /// Number of outstanding disable requests; ally attacks stay disabled while it is above zero,
    /// so overlapping requests nest.
    /// </summary>
    private int disableAllyAttackCounter;

    /// <summary>
    /// Total waves ever enqueued; together with the queue length it gives the current wave number.
    /// </summary>
    private int waveCount;
    private Queue<WaveDetail> waveQueue;

    public static int NumberOfEnemiesAlive
    {
        get
        {
            // Enemies leave the list in OnDeadImmediate, so this count drops as soon as an enemy's
            // onDead fires, before its death motion ends.
            return Instance.currentWave.GetEnemyCount();
        }
    }

    

    public static bool DisableAllyAttack
    {
        get
        {
            if (Instance.disableAllyAttackCounter > 0)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // AddQueue and the event handlers use these collections, so they are created in Awake
        // rather than in Start.
        base.Awake();
        waveQueue = new Queue<WaveDetail>();
        colors = new List<FieldCharacterColor>();
        withinMarchingCurrentWave = false;
        waveCount = 0;
    }

    void Start()
    {
        EventChannel.inGameEventReceiver += ReceiveInGameEvent;
        EventChannel.fieldEventReceiver += ReceiveFieldEvent;
    }
    void Update()
    {
    }
    public void ReceiveInGameEvent(InGameEvent eventId, object data)
    {
        switch (eventId)
        {
            case InGameEvent.Ready:
                // Only a repeat Ready resets the field: the waves queued behind the head are
                // pulled back or hidden, and then the head wave becomes current.
                bool isFirstInit = (bool)data;
                if (isFirstInit == false)
                {
                    DeActiveAllEnemyWithoutFirst();
                    InitializeCurrentWave();
                }
                break;
            case InGameEvent.Start:
                break;
            case InGameEvent.TurnStart:
                // TurnStart fires every turn; the flag stops an already marching wave from
                // re-registering its callbacks and restarting its walks.
                if (withinMarchingCurrentWave == false)
                {
                    StartMarchCurrentWave();
                }
                break;
            case InGameEvent.UserInputStart:
                break;
            case InGameEvent.WaveEnd:
                // WaveEnd is sent by OnCompletedDead when a wave is cleared and more waves remain.
                PrepareNextWave();
                break;
            case InGameEvent.Continue:
                // Continue sends the current enemies back; OnCompletedGoBack then re-arms
                // marching.
                GoBackAll();
                break;
        }
    }

    public void ReceiveFieldEvent(FieldEvent eventId, object data)
    {
    }


    /// <summary>
    /// Adds the queue.
    /// </summary>
    /// <param name='alignmentValue'>
    /// Alignment value.
    /// </param>
    /// <param name='enemy'>
    /// Enemy.
    /// </param>
    public static void AddQueue(float alignmentValue, FieldCharacter enemy, float marchSpeed)
    {
        // A lone enemy is wrapped as a one-enemy wave so it goes through the same list-based path
        // as the other overload.
        List<FieldCharacter> list = new List<FieldCharacter>();
        enemy.gameObject.AddComponent<WaveCounterIncrement>();
        list.Add(enemy);
        Instance.waveQueue.Enqueue(new WaveDetail(alignmentValue, list, marchSpeed));
        Instance.waveCount++;
        FieldEnemyMoveMotion enemyMover = enemy.GetComponent<FieldEnemyMoveMotion>();
        enemyMover.SetInitialPosition(enemy.transform.localPosition.x);
    }

    
    /// <summary>
    /// Adds the queue.
    /// </summary>
    /// <param name="alignmentValue">Alignment value.</param>
    /// <param name="enemies">Enemies.</param>
    /// <param name="marchSpeed">March speed.</param>
    public static void AddQueue(float alignmentValue, List<FieldCharacter> enemies, float marchSpeed)
    {

        // The list must not be empty, because enemies[0] throws otherwise; only the first enemy
        // gets the WaveCounterIncrement marker.
        enemies[0].gameObject.AddComponent<WaveCounterIncrement>();
        // The caller's list is stored by reference, so removals on death also change that list.
        Instance.waveQueue.Enqueue(new WaveDetail(alignmentValue, enemies, marchSpeed));
        Instance.waveCount++;
        foreach (FieldCharacter enemy in enemies)
        {
            FieldEnemyMoveMotion enemyMover = enemy.GetComponent<FieldEnemyMoveMotion>();
            enemyMover.SetInitialPosition(enemy.transform.localPosition.x);
        }
    }

    /// <summary>
    /// Resets the waves queued behind the head. The head is skipped because InitializeCurrentWave
    /// dequeues it next; the second wave fades out while sliding back, and every later wave is
    /// hidden and moved at once. Each wave is shifted by one amount so that its first enemy ends at
    /// WaitPosition: a first enemy at x=900 with WaitPosition 600 gives toMarginX 300, and every
    /// member moves 300 to the left.
    /// </summary>
    private void DeActiveAllEnemyWithoutFirst()
    {
        bool isFirst = true;
        bool isFirstEnemy = true;
        foreach (WaveDetail waveDetail in waveQueue)
        {
           
            if (isFirst)
            {
                isFirst = false;
                continue;
            }

            float positionX = waveDetail.enemies[0].transform.localPosition.x;

            float toMarginX = positionX - WaitPosition;

            if (isFirstEnemy)
            {
                foreach (FieldCharacter enemy in waveDetail.enemies)
                {
                    FieldEnemyTweenAlpha enemyTweenAlpha = enemy.gameObject.AddComponent<FieldEnemyTweenAlpha>();

                    // Only x changes; y and z are kept.
                    Vector3 backPosition = new Vector3(enemy.transform.localPosition.x - toMarginX, enemy.transform.localPosition.y, enemy.transform.localPosition.z);

                    enemyTweenAlpha.StartFadeOut(backPosition);
                }
                isFirstEnemy = false;
            }
            else
            {

                foreach (FieldCharacter enemy in waveDetail.enemies)
                {
                    enemy.gameObject.SetActive(false);
                    enemy.transform.localPosition = new Vector3(enemy.transform.localPosition.x - toMarginX, enemy.transform.localPosition.y, enemy.transform.localPosition.z);
                }
            }
        }

    }



    /// <summary>
    /// Dequeues the next wave and brings it in so that its first enemy ends at InitialPosition and
    /// the others keep their spacing: a first enemy at x=600 gives toMarginX 340, so an enemy at
    /// 650 appears toward 310. Each Appear reports to OnCompletedPrepareNextWave, which ends the
    /// turn once every enemy has arrived.
    /// </summary>
    private void PrepareNextWave()
    {
        InitializeCurrentWave();
        float toPosition;
        float toMarginX = currentWave.enemies[0].transform.localPosition.x - InitialPosition;
        // The counter is set before any Appear starts, since each completion decrements it.
        nextWaveEnemyCount = currentWave.enemies.Count;
        FieldEnemyMoveMotion lastFieldEnemyMoveMotion = null;
        foreach (FieldCharacter enemy in currentWave.enemies)
        {
            enemy.gameObject.SetActive(true);
            lastFieldEnemyMoveMotion = enemy.gameObject.GetComponent<FieldEnemyMoveMotion>();
            toPosition = enemy.transform.localPosition.x - toMarginX;
            lastFieldEnemyMoveMotion.Appear(toPosition, OnCompletedPrepareNextWave);
        }

        // Non-null only when the wave had enemies, and the boss flag goes to the last enemy
        // iterated. IsLastWave is checked after the dequeue, so it is true when this wave was the
        // final one queued.
        if (lastFieldEnemyMoveMotion != null)
        {
            if (EnemyManager.IsLastWave() && StageData.cachedStageDetail.existsBoss)
            {
                lastFieldEnemyMoveMotion.boss = true;
                warningBoss.SetActive(true);
            }
        }

        EventChannel.SendNotification(InGameEvent.PrepareNextWave, null);
    }


    private void OnCompletedPrepareNextWave()
    {
        nextWaveEnemyCount--;
        if (nextWaveEnemyCount <= 0)
        {
            EventChannel.SendNotification(InGameEvent.TurnEnd, null);
        }
    }


    /// <summary>
    /// March the current wave.
    /// </summary>
    private void StartMarchCurrentWave()
    {
        // Starts every enemy of the current wave walking and rebuilds the color set. Handlers are
        // removed before they are added, so an enemy already hooked by AddEnemyCurrentWave, or a
        // wave marching again after a Continue, gets each callback only once.
        withinMarchingCurrentWave = true;
        colors.Clear();
        foreach (FieldCharacter enemy in currentWave.enemies)
        {
            enemy.onCompletedDead -= OnCompletedDead;
            enemy.onDead -= OnDeadImmediate;

            enemy.onCompletedDead += OnCompletedDead;
            enemy.onDead += OnDeadImmediate;
            enemy.StartWalk();

            foreach (FieldCharacterColor color in enemy.colors)
            {
                if (color == FieldCharacterColor.Invalid)
                {
                    continue;
                }
                // Find yields the matching color, which can't be Invalid after the skip above, or
                // default(FieldCharacterColor) when nothing matches; the color is added only when
                // the result equals Invalid.
                if (colors.Find(delegate(FieldCharacterColor data)
                    {
                    return data == color;
                }) == FieldCharacterColor.Invalid)
                {
                    colors.Add(color);
                }
            }
        }
    }

    /// <summary>
    /// Makes the next queued wave current and resets the marching flag so the next TurnStart
    /// marches it; Queue.Dequeue throws when nothing is queued.
    /// </summary>
    private void InitializeCurrentWave()
    {
        withinMarchingCurrentWave = false;
        currentWave = waveQueue.Dequeue();

        foreach (FieldCharacter enemy in currentWave.enemies)
        {
            enemy.Appear();
        }
        EnemyCounter.SetVisible(true);
        EnemyCounter.UpdateEnemy(currentWave.enemies);
    }

    /// <summary>
    /// Takes the enemy out of the wave at once, so counts and targeting skip it during its death
    /// motion; the handler unsubscribes itself and runs once per enemy.
    /// </summary>
    private void OnDeadImmediate(FieldCharacter enemy)
    {
        enemy.onDead -= OnDeadImmediate;
        currentWave.RemoveEnemy(enemy);
        EnemyCounter.UpdateEnemy(currentWave.enemies);
    }

    /// <summary>
    /// The wave ends only after a death motion completes and the wave is empty; when the queue is
    /// also empty (last wave), no WaveEnd is sent.
    /// </summary>
    private void OnCompletedDead(FieldCharacter enemy)
    {
        enemy.onCompletedDead -= OnCompletedDead;
        if (currentWave.GetEnemyCount() <= 0 && waveQueue.Count >= 1)
        {
            EventChannel.SendNotification(InGameEvent.WaveEnd, null);
        }
    }

    /// <returns>
    /// <c>true</c>, when exists alive enemy was existsed, <c>false</c> otherwise.
    /// </returns>
    public static bool ExistsAliveEnemy()
    {
        // Checks health rather than list membership, since an enemy stays listed until its onDead
        // handler removes it.
        foreach (FieldCharacter enemy in Instance.currentWave.enemies)
        {
            if (enemy.health > 0)
            {
                return true;
            }
        }
        return false;
    }

    public static void SetColors(List<FieldCharacterColor> colors)
    {
        // Replaces the reference, and StartMarchCurrentWave later clears and refills whichever
        // list is held, so the caller's list changes then.
        Instance.colors = colors;
    }

    public static List<float> GetAllEnemyEdgePositionsX()
    {
        List<float> positions = new List<float>();
        foreach (FieldCharacter enemy in Instance.currentWave.enemies)
        {
            positions.Add(enemy.GetEdgePositionOfEnemy());
        }
        return positions;
    }

    public static List<FieldCharacterColor> GetColors()
    {
        return Instance.colors;
    }

    public static FieldCharacter GetCurrentEnemy()
    {
        // The front of the wave list, or null when the wave is empty.
        return Instance.currentWave.GetCurrentEnemy();
    }

    /// <summary>
    /// Adds an enemy spawned mid-wave to the current wave near InitialPosition. Its death handlers
    /// are hooked here because StartMarchCurrentWave only covers enemies present when marching
    /// began.
    /// </summary>
    public static void AddEnemyCurrentWave(FieldEnemy enemy)
    {
        FieldEnemyMoveMotion enemyMover = enemy.GetComponent<FieldEnemyMoveMotion>();
        // Random.Range with ints excludes the maximum, so the offset is -40..39; the position is
        // set even when the cap then rejects the enemy.
        enemyMover.SetInitialPosition(InitialPosition + Random.Range(-40, 40));

        if (Instance.currentWave.enemies.Count >= EnemyMax)
        {
            enemy.gameObject.AddComponent<FieldEnemyForceDestroy>();
            return;
        }

        enemy.onCompletedDead += Instance.OnCompletedDead;
        enemy.onDead += Instance.OnDeadImmediate;
        Instance.currentWave.enemies.Add(enemy);
        // While the GenerateCoin boost is active, each added enemy gets a coin generator set up
        // with the boost's value.
        if (BoostData.HasKey(BoostData.Key.GenerateCoin))
        {
            BoostData.Detail boost = BoostData.GetDetail(BoostData.Key.GenerateCoin);
            FieldEnemyCoinGenerator generator = enemy.gameObject.AddComponent<FieldEnemyCoinGenerator>();
            generator.Initialize(boost.value);
        }

        EnemyCounter.UpdateEnemy(Instance.currentWave.enemies);
        Instance.deployCounter.Increment();
    }

    /// <summary>
    /// Reference-counts disable requests: the tombstone effect shows when the count goes from 0 to
    /// 1 and hides when it returns to 0. An enable call with the count at zero is ignored, so the
    /// count can't go negative. Example: disable, disable, enable leaves the count at 1 with the
    /// effect still shown.
    /// </summary>
    public static void NotifyDisableAllyAttack(bool disable)
    {
        if(IsNullInstance())
        {
            return;
        }

        if (disable)
        {
            if(Instance.disableAllyAttackCounter == 0)
            {
                Instance.effectTombstone.Show();
            }
            Instance.disableAllyAttackCounter++;
        }
        else
        {
            if (Instance.disableAllyAttackCounter <= 0)
            {
                return;
            }
            Instance.disableAllyAttackCounter--;
            if (Instance.disableAllyAttackCounter <= 0)
            {
                Instance.effectTombstone.Hide();
            }
        }
    }

    /// <summary>
    /// True when nothing is queued, which makes the current wave the final one once it has been
    /// dequeued.
    /// </summary>
    public static bool IsLastWave()
    {
        if (Instance.waveQueue.Count <= 0)
        {
            return true;
        }
        return false;
    }

    public static int GetWaveCount()
    {
        return Instance.waveCount;
    }
    
    public static int GetCurrentWaveNumber()
    {
        // Number of waves dequeued so far: with 5 enqueued and 3 still queued, the current wave is
        // number 2.
        return Instance.waveCount - Instance.waveQueue.Count;
    }

    public static List<FieldCharacter> GetCurrentWaveAllEnemies()
    {
        // Returns the live list and not a copy, so changing it changes the wave.
        return Instance.currentWave.enemies;
    }

    public static FieldBoss FindBoss()
    {
        // GetEnemyCount treats a null list as zero, and this returns no boss in that case.
        if (Instance.currentWave.enemies == null)
        {
            return null;
        }

        FieldCharacter enemy = Instance.currentWave.enemies.Find(delegate(FieldCharacter data)
                                                                 {
            return data.bossFlag;
        });

        if (enemy != null)
        {
            // as yields null when the flagged enemy isn't a FieldBoss.
            return enemy as FieldBoss;
        }
        else
        {
            return null;
        }
    }



    public static float GetCurrentWaveMarchSpeed()
    {
        return Instance.currentWave.marchSpeed;
    }

    /// <summary>
    /// GoBack callbacks still pending from the last Continue.
    /// </summary>
    private int goBackEnemyCount;

    /// <summary>
    /// Each GoBack reports to OnCompletedGoBack; when all have returned, the marching flag is
    /// cleared so the next TurnStart marches this wave again, and the ready-after-continue signal
    /// is sent.
    /// </summary>
    private void GoBackAll()
    {
        goBackEnemyCount = 0;
        foreach (FieldCharacter enemy in Instance.currentWave.enemies)
        {
            FieldEnemyMoveMotion enemyMover = enemy.GetComponent<FieldEnemyMoveMotion>();
            enemyMover.GoBack(OnCompletedGoBack);
            goBackEnemyCount++;
        }
    }

    private void OnCompletedGoBack()
    {
        goBackEnemyCount--;
        if (goBackEnemyCount <=0)
        {
            withinMarchingCurrentWave = false;
            InGameStartDirection.SendReadyByContinue();
        }
    }

    /// <summary>
    /// One queued wave, with its enemies and march speed; the list shrinks as enemies die.
    /// </summary>
    private class WaveDetail
    {
        public float alignmentValue;
        public List<FieldCharacter> enemies;
        public float marchSpeed;

        public WaveDetail(float alignmentValue, List<FieldCharacter> enemies, float marchSpeed)
        {
            this.alignmentValue = alignmentValue;
            this.enemies = enemies;
            this.marchSpeed = marchSpeed;
        }

        public void RemoveEnemy(FieldCharacter character)
        {
            // The Contains guard makes removing an enemy that is already gone a no-op.
            if (enemies.Contains(character))
            {
                enemies.Remove(character);
            }
        }

        public int GetEnemyCount()
        {
            if (enemies == null)
            {
                return 0;
            }

            return enemies.Count;
        }
  

        public FieldCharacter GetCurrentEnemy()
        {
            if (enemies.Count > 0)
            {
                return enemies[0];
            }

            return null;

            
        }
    }
}
