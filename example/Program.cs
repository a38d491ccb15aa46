// The start: plays the Unity engine's part for the game's scripts. It puts a leaderboard service's
// state in place through its stand-in, lists the story levels, saves the last selected level, and
// runs a level's leaderboard as the game's menu would, showing each row through CCLeaderboardItem.
using System;
using System.Collections.Generic;
using Steamworks;
using TMPro;
using UnityEngine;

public class Program
{
	/// <summary>
	/// Frames Wait runs before it gives up on an answer.
	/// </summary>
	const int MaxFrames = 10;

	public static int Main(string[] args)
	{
		// levelId stays 101 when no third argument is given, since the last TryParse is skipped.
		int score = 0, levelId = 101;
		// Exit code 2 for bad usage: "steam fast" fails TryParse, while "xbox 45000" passes with
		// level 101.
		if (args.Length < 2 || Array.IndexOf(new[] { "steam", "googleplay", "xbox" }, args[0]) < 0 || !int.TryParse(args[1], out score) || (args.Length > 2 && !int.TryParse(args[2], out levelId)))
		{
			Console.WriteLine("usage: dotnet run --project example -- <steam|googleplay|xbox> <score> [level id]");
			return 2;
		}

		// Locked answers through a callback, so each level's line prints when that callback runs.
		foreach (CCLevelData levelData in CCLevelManagerData.GetAllLevels())
		{
			levelData.Locked(locked => Console.WriteLine("level {0} {1} {2}{3}", levelData.GetGlobalId(), levelData.GetLeadboardName(), levelData.GetFile(), locked ? " locked" : ""));
		}

		CCLevelData level = CCLevelManagerData.GetLevelById(levelId);
		if (level == null)
		{
			Console.WriteLine("no level {0}", levelId);
			return 1;
		}
		// The level is saved by its hash, so reading it back goes through a hash lookup, not the
		// id.
		CCLevelManagerData.SetLastSelectedLevel(level.GetHash());
		Console.WriteLine("last selected level: {0}", CCLevelManagerData.GetLastSelectedLevel().GetGlobalId());

		string boardName = level.GetLeadboardName();
		CCLeaderboard leaderboard;
		Action frame;
		if (args[0] == "steam")
		{
			// Reset must come before AddUser and SetScore, since it replaces every collection and
			// makes "Me" the signed-in user.
			SteamService.Reset("Me");
			// Ann gets a 2x2 avatar: 16 bytes, four per pixel.
			SteamService.SetScore(boardName, SteamService.AddUser("Ann", true, 2, 2, new byte[] { 255, 0, 0, 255, 255, 0, 0, 255, 0, 0, 255, 255, 0, 0, 255, 255 }), 41000);
			SteamService.SetScore(boardName, SteamService.AddUser("Bob the Barbarian", true), 52500);
			SteamService.SetScore(boardName, SteamService.AddUser("Carl", false), 38200);
			SteamAPI.Init();
			leaderboard = new CCSteamLeaderboard();
			// Steam results reach their callbacks only inside RunCallbacks, so it serves as the
			// frame Wait drives.
			frame = SteamAPI.RunCallbacks;
		}
		else if (args[0] == "googleplay")
		{
			// Players and the board must exist before SetScore, which finds the board by the id
			// "board" + levelId, while the game looks it up by name.
			GooglePlayService.Reset();
			GooglePlayService.SignIn("me", "Me");
			GooglePlayService.AddPlayer("ann", "Ann", true, new Texture2D(2, 2));
			GooglePlayService.AddPlayer("bob", "Bob the Barbarian", true);
			GooglePlayService.AddPlayer("carl", "Carl", false);
			GooglePlayService.AddBoard("board" + levelId, boardName);
			GooglePlayService.SetScore("board" + levelId, "ann", 41000);
			GooglePlayService.SetScore("board" + levelId, "bob", 52500);
			GooglePlayService.SetScore("board" + levelId, "carl", 38200);
			leaderboard = new CCGooglePlayLeaderBoard();
			frame = GooglePlayService.Update;
		}
		else
		{
			// No service is set up and the frame does nothing, so only answers the Xbox class
			// gives at once come through; the tests expect "no answer" for top friends.
			leaderboard = new CCXboxOneLeaderboard();
			frame = () => { };
		}

		Console.WriteLine("board {0} found: {1}", boardName, Wait<bool>(onComplete => leaderboard.FindOrCreateLeaderboard(boardName, onComplete), frame));
		// UploadLeaderboardScore takes no callback, so nothing is waited for here.
		leaderboard.UploadLeaderboardScore(score);
		Console.WriteLine("uploaded {0}", score);
		Console.WriteLine("world record: {0}", Wait<int>(leaderboard.DownloadWorldRecord, frame));
		Console.WriteLine("my score:");
		Show(Wait<CCLeaderboardInfo>(leaderboard.DownloadMyScore, frame));
		Console.WriteLine("top friends:");
		// Kept as object because Wait gives the string "no answer" on timeout; a value that is not
		// an array is wrapped so Show prints it as one row.
		object friends = Wait<CCLeaderboardInfo[]>(leaderboard.DownloadTopFriends, frame);
		foreach (object row in friends as CCLeaderboardInfo[] ?? new[] { friends })
		{
			Show(row);
		}
		return 0;
	}

	/// <summary>Runs frames until the answer comes, or gives "no answer".</summary>
	static object Wait<T>(Action<Action<T>> request, Action frame)
	{
		// Collecting into a list lets a null answer still count as received, and Show then prints
		// it as "none".
		List<T> answers = new List<T>();
		request(answers.Add);
		for (int i = 0; i < MaxFrames && answers.Count == 0; i++)
		{
			frame();
		}
		// Only the first answer is returned if the callback runs more than once.
		return answers.Count > 0 ? answers[0] : "no answer";
	}

	/// <summary>Prints a row's labels as a CCLeaderboardItem sets them.</summary>
	static void Show(object row)
	{
		// Anything not a CCLeaderboardInfo, such as "no answer", is printed as it is, and null as
		// "none".
		CCLeaderboardInfo info = row as CCLeaderboardInfo;
		if (info == null)
		{
			Console.WriteLine("  {0}", row ?? "none");
			return;
		}
		// Fresh labels and a texture holder for SetLeaderboardInfo to fill; the avatar is read
		// back from mainTexture.
		CCLeaderboardItem item = new CCLeaderboardItem { rankLabel = new TextMeshPro(), nameLabel = new TextMeshPro(), scoreLabel = new TextMeshPro(), avatarTexture = new UITexture() };
		item.SetLeaderboardInfo(info);
		Texture avatar = item.avatarTexture.mainTexture;
		Console.WriteLine("  {0} {1} {2}{3}", item.rankLabel.text, item.nameLabel.text, item.scoreLabel.text, avatar != null ? string.Format(" avatar {0}x{1}", avatar.width, avatar.height) : "");
	}
}
