/*
 * Holds the release counts for the stone, jail cell, tomb and curse gimmicks as serialized fields
 * on a singleton. Static read-only properties expose them through Instance. Gimmick Spawn methods
 * pass these values to ReleasableGimmick.InitializeReleaseCount, so a changed value only affects
 * gimmicks spawned afterwards.
 */
using UnityEngine;

// ギミックの各パラメータ設定
public class GimmickSettings : SingletonMonoBehaviour<GimmickSettings>
{
    /// <summary>
    /// These defaults apply unless the serialized data overrides them; the numbered variants
    /// default to counts of 1 to 4.
    /// </summary>
    [SerializeField] private int releaseCountStone1 = 1;    // ひび割れ地面1
    [SerializeField] private int releaseCountStone2 = 2;    // ひび割れ地面2
    [SerializeField] private int releaseCountStone3 = 3;    // ひび割れ地面3
    [SerializeField] private int releaseCountStone4 = 4;    // ひび割れ地面4
    [SerializeField] private int releaseCountJailCell1 = 1; // 檻1
    [SerializeField] private int releaseCountJailCell2 = 2; // 檻2
    [SerializeField] private int releaseCountTomb1 = 1;     // 墓1
    [SerializeField] private int releaseCountTomb2 = 2;     // 墓2
    [SerializeField] private int releaseCountTomb3 = 3;     // 墓3
    [SerializeField] private int releaseCountTomb4 = 4;     // 墓4
    [SerializeField] private int releaseCountCurse = 1;     // 呪いのキューブ

    /// <summary>
    /// Each getter goes through Instance, so reading it needs the singleton to be available.
    /// </summary>
    public static int ReleaseCountStone1   { get { return Instance.releaseCountStone1; } }
    public static int ReleaseCountStone2   { get { return Instance.releaseCountStone2; } }
    public static int ReleaseCountStone3   { get { return Instance.releaseCountStone3; } }
    public static int ReleaseCountStone4   { get { return Instance.releaseCountStone4; } }
    /// <summary>
    /// Read by GimmickJailCell1.Spawn; the next property is read by GimmickJailCell2.Spawn.
    /// </summary>
    public static int ReleaseCountJailCell1 { get { return Instance.releaseCountJailCell1; } }
    public static int ReleaseCountJailCell2 { get { return Instance.releaseCountJailCell2; } }
    public static int ReleaseCountTomb1   { get { return Instance.releaseCountTomb1; } }
    public static int ReleaseCountTomb2   { get { return Instance.releaseCountTomb2; } }
    public static int ReleaseCountTomb3   { get { return Instance.releaseCountTomb3; } }
    public static int ReleaseCountTomb4   { get { return Instance.releaseCountTomb4; } }
    public static int ReleaseCountCurse   { get { return Instance.releaseCountCurse; } }
}
