/*
 * Keeps one ranking list in a lazily created object that survives scene loads. The first
 * CompareRanking only stores its list; later calls compare against the stored list and return the
 * Facebook id of someone ranked above the user there, or null.
 */
using UnityEngine;
using System.Collections.Generic;
using DravaLin;

public class RankingChecker : MonoBehaviour {

	static RankingChecker instance;
	static GameObject go;
	static List<HRanking> rankingList;

	public static RankingChecker GetInstance(){
		if(!instance){
			go = new GameObject();
			go.name = "RankingChecker";
			instance = go.AddComponent(typeof(RankingChecker)) as RankingChecker;
			rankingList = null;
			DontDestroyOnLoad(go);
		}
		return instance;
	}

	public void SaveRanking(List<HRanking> list){
		rankingList = list;
	}

	public string CompareRanking(List<HRanking> list){
		//まだ保存が行われていない場合
		if(rankingList == null){
			rankingList = list;
			return null;
		}

		string myFbId = FacebookManager.MyProfile.id;
	
		int beforeIndex = rankingList.FindIndex(item => item.facebookId == myFbId);
		// FindIndex returns -1 when the user's Facebook id is absent; then no one was passed.
		int nowIndex = list.FindIndex(item => item.facebookId == myFbId);

		if(nowIndex >= 0 && beforeIndex > nowIndex){
			//ランキングが落ちていないかを確認
			int randSpace = Random.Range(nowIndex, beforeIndex);
			string friendId = rankingList[randSpace].facebookId;
			return friendId;
		}else{
			return null;
		}
	}
}
