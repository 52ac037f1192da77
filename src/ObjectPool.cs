/*
 * The prefab fields are set on the component, and Awake builds one BehaviourPool from each one,
 * with this object's transform as the second argument. Each pool is published through a static
 * property with a private setter, so other code reaches a pool as ObjectPool.Cube and the like
 * without holding this component. Adding a pooled prefab takes three matching edits: a field, a
 * property and a line in Awake.
 */
using UnityEngine;

/// <summary>
/// The in-game scene's pools, one per pooled prefab. The prefabs are set on the fields by whoever
/// builds the scene; Awake makes a pool of each, so the static pools belong to the current scene.
/// </summary>
public class ObjectPool : MonoBehaviour
{
	/// <summary>
	/// Each field pairs with the static property of the same name without the "prefab" prefix; a
	/// field left empty still gets a pool built from it.
	/// </summary>
	public GameObject prefabAlly;
	public GameObject prefabAllyPrincess;
	public GameObject prefabBoss;
	public GameObject prefabCube;
	public GameObject prefabEffectCoin;
	public GameObject prefabEffectCurseBubble;
	public GameObject prefabEffectDead;
	public GameObject prefabEffectDeployW;
	public GameObject prefabEffectHit;
	public GameObject prefabEnemy;
	public GameObject prefabEnemyPrincess;
	public GameObject prefabGimmickCurse;
	public GameObject prefabGimmickDeath;
	public GameObject prefabGimmickJailCell1;
	public GameObject prefabGimmickJailCell2;
	public GameObject prefabGimmickPrincessExit;
	public GameObject prefabGimmickStone1;
	public GameObject prefabGimmickStone2;
	public GameObject prefabGimmickStone3;
	public GameObject prefabGimmickStone4;
	public GameObject prefabGimmickTomb1;
	public GameObject prefabGimmickTomb2;
	public GameObject prefabGimmickTomb3;
	public GameObject prefabGimmickTomb4;
	public GameObject prefabGimmickWindow;

	/// <summary>
	/// Static properties outlive this component: they stay null until an ObjectPool wakes, keep
	/// their pools after it is destroyed, and each later Awake replaces them.
	/// </summary>
	public static BehaviourPool Ally { get; private set; }
	public static BehaviourPool AllyPrincess { get; private set; }
	public static BehaviourPool Boss { get; private set; }
	public static BehaviourPool Cube { get; private set; }
	public static BehaviourPool EffectCoin { get; private set; }
	public static BehaviourPool EffectCurseBubble { get; private set; }
	public static BehaviourPool EffectDead { get; private set; }
	/// <summary>
	/// This is the only pool built as BehaviourPool&lt;ParticleObject&gt;; every other pool uses
	/// the non-generic BehaviourPool.
	/// </summary>
	public static BehaviourPool<ParticleObject> EffectDeployW { get; private set; }
	public static BehaviourPool EffectHit { get; private set; }
	public static BehaviourPool Enemy { get; private set; }
	public static BehaviourPool EnemyPrincess { get; private set; }
	public static BehaviourPool GimmickCurse { get; private set; }
	public static BehaviourPool GimmickDeath { get; private set; }
	public static BehaviourPool GimmickJailCell1 { get; private set; }
	public static BehaviourPool GimmickJailCell2 { get; private set; }
	public static BehaviourPool GimmickPrincessExit { get; private set; }
	public static BehaviourPool GimmickStone1 { get; private set; }
	public static BehaviourPool GimmickStone2 { get; private set; }
	public static BehaviourPool GimmickStone3 { get; private set; }
	public static BehaviourPool GimmickStone4 { get; private set; }
	public static BehaviourPool GimmickTomb1 { get; private set; }
	public static BehaviourPool GimmickTomb2 { get; private set; }
	public static BehaviourPool GimmickTomb3 { get; private set; }
	public static BehaviourPool GimmickTomb4 { get; private set; }
	public static BehaviourPool GimmickWindow { get; private set; }

	/// <summary>
	/// Unity runs every Awake in a loaded scene before any Start, so Start methods find the pools
	/// built. Another object's Awake may run before this one, and then it still sees null or the
	/// previous scene's pools.
	/// </summary>
	void Awake()
	{
		// Despawned copies wait under this object, so they go away with the scene.
		Ally = new BehaviourPool(prefabAlly, transform);
		AllyPrincess = new BehaviourPool(prefabAllyPrincess, transform);
		Boss = new BehaviourPool(prefabBoss, transform);
		Cube = new BehaviourPool(prefabCube, transform);
		EffectCoin = new BehaviourPool(prefabEffectCoin, transform);
		EffectCurseBubble = new BehaviourPool(prefabEffectCurseBubble, transform);
		EffectDead = new BehaviourPool(prefabEffectDead, transform);
		EffectDeployW = new BehaviourPool<ParticleObject>(prefabEffectDeployW, transform);
		EffectHit = new BehaviourPool(prefabEffectHit, transform);
		Enemy = new BehaviourPool(prefabEnemy, transform);
		EnemyPrincess = new BehaviourPool(prefabEnemyPrincess, transform);
		GimmickCurse = new BehaviourPool(prefabGimmickCurse, transform);
		GimmickDeath = new BehaviourPool(prefabGimmickDeath, transform);
		GimmickJailCell1 = new BehaviourPool(prefabGimmickJailCell1, transform);
		GimmickJailCell2 = new BehaviourPool(prefabGimmickJailCell2, transform);
		GimmickPrincessExit = new BehaviourPool(prefabGimmickPrincessExit, transform);
		// The numbered variants of stones, tombs and jail cells each get their own pool, since
		// each has its own prefab.
		GimmickStone1 = new BehaviourPool(prefabGimmickStone1, transform);
		GimmickStone2 = new BehaviourPool(prefabGimmickStone2, transform);
		GimmickStone3 = new BehaviourPool(prefabGimmickStone3, transform);
		GimmickStone4 = new BehaviourPool(prefabGimmickStone4, transform);
		GimmickTomb1 = new BehaviourPool(prefabGimmickTomb1, transform);
		GimmickTomb2 = new BehaviourPool(prefabGimmickTomb2, transform);
		GimmickTomb3 = new BehaviourPool(prefabGimmickTomb3, transform);
		GimmickTomb4 = new BehaviourPool(prefabGimmickTomb4, transform);
		GimmickWindow = new BehaviourPool(prefabGimmickWindow, transform);
	}
}
