using UnityEngine;
using DravaLin;

/// <summary>
/// The start: checks the connection, registers on the first launch and verifies, loads the player's saved data,
/// syncs what offline play left unsent, takes the day's bonus from the server, logs in to Facebook again when an
/// earlier run did, and goes on to the world map. Without the server it goes on offline.
/// </summary>
public class Title : MonoBehaviour
{
	void Start()
	{
		HUtil.ConfirmConnection(OnConfirmConnection);
	}

	void OnConfirmConnection(bool onlined)
	{
		HUtil.Onlined = onlined;
		HUserVerifyData.Initialize();
		HUserVerifyData.detail.deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
		if (onlined)
		{
			HUserData.Register(() => HUserVerifyData.Verify(OnVerified));
			return;
		}
		LoadSavedData();
		HUserData.Recovery(GoToMap);
	}

	void OnVerified()
	{
		LoadSavedData();
		// A user saved by an offline first start has no id yet: it gets the one that verification stored.
		HUserData.detail.userId = HUserData.GetId();
		HUserData.save();
		HUserData.Sync(() => HStageData.Sync(() => HUserData.Recovery(result => HBonusData.Load(Relogin))));
	}

	/// <summary>
	/// A Facebook session of an earlier run is taken up again, so the map has the friends.
	/// </summary>
	static void Relogin(HResult result)
	{
		if (string.IsNullOrEmpty(FacebookManager.cachedUserId))
		{
			GoToMap(result);
			return;
		}
		FacebookManager.Login((bool loggedIn) => GoToMap(result), true);
	}

	static void GoToMap(HResult result)
	{
		Application.LoadLevel("ui");
	}

	/// <summary>
	/// The server answers the stage list only to a sync of unsent results, so every launch starts from the saved
	/// copy; a player with none yet starts as a new user.
	/// </summary>
	static void LoadSavedData()
	{
		bool newUser = !PlayerPrefs.HasKey("user");
		HUserData.Initialize(false);
		if (newUser)
		{
			HUserData.detail = new HUser(HUtil.Onlined);
		}
		HStageData.Initialize(false);
		HAreaData.Initialize(false);
		HAreaData.InitializeHelper();
		HTutorialData.Initialize();
		HMonsterData.Initialize();
	}
}
