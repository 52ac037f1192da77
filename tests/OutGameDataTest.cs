/*
 * Tests how user, heart and stage data persist and sync across launches. Each test creates a
 * GameRun and waits until "ui" loads, then changes PlayerPrefs or HUserData fields, or calls
 * HStageData.Start and End directly. It then restarts online or offline and checks what the next
 * launch holds. The offline cases check what stays only on the device, and the online cases check
 * that it gets synced.
 */
using System;
using DravaLin;
using UnityEngine;
using Xunit;

public class OutGameDataTest
{
	[Fact]
	public void FirstLaunchRegistersAndLaterLaunchesKeepTheUser()
	{
		var game = new GameRun();
		game.Do("wait 1\n");
		Assert.Equal("ui", Application.loadedLevelName);
		string verifyCode = HUserVerifyData.GetVerify();
		string userId = HUserData.GetId();
		Assert.False(string.IsNullOrEmpty(verifyCode));
		Assert.False(string.IsNullOrEmpty(userId));

		// The same verify code and id after a restart show that the launch reused the stored user
		// rather than registering again.
		game.Restart();
		game.Do("wait 1\n");
		Assert.Equal("ui", Application.loadedLevelName);
		Assert.Equal(verifyCode, HUserVerifyData.GetVerify());
		Assert.Equal(userId, HUserData.GetId());
	}

	[Fact]
	public void HeartSpentOfflineIsSyncedOnTheNextOnlineLaunch()
	{
		var game = new GameRun();
		game.Do("wait 1\n");
		Assert.Equal(5, HUserData.detail.heart);

		game.Restart(online: false);
		game.Do("wait 1\n");
		Assert.Equal("ui", Application.loadedLevelName);
		HStageData.Start(result => { }, "ST01");
		// Starting ST01 offline spends one heart on the device, 5 to 4, and saved stays false
		// because the server has not seen it.
		Assert.Equal(4, HUserData.detail.heart);
		Assert.False(HUserData.detail.saved);

		game.Restart();
		game.Do("wait 1\n");
		// The online launch keeps the device's 4 rather than a count of 5, and it sets saved.
		Assert.Equal(4, HUserData.detail.heart);
		Assert.True(HUserData.detail.saved);
	}

	[Fact]
	public void AStageWonOnAnOfflineFirstStartIsSyncedByTheFirstOnlineStart()
	{
		var game = new GameRun(online: false);
		game.Do("wait 1\n");
		HStageData.Start(result => { }, "ST01");
		HStageData.End(result => { }, new InGame.Result { stageId = "ST01", areaId = "AR01", completed = true, scoreAll = 900, starCount = 3 });

		// The first online start syncs it; the next win's answer (the server's list) keeps it.
		game.Restart();
		game.Do("wait 2\n");
		// The offline win of ST01 is only marked saved after this online launch.
		Assert.True(HStageData.Find("ST01").saved);
		HStageData.Start(result => { }, "ST02");
		game.Do("wait 1\n");
		HStageData.End(result => { }, new InGame.Result { stageId = "ST02", areaId = "AR01", completed = true, scoreAll = 800, starCount = 1 });
		game.Do("wait 1\n");
		// The ST02 answer must not drop ST01's three stars won offline.
		Assert.Equal(3, HStageData.Find("ST01").star);
		Assert.True(HStageData.Find("ST02").saved);
	}

