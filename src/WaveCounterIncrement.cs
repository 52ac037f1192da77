using UnityEngine;

/// <summary>
/// Marks the lead enemy of each queued wave (one per wave, so a wave counts once); the number of
/// waves is EnemyManager's count of these.
/// </summary>
public class WaveCounterIncrement : MonoBehaviour
{
}
