/*
 * Decides on the title screen whether to show a dialog prompting login, from the last-shown time
 * kept in encrypted player prefs, and shows a first-login reward dialog once.
 */
using UnityEngine;
using DravaLin;
using System;

// タイトル画面でfacebookログインを促すクラス（recommend = 推奨する）
public class RecommendFacebookLogin : SingletonMonoBehaviour<RecommendFacebookLogin>
{
	public SimpleDialog recommendDialog;
	public SimpleDialog receivePresentDialog;
	
	/// <summary>
	/// Player prefs key holding the last showing time as DateTime.ToBinary text.
	/// </summary>
	public const string Key = "LoginRecommendDialogShowedDate";
	
	void Start ()
	{
	}
	
	void Update ()
	{
	}

	public static void CheckAndShow()
	{
		
		string dateBin = DravaLin.HUtil.GetEncryptPlayerPrefs(Key);
		DateTime now = DateTime.Now;

		// Loginを促す画面を表示するインターバルの基準の日数
		int displayInterval = 3;

		// 前回の確認日時を確認し、基準の日数分立っていたら、このダイアログを表示する
		bool showDialog = false;
		if(dateBin == null || dateBin == string.Empty)
		{
			// 初回表示
			showDialog = true;
		}
		else
		{
			// 2回目以降表示
			try
			{
				DateTime saveDate = DateTime.FromBinary( Convert.ToInt64(dateBin));
				TimeSpan dt = now - saveDate;
				// TimeSpan.Days counts whole days only, so 2 days 23 hours gives 2 and the dialog
				// stays hidden.
				if(dt.Days >= displayInterval)
				{
					showDialog = true;
				}
				Debug.Log ("ShowedDays:" + dt.Days);
			}
			catch(Exception e)
			{
				// A stored value that cannot be parsed is logged and treated like a first showing.
				Debug.LogError(e);
				showDialog = true;
			}
		}

		// 基準の日数分に満たなかった場合は、表示しない
		if(showDialog == false)
		{
			return;
		}

		// 表示の許可をもらうダイアログ
		Instance.recommendDialog.Show();

		// 前回表示日時を保存しておく
		HUtil.SetEncryptPlayerPrefs(Key, now.ToBinary().ToString());
	}

	public static void ShowReceivedPresent()
	{
		// まだ、初回ログインの特典を受け取っていなければ、受け取りダイアログを表示する
		if(HFacebookData.detail.firstLoginReward == HFlg.FALSE)
		{
			return;
		}

		HFacebookData.detail.firstLoginReward = HFlg.FALSE;
		Instance.receivePresentDialog.Show();
	}
}
