/*
 * Turns matched cells into cube removals and reports the result once every overlapping removal has
 * finished. ReceivePuzzleEvent, subscribed in Start, filters the cells of a Matched event,
 * releases gimmicks and sets aside affected cubes, then hands the rest to a new
 * CubeRemoveObserver. Each observer calls OnCompleteRemoveCube when it is done, which starts
 * deployments and queues a Removed record. The queued records are sent together only when no
 * observer remains, so WithinMatch stays true across overlapping removals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CubeMatchController : SingletonMonoBehaviour<CubeMatchController> {

    private const int seIndexNormal = 0;
    private const int seIndexFever = 9;

    private List<CubeRemoveObserver> removeObservers;

    private List<PuzzleEventData.Removed> removedEventDataList;

    public static bool WithinMatch {
        get {
            return SingletonMonoBehaviour<CubeMatchController>.Instance.removeObservers.Count > 0;
        }
    }

    private List<string> matchSE = new List<string>() {
        "SE_P_05",
        "SE_P_06",
        "SE_P_07",
        "SE_P_08",
        "SE_P_09",
        "SE_P_10",
        "SE_P_11",
        "SE_P_12",
        "SE_P_13",
        "SE_P_14",
    };

    private void Awake() {
        this.removeObservers = new List<CubeRemoveObserver>();
        this.removedEventDataList = new List<PuzzleEventData.Removed>();
    }

    // Use this for initialization
    void Start() {
        // Paired with the unsubscription in OnDestroy, so the channel keeps no handler on a
        // destroyed controller.
        EventChannel.puzzleEventReceiver += this.ReceivePuzzleEvent;
    }

    // Update is called once per frame
    void Update() {
    }

    private void OnDestroy() {
        EventChannel.puzzleEventReceiver -= this.ReceivePuzzleEvent;
    }

    public void ReceivePuzzleEvent( PuzzleEvent eventId, object data ) {
        switch ( eventId ) {
            case PuzzleEvent.Matched: {
                    PuzzleEventData.Matched matchData = data as PuzzleEventData.Matched;
                    List<CubeMatrix.Data> list = matchData.cubeList;
                    List<CubeNormal> removeCubeList = new List<CubeNormal>();

                    // Each cell goes through the checks in order. Cells with no cube or no
                    // CubeBase are skipped, and gimmicks hit by a special cube or locked ones are
                    // released instead of the cube being removed. Empty cells and cubes already
                    // matched are skipped, and only what is left reaches removeCubeList.
                    for ( int i = 0; i < list.Count; i++ ) {
                        if ( list[i].cube == null ||
                             list[i].cube.isDestroy ) {
                            Debug.Log( "CubeMatchController:invalid match" );
                            continue;
                        }

                        CubeBase cubeBase = list[i].cube.gameObject.GetComponent<CubeBase>();
                        if ( cubeBase == null ) {
                            Debug.Log( "CubeMatchController:invalid match" );
                            continue;
                        }

                        CubeNormal cubeNormal = list[i].cube.gameObject.GetComponent<CubeNormal>();

                        // キャノン以外の特殊キューブに当たっているか
                        if ( matchData.specialCube &&
                             cubeBase.releasableGimmick != null ) {
                            cubeBase.releasableGimmick.TryRelease();
                            continue;
                        }

                        // 鍵がかかったキューブに当たっているか
                        if ( cubeBase.releasableGimmick != null &&
                             cubeBase.releasableGimmick.type == 0 ) {
                            cubeBase.releasableGimmick.TryRelease();
                            continue;
                        }

                        // Runs before the null and matched checks, so nearby gimmicks react to a
                        // plain match even if this cube is then rejected as already matched.
                        if ( !matchData.specialCube &&
                             cubeNormal != null ) {
                            cubeNormal.releaseGimmick.TryReleaseAround( cubeNormal );
                        }

                        // 空きスペースで、マッチが実行された
                        if ( cubeNormal == null ) {
                            continue;
                        }

                        if ( cubeNormal.matched ) {
                            Debug.LogError( "CubeMatchController:invalid match" );
                            continue;
                        }

                        // 消せないブロックに当たっているか
                        if ( list[i].backgroundGimmick != null ) {
                            ReleasableGimmick releasable = list[i].backgroundGimmick.go.GetComponent<ReleasableGimmick>();
                            if ( releasable != null ) {
                                releasable.TryRelease();
                            }
                        }

                        removeCubeList.Add( cubeNormal );
                    }

                    if ( removeCubeList.Count > 0 ) {
                        List<CubeNormal> deleteCubes = new List<CubeNormal>();
                        List<CubeNormal> affectCubes = new List<CubeNormal>();

                        {
                            // Where is lazy and AddRange enumerates it once, so every Affect call
                            // sees the full removeCubeList. The removals come afterwards because
                            // changing a list while it is enumerated throws.
                            IEnumerable<CubeNormal> query = removeCubeList.Where( (removeCube) => {
                                // 影響を受けるノーマルキューブ
                                if ( removeCube.Affect( removeCubeList ) ) {
                                    return true;
                                }

                                // 影響を受けるスペシャルキューブ
                                CubeSpecialBase specialCube = removeCube.specialCubeComponent;
                                if ( specialCube == null ) {
                                    return false;
                                }
                                if ( specialCube.affected ) {
                                    return true;
                                }
                                return false;
                            } );
                            affectCubes.AddRange( query );
                            // Cubes set aside here take no part in the Match pass or in the
                            // observer below.
                            foreach ( var v in affectCubes ) {
                                removeCubeList.Remove( v );
                            }
                        }

                        // Every remaining cube gets Match with the same list, and those for which
                        // it returns false are taken out only after the loop. Match therefore
                        // still sees those cubes in the list.
                        foreach ( var removeCube in removeCubeList ) {
                            bool destroy = removeCube.Match( removeCubeList, matchData.delay );
                            if ( !destroy ) {
                                deleteCubes.Add( removeCube );
                            }
                        }

                        foreach ( var deleteCube in deleteCubes ) {
                            removeCubeList.Remove( deleteCube );
                        }

                        // The observer is created even if every cube was set aside. It is tracked
                        // before Initialize, so a completion that reaches OnCompleteRemoveCube,
                        // even during Initialize, finds it to remove.
                        CubeRemoveObserver removeObserver = new CubeRemoveObserver(removeCubeList, matchData.specialCube, this.OnCompleteRemoveCube);
                        this.removeObservers.Add(removeObserver);
                        removeObserver.Initialize();

                        // Played once per Matched event with at least one valid cube, not once per
                        // cube.
                        Audio.PlaySE(AudioClips.Find(this.GetMatchSE(true)));
                    }
                    break;
                }
            case PuzzleEvent.TouchSpecialCube: {
                    PuzzleEventData.TouchSpecialCube touchAreaCubeData = data as PuzzleEventData.TouchSpecialCube;
                    // A falling cube ignores the touch; otherwise Affect is called with no list of
                    // matched cubes.
                    if ( touchAreaCubeData.cubeNormal.withinFall == false ) {
                        touchAreaCubeData.cubeNormal.Affect( null );
                    }
                }
                break;
        }
    }

    /// <summary>
    /// キューブを消した時の効果音を取得する
    /// </summary>
    /// <param name="isUserOperationMatch"></param>
    /// <returns></returns>
    public string GetMatchSE(bool isUserOperationMatch)
    {
        // The result does not depend on the argument; it is always the entry at seIndexNormal.
        return matchSE[seIndexNormal];
    }

    public void OnCompleteRemoveCube(CubeRemoveObserver removeObserver, List<CubePosition> removedPosition, List<FieldEventData.DeployAlly> deployDetailsAlly, List<FieldEventData.DeployEnemy> deployDetailsEnemy, bool removedBySpecialCube ) {
        // Example: two overlapping matches each own an observer. When the first completes, one
        // observer remains, so its record only waits in removedEventDataList. When the second
        // completes, the count reaches zero and both records are sent in the order they completed.
        this.removeObservers.Remove(removeObserver);

        PuzzleEventData.Removed removedNotifyData = new PuzzleEventData.Removed();
        removedNotifyData.removedPosition = removedPosition;

        removedEventDataList.Add(removedNotifyData);

        // 敵・敵全滅で出撃
        if ( deployDetailsAlly.Count > 0 ) {
            AllyDeployer.DeployStart( deployDetailsAlly );
        }

        // ハイスキャで特殊キューブで消して、敵が出撃したら、ゲームオーバーになるサンプルだめ
		if (InGameEnd.isEnd == false) {
			// Enemy deployment is skipped once the game has ended, while ally deployment above
			// runs either way.
			EnemyDeployer.DeployStart ( deployDetailsEnemy );
		}

        if ( removeObservers.Count <= 0 ) {
            SendRemovedNotification();
        }
    }

    private void SendRemovedNotification() {
        foreach (PuzzleEventData.Removed notify in removedEventDataList)
        {
            EventChannel.SendNotification(PuzzleEvent.Removed, notify);
        }
        removedEventDataList.Clear();
    }
}
