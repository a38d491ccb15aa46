/*
 * Drives CCSteamLeaderboard against a scripted SteamService that holds users, avatars and scores.
 * Requests are queued and answered only when SteamAPI.RunCallbacks is called, so every test issues
 * calls first and asserts afterwards. SignIn resets that service and seeds it before calling
 * SteamAPI.Init.
 */
using Steamworks;
using UnityEngine;
using Xunit;

public class SteamLeaderboardTests
{
	static readonly Color Red = new Color(1, 0, 0, 1);
	static readonly Color Blue = new Color(0, 0, 1, 1);

	CSteamID ann, bob;

	CCSteamLeaderboard SignIn()
	{
		SteamService.Reset("Me");
		// A 1x2 avatar: the red top row first, as Steam lays its images.
		ann = SteamService.AddUser("Ann", true, 1, 2, new byte[] { 255, 0, 0, 255, 0, 0, 255, 255 });
		bob = SteamService.AddUser("Bob", true);
		SteamService.SetScore("StoneAge-101", ann, 9000);
		SteamService.SetScore("StoneAge-101", SteamService.AddUser("Carl", false), 5000);
		SteamAPI.Init();
		return new CCSteamLeaderboard();
	}

	[Fact]
	public void FindsUploadsAndDownloadsALevelsBoard()
	{
		CCSteamLeaderboard leaderboard = SignIn();
		bool? found = null;
		leaderboard.FindOrCreateLeaderboard(CCLevelManagerData.GetLevelById(101).GetLeadboardName(), answer => found = answer);
		// Still null because answers arrive only during RunCallbacks.
		Assert.Null(found);
		SteamAPI.RunCallbacks();
		Assert.True(found);

		leaderboard.UploadLeaderboardScore(12000);
		// The second upload of 15000 does not replace 12000, which is still reported below.
		leaderboard.UploadLeaderboardScore(15000);
		int worldRecord = -1;
		CCLeaderboardInfo mine = null;
		CCLeaderboardInfo[] friends = null;
		leaderboard.DownloadWorldRecord(answer => worldRecord = answer);
		leaderboard.DownloadMyScore(answer => mine = answer);
		leaderboard.DownloadTopFriends(answer => friends = answer);
		SteamAPI.RunCallbacks();

		// Lower scores rank higher here: Carl's 5000 is the record, Ann's 9000 is second and 12000
		// places Me third.
		Assert.Equal(5000, worldRecord);
		Assert.Equal((3, 12000, "Me"), (mine.rank, mine.score, mine.name));
		Assert.Equal(2, friends.Length);
		Assert.Equal((2, 9000, "Ann"), (friends[0].rank, friends[0].score, friends[0].name));
		Assert.Equal((Red, Blue), (friends[0].avatar.GetPixel(0, 1), friends[0].avatar.GetPixel(0, 0)));
		// The second friend slot stays null; Bob has no score on this board.
		Assert.Null(friends[1]);
	}

	[Fact]
	public void UserWithoutAvatarGetsABlankTexture()
	{
		Texture2D avatar = SignIn().LoadAvatarImage(bob);
		// A user without an avatar gets a 32 by 32 texture filled with the default Color.
		Assert.Equal((32, 32, new Color()), (avatar.width, avatar.height, avatar.GetPixel(0, 31)));
	}

	[Fact]
	public void CustomMapsBoardIsNotFound()
	{
		CCSteamLeaderboard leaderboard = SignIn();
		bool? found = null;
		leaderboard.FindOrCreateLeaderboard(new CCLevelData("custom.tmx", "", true).GetLeadboardName(), answer => found = answer);
		SteamAPI.RunCallbacks();
		// A custom map's empty board name yields a not-found answer.
		Assert.False(found);
	}

	[Fact]
	public void NothingIsAskedBeforeSteamIsInitialized()
	{
		SteamService.Reset("Me");
		bool? found = null;
		// Without SteamAPI.Init the request is never answered, so found stays null even after
		// RunCallbacks.
		new CCSteamLeaderboard().FindOrCreateLeaderboard("StoneAge-101", answer => found = answer);
		SteamAPI.RunCallbacks();
		Assert.Null(found);
	}
}