	[Theory]
	[InlineData(-65, 2, 4)]	// a heart each 30 minutes
	[InlineData(-600, 2, 5)]	// never past the maximum
	[InlineData(10, 3, 0)]	// a recovery time in the future (the clock turned back) loses every heart
	public void HeartsRecoverOfflineWithTime(int minutesSinceRecovered, int hearts, int expected)
	{
		// For the first case, 65 minutes hold two 30-minute periods, so 2 hearts become 4.
		var game = new GameRun(online: false);
		game.Do("wait 1\n");
		HUserData.detail.heart = hearts;
		HUserData.save();
		// The last recovery time is stored as DateTime.ToBinary text, encrypted with HUtil.Encrypt
		// using HUtil.sKy and HUtil.sIV.
		PlayerPrefs.SetString("recovered", HUtil.Encrypt(DateTime.Now.AddMinutes(minutesSinceRecovered).ToBinary().ToString(), HUtil.sKy, HUtil.sIV));

		game.Restart(online: false);
		game.Do("wait 1\n");
		Assert.Equal(expected, HUserData.detail.heart);
	}

	[Fact]
	public void OfflineLoadWithNoSavedUserGivesFullHearts()
	{
		new GameRun(online: false).Do("wait 1\n");
		PlayerPrefs.DeleteKey("user");
		// With the "user" key gone, the offline load has no saved detail to read and starts from 5
		// hearts.
		HUserData.Initialize(false);
		Assert.Equal(5, HUserData.detail.heart);
	}

	[Fact]
	public void HeartsRecoveredOfflineAreSyncedOnTheNextOnlineLaunch()
	{
		var game = new GameRun();
		game.Do("wait 1\n");
		game.Restart(online: false);
		game.Do("wait 1\n");
		HStageData.Start(result => { }, "ST01");
		// The heart spent comes back after 30 minutes.
		PlayerPrefs.SetString("recovered", HUtil.Encrypt(DateTime.Now.AddMinutes(-35).ToBinary().ToString(), HUtil.sKy, HUtil.sIV));

		// The start left 4 hearts, and the 35 minutes since recovery hold one 30-minute period, so
		// the launch should show 5.
		game.Restart();
		game.Do("wait 1\n");
		Assert.Equal(5, HUserData.detail.heart);
	}

	[Fact]
	public void AWinWhoseEndRequestFailsGivesItsCoinsOnce()
	{
		var game = new GameRun();
		game.Do("wait 1\n");
		int coin = HUserData.detail.coin;
		HResult ended = null;
		// The server is out of reach when the win is sent.
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", "1");
		HStageData.End(result => ended = result, new InGame.Result { stageId = "ST01", areaId = "AR01", completed = true, scoreAll = 900, starCount = 3, coin = 50 });
		game.Do("wait 1\n");
		Assert.False(ended.successful);
		// The 50 coins are added exactly once even though the request failed, and the stage stays
		// unsaved.
		Assert.Equal(coin + 50, HUserData.detail.coin);
		Assert.False(HStageData.Find("ST01").saved);
	}

	[Fact]
	public void AVerifyCodeTheServerDoesNotKnowIsClearedAndTheStartGoesOn()
	{
		var game = new GameRun();
		game.Do("wait 1\n");
		// No user id was saved, and the server does not know the saved code.
		PlayerPrefs.DeleteKey("userId");
		HUserVerifyData.SetVerify("unknown");

		game.Restart();
		game.Do("wait 1\n");
		Assert.Equal("ui", Application.loadedLevelName);
		Assert.Equal(string.Empty, HUserVerifyData.GetVerify().TrimEnd('\0'));
		// After the unknown code is cleared, the next online launch ends with a user id again.
		game.Restart();
		game.Do("wait 1\n");
		Assert.False(string.IsNullOrEmpty(HUserData.GetId()));
	}

	[Fact]
	public void AStartTheServerRefusesIsReportedAsFailed()
	{
		var game = new GameRun();
		game.Do("wait 1\n");
		// Five starts spend all five hearts of a new user.
		for (int i = 0; i < 5; i++)
		{
			HStageData.Start(result => { }, "ST01");
			game.Do("wait 1\n");
		}
		// The device still shows a heart that the server no longer has.
		HUserData.detail.heart = 1;
		HResult started = null;
		HStageData.Start(result => started = result, "ST01");
		game.Do("wait 1\n");
		Assert.False(started.successful);
	}
}
