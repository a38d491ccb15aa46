/*
 * Exercises the story level catalogue held by CCLevelManagerData, the PlayerPrefs-backed progress
 * it reads, and the leaderboard row widget. Progress is written straight into PlayerPrefs under
 * each level's hash, but the unlock checks only see it after UpdateMissions and UpdateDiamonds
 * recompute the cached totals. That shared static and saved state is why parallel test runs are
 * turned off and why the progress test restores everything in a finally block.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LevelTests
{
	[Fact]
	public void StoryLevelsAreOneChainedEpisode()
	{
		CCEpisodeData episode = CCLevelManagerData.GetCurrentEpisode();
		Assert.Equal("StoneAge", episode.GetName());
		// Range(101, 33) yields 101 through 133 in order, so this checks both the count and the
		// ordering of the whole chain.
		Assert.Equal(Enumerable.Range(101, 33), CCLevelManagerData.GetAllLevels().Select(l => l.GetGlobalId()));
		CCLevelData level = CCLevelManagerData.GetLevelById(102);
		Assert.Same(CCLevelManagerData.GetLevelById(101), level.GetPreviousLevel());
		Assert.Same(CCLevelManagerData.GetLevelById(103), level.GetNextLevel());
		Assert.Null(CCLevelManagerData.GetLevelById(133).GetNextLevel());
		Assert.Same(level, CCLevelManagerData.GetLevelByHash(level.GetHash()));
		Assert.Null(CCLevelManagerData.GetLevelById(134));
		Assert.Null(CCLevelManagerData.GetLevelByHash("unknown"));
		Assert.Null(CCLevelManagerData.GetNextEpisode(episode));
	}

	/// <summary>
	/// The answer is read right after Locked returns, so this reports a real lock only when the
	/// callback runs synchronously; otherwise false comes back.
	/// </summary>
	static bool IsLocked(int levelId)
	{
		bool locked = false;
		CCLevelManagerData.GetLevelById(levelId).Locked(answer => locked = answer);
		return locked;
	}

	/// <summary>
	/// Passing 1 marks level 101 completed with its diamond and missions 0 and 2, plus missions 1
	/// and 2 of level 104, which adds up to four missions and one diamond; passing 0 clears the
	/// same keys.
	/// </summary>
	static void SetProgress(int value)
	{
		string first = CCLevelManagerData.GetLevelById(101).GetHash();
		PlayerPrefs.SetInt(first + "_completed", value);
		PlayerPrefs.SetInt(first + "_diamond", value);
		PlayerPrefs.SetInt(first + "_mission0", value);
		PlayerPrefs.SetInt(first + "_mission2", value);
		PlayerPrefs.SetInt(CCLevelManagerData.GetLevelById(104).GetHash() + "_mission1", value);
		PlayerPrefs.SetInt(CCLevelManagerData.GetLevelById(104).GetHash() + "_mission2", value);
	}

	[Fact]
	public void SavedProgressUnlocksLevelsOnceTheTotalsAreUpdated()
	{
		try
		{
			Assert.True(IsLocked(105));
			Assert.False(IsLocked(104));
			SetProgress(1);
			// Still locked here because the new keys are not counted until the totals are
			// recomputed below.
			Assert.True(IsLocked(105));
			CCLevelManagerData.UpdateMissions();
			CCLevelManagerData.UpdateDiamonds();
			Assert.False(IsLocked(105));
			Assert.True(IsLocked(110));
			Assert.Equal((4, 99, 1, 33), (CCLevelManagerData.GetMissions(), CCLevelManagerData.GetMaxMissions(), CCLevelManagerData.GetCollectedDiamondCount(), CCLevelManagerData.GetMaxDiamondCount()));
			CCEpisodeData episode = CCLevelManagerData.GetCurrentEpisode();
			Assert.Equal((4, 1), (episode.getMissionCompletedCount(), episode.getDiamondsCollectedCount()));
			CCLevelData first = CCLevelManagerData.GetLevelById(101);
			Assert.Equal((true, true, 2), (first.IsCompleted(), first.IsDiamondCollected(), first.GetMissionCompletedCount()));
			// Level 102 sees 101 as completed, while 103 does not because only 101 was marked
			// completed.
			Assert.True(CCLevelManagerData.GetLevelById(102).IsPreviousLevelCompleted());
			Assert.False(CCLevelManagerData.GetLevelById(103).IsPreviousLevelCompleted());
		}
		finally
		{
			// Clears the keys and recomputes the totals so later tests start with no progress.
			SetProgress(0);
			CCLevelManagerData.UpdateMissions();
			CCLevelManagerData.UpdateDiamonds();
		}
	}

	[Fact]
	public void LastSelectedLevelIsSavedOrFallsBackToTheFirst()
	{
		CCLevelManagerData.SetLastSelectedLevel(CCLevelManagerData.GetLevelById(120).GetHash());
		Assert.Equal(120, CCLevelManagerData.GetLastSelectedLevel().GetGlobalId());
		CCLevelManagerData.SetLastSelectedLevel("unknown");
		// An unknown hash falls back to level 101.
		Assert.Equal(101, CCLevelManagerData.GetLastSelectedLevel().GetGlobalId());
	}

	[Fact]
	public void NoLevelNeedsToBeBought()
	{
		// Nullable so that a callback that never fires leaves null and fails Assert.False.
		bool? needsToBeBought = null;
		CCLevelManagerData.GetLevelById(110).NeedsToBeBought(answer => needsToBeBought = answer);
		Assert.False(needsToBeBought);
	}

	[Fact]
	public void LevelsAreNamedAfterTheirEpisode()
	{
		CCLevelData level = CCLevelManagerData.GetLevelById(105);
		Assert.Equal("StoneAge-105", level.GetLeadboardName());
		Assert.Equal(5, level.GetIdWithinEpisode());
		Assert.Equal(CCFilePath.GetMapDirectory(CCMapType.STORY) + "map105.tmx", level.GetFile());
		// The constructor taking a bool produces an empty leaderboard name.
		Assert.Equal("", new CCLevelData("custom.tmx", "", true).GetLeadboardName());
		// A level whose episode is unknown throws the base Exception type, which Assert.Throws
		// matches exactly.
		Assert.Throws<Exception>(() => new CCLevelData("map401.tmx", "", 401, "Unknown").GetIdWithinEpisode());
	}

	[Fact]
	public void LeaderboardRowShowsRankShortenedNameScoreAndAvatar()
	{
		CCLeaderboardItem item = new CCLeaderboardItem { rankLabel = new TextMeshPro(), nameLabel = new TextMeshPro(), scoreLabel = new TextMeshPro(), avatarTexture = new UITexture() };
		Texture2D avatar = new Texture2D(2, 2);
		item.SetLeaderboardInfo(new CCLeaderboardInfo { rank = 7, name = "Christopher Robin", score = 12345, avatar = avatar });
		// The 17-character name is cut to its first 10 characters plus "...", while an
		// 11-character name below is kept whole.
		Assert.Equal(("#7", "Christophe...", "12:345 s"), (item.rankLabel.text, item.nameLabel.text, item.scoreLabel.text));
		Assert.Same(avatar, item.avatarTexture.mainTexture);
		item.SetLeaderboardInfo(new CCLeaderboardInfo { name = "Eleven char" });
		Assert.Equal("Eleven char", item.nameLabel.text);
	}
}
