using UnityEngine;
using Xunit;

public class GooglePlayLeaderBoardTests
{
	readonly Texture2D annAvatar = new Texture2D(2, 2);

	/// <summary>
	/// xUnit builds a new instance for each test, so Reset gives every test fresh static state; no
	/// player is signed in until a test calls SignIn.
	/// </summary>
	public GooglePlayLeaderBoardTests()
	{
		GooglePlayService.Reset();
		GooglePlayService.AddPlayer("ann", "Ann", true, annAvatar);
		GooglePlayService.AddPlayer("bob", "Bob", true);
		GooglePlayService.AddPlayer("carl", "Carl", false);
		GooglePlayService.AddBoard("b101", "StoneAge-101");
		GooglePlayService.AddBoard("b102", "StoneAge-102");
		GooglePlayService.SetScore("b101", "ann", 9000);
		GooglePlayService.SetScore("b101", "carl", 5000);
	}

	static void RunFrames()
	{
		// Three frames, because an answer asked for during a frame only arrives in the next one.
		for (int i = 0; i < 3; i++)
		{
			GooglePlayService.Update();
		}
	}

	[Fact]
	public void FindsUploadsAndDownloadsALevelsBoard()
	{
		GooglePlayService.SignIn("me", "Me");
		CCGooglePlayLeaderBoard leaderboard = new CCGooglePlayLeaderBoard();
		bool? found = null;
		CCLeaderboardInfo mine = new CCLeaderboardInfo();
		leaderboard.FindOrCreateLeaderboard(CCLevelManagerData.GetLevelById(101).GetLeadboardName(), answer => found = answer);
		leaderboard.DownloadMyScore(answer => mine = answer);
		// Nothing is answered before a frame runs, and the connection is still down.
		Assert.Null(found);
		Assert.Equal(GPConnectionState.STATE_DISCONNECTED, GooglePlayConnection.state);
		RunFrames();
		Assert.True(found);
		// The player has no score on this board yet, and the test expects a null row for that.
		Assert.Null(mine);

		leaderboard.UploadLeaderboardScore(12000);
		leaderboard.UploadLeaderboardScore(15000);
		int worldRecord = 0;
		CCLeaderboardInfo[] friends = null;
		leaderboard.DownloadWorldRecord(answer => worldRecord = answer);
		leaderboard.DownloadMyScore(answer => mine = answer);
		leaderboard.DownloadTopFriends(answer => friends = answer);
		RunFrames();

		Assert.Equal(5000, worldRecord);
		Assert.Equal((3, 12000, "Me"), (mine.rank, mine.score, mine.name));
		// Bob is a friend with no score here, and the test expects only Ann's row.
		Assert.Single(friends);
		Assert.Equal((2, 9000, "Ann", annAvatar), (friends[0].rank, friends[0].score, friends[0].name, friends[0].avatar));

		// No frames run here, so once connected and loaded the test expects immediate answers: -1
		// for a board with no scores, false for an unknown name.
		leaderboard.FindOrCreateLeaderboard("StoneAge-102", answer => found = answer);
		leaderboard.DownloadWorldRecord(answer => worldRecord = answer);
		Assert.Equal(-1, worldRecord);
		leaderboard.FindOrCreateLeaderboard("StoneAge-999", answer => found = answer);
		Assert.False(found);
	}

	[Fact]
	public void QueuedActionsWaitForASuccessfulConnection()
	{
		CCGooglePlayLeaderBoard leaderboard = new CCGooglePlayLeaderBoard();
		bool? found = null;
		int? worldRecord = null;
		leaderboard.FindOrCreateLeaderboard("StoneAge-101", answer => found = answer);
		RunFrames();
		// With no one signed in the connection fails, and the find stays unanswered.
		Assert.Null(found);

		GooglePlayService.SignIn("me", "Me");
		leaderboard.DownloadWorldRecord(answer => worldRecord = answer);
		RunFrames();
		Assert.True(found);
		// The earlier find is answered once a later request runs frames with a player signed in.
		Assert.Equal(5000, worldRecord);
	}
}
