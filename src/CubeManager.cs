/*
 * Keeps the scene-wide lists of cubes, gimmicks and cubes under a special effect, all reached
 * through static methods on Instance. Add/Remove and AddGimmick/RemoveGimmick fill and empty these
 * lists, and the query methods scan them to tell whether the board has settled, to find a special
 * cube and to count colours. Awake must run before any static call, because the lists are created
 * there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CubeManager : SingletonMonoBehaviour<CubeManager>
{
    // キューブリスト
    private List<CubeNormal> cubes;
    // 特殊効果が適用されているキューブのリスト
    private List<CubeNormal> specialCubes;
    // ギミックリスト
    private List<GimmickBase> gimmicks;

    // Use this for initialization
    private void Awake()
    {
        base.Awake();
        cubes = new List<CubeNormal>();
        gimmicks = new List<GimmickBase>();
        specialCubes = new List<CubeNormal>();
    }

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public static void Add(CubeNormal cube)
    {
        // Duplicate registrations are ignored, so each cube is in the list at most once and Remove
        // needs only one List.Remove.
        if (Instance.cubes.Contains(cube))
        {
            return;
        }
        Instance.cubes.Add(cube);
    }

    public static void Remove(CubeNormal cube)
    {
        // No other member shrinks specialCubes, so clearing the cube's entries here is the only
        // way ExistsAffectingSpecialCube turns false again.
        if (Instance.specialCubes.Contains(cube))
        {
            Instance.specialCubes.RemoveAll(special => special == cube);
        }
        Instance.cubes.Remove(cube);
    }

    public static void AddGimmick(GimmickBase gimmick)
    {
        if (Instance.gimmicks.Contains(gimmick))
        {
            return;
        }
        Instance.gimmicks.Add(gimmick);
    }

    public static void RemoveGimmick(GimmickBase gimmick)
    {
        Instance.gimmicks.Remove(gimmick);
    }

    /// <summary>
    /// キューブに特殊効果を適用する
    /// </summary>
    /// <param name="cube">キューブノーマル</param>
    public static void AddAffectingSpecialCube(CubeNormal cube)
    {
        // No duplicate check here, unlike Add; Remove drops every entry of the cube.
        Instance.specialCubes.Add(cube);
    }

    /// <summary>
    /// 特殊効果が適用されているキューブが存在するかどうか
    /// </summary>
    /// <returns></returns>
    public static bool ExistsAffectingSpecialCube()
    {
        // True while at least one marked cube has not yet gone through Remove.
        if (Instance.specialCubes.Count > 0)
        {
            return true;
        }
        return false;
    }

    public static bool ExistsFallingCube()
    {
        foreach (CubeNormal cube in Instance.cubes)
        {
            if (cube.Falling())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The board counts as settled only when no cube has a special effect, no gimmick has isDespawn
    /// set and no cube is falling or matched. The checks run in that order, and the first one that
    /// fails returns false.
    /// </summary>
    public static bool IsStable()
    {
        // 特殊効果が適用されているキューブがあるか?
        if (ExistsAffectingSpecialCube())
        {
            return false;
        }

        // ギミックを行使できるか？
        foreach (GimmickBase gimmick in Instance.gimmicks)
        {
            if (gimmick.isDespawn)
            {
                return false;
            }
        }

        // 落下中、または、消え中のキューブがあるか？
        foreach (CubeNormal cube in Instance.cubes)
        {
            if (cube.Falling() || cube.matched)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// エリア消し、十字消し、カラー消しのいずれかのキューブを検索する
    /// </summary>
    /// <returns></returns>
    public static CubeNormal FindSpecialCube()
    {
        // Returns the first Area, Cross or Color cube in registration order, or null when there is
        // none.
        return Instance.cubes.Find(cube => cube.type == CubeType.Area || cube.type == CubeType.Cross || cube.type == CubeType.Color);
    }

    /// <summary>
    /// ミッションで必要なパズル色の数を数える
    /// </summary>
    /// <returns>パズルの色を示すキー</returns>
    public static Dictionary<CubeColor, int> CountColors()
    {
        // Example: two cubes with the same puzzle colour, one cube of another colour and one
        // ZombieGray cube give two keys, with counts 2 and 1. A colour that no cube has gets no
        // key at all, not a zero count.
        Dictionary<CubeColor, int> puzzleColorDic = new Dictionary<CubeColor, int>();
        foreach (CubeNormal cube in Instance.cubes)
        {
            if (cube.color == CubeColor.ZombieGray ||
                cube.color == CubeColor.None ||
                cube.color.GetPuzzleColor() == CubeColor.Invalid)
            {
                // ゾンビ色と色なしの場合は無視
                // Special cubes (the firing bomb too) and the princess are Invalid: no colour either.
                continue;
            }

            // パズル色で判断
            CubeColor puzzleColor = cube.color.GetPuzzleColor();
            if (!puzzleColorDic.ContainsKey(puzzleColor))
            {
                puzzleColorDic.Add(puzzleColor, 0);
            }
            puzzleColorDic[puzzleColor]++;
        }
        return puzzleColorDic;
    }
}
