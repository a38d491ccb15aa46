/*
 * Static registry of all episodes and levels, built once in the static constructor. It creates the
 * StoneAge episode, sets unlock requirements on levels 105 to 130 in steps of five, and flattens
 * the episodes into allLevels. It then caches the mission and diamond totals. Only UpdateMissions
 * and UpdateDiamonds recompute those totals, so they must run after progress is saved for the lock
 * checks to see it. Lookups by id and by hash scan allLevels linearly.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CCLevelManagerData
{
	public static List<CCEpisodeData> episodes;

	public static CCEpisodeData currentEpisode;

	public static List<CCLevelData> allLevels;

	private static int missionCount;
	private static int diamondCount;

	static CCLevelManagerData()
	{
		episodes = new List<CCEpisodeData>();

		// Episode id 100 with 33 maps yields global ids 101 to 133. The 101 argument only seeds
		// the episode's free-id counter.
		CCEpisodeData stoneAgeEpisode = new CCEpisodeData("StoneAge", 100, 101, 33);
		stoneAgeEpisode.GetLevels().ForEach(levelData =>
		{
            // Requirements grow with level number. Levels not listed here keep 0 for both, so
            // these thresholds never lock them.
            if (levelData.GetGlobalId() == 105)
            {
                levelData.requiredDiamonds = 1;
                levelData.requiredMissions = 4;
            }
            if (levelData.GetGlobalId() == 110)
            {
                levelData.requiredDiamonds = 2;
                levelData.requiredMissions = 10;
            }
            if (levelData.GetGlobalId() == 115)
            {
                levelData.requiredDiamonds = 4;
                levelData.requiredMissions = 15;
            }
            if (levelData.GetGlobalId() == 120)
            {
                levelData.requiredDiamonds = 8;
                levelData.requiredMissions = 19;
            }
            if (levelData.GetGlobalId() == 125)
            {
                levelData.requiredDiamonds = 10;
                levelData.requiredMissions = 25;
            }
            if (levelData.GetGlobalId() == 130)
            {
                levelData.requiredDiamonds = 17;
                levelData.requiredMissions = 30;
            }
		});
		episodes.Add(stoneAgeEpisode);

		// Built after the requirements are set. Every lookup below reads this flattened list, in
		// episode order and then level order.
		allLevels = new List<CCLevelData>();

		foreach (CCEpisodeData episode in episodes)
		{
			allLevels.AddRange(episode.GetLevels());
		}

		// The totals are computed only once allLevels exists, because both methods iterate it.
		UpdateMissions();
		UpdateDiamonds();
	}

	/// <summary>
	/// Recounts the cached total from saved data, adding up to 3 per level.
	/// </summary>
	public static void UpdateMissions()
	{
		missionCount = 0;

		GetAllLevels().ForEach(map => missionCount += map.GetMissionCompletedCount());
	}

	public static void UpdateDiamonds()
	{
		diamondCount = 0;

		GetAllLevels().ForEach(map =>
		{
			if (map.IsDiamondCollected())
			{
				diamondCount++;
			}
		});
	}

	/// <summary>
	/// Returns currentEpisode if it is registered, otherwise the first episode, which also covers a
	/// null currentEpisode.
	/// </summary>
	public static CCEpisodeData GetCurrentEpisode()
	{
		for (int i = 0; i < episodes.Count; i++)
		{
			CCEpisodeData episode = episodes[i];
			if (episode == currentEpisode)
			{
				return episode;
			}
		}

		return episodes[0];
	}

	public static List<CCLevelData> GetAllLevels()
	{
		return allLevels;
	}

	/// <summary>
	/// One diamond per level, so 33 for the current list.
	/// </summary>
	public static int GetMaxDiamondCount()
	{
		return GetAllLevels().Count;
	}

	public static int GetCollectedDiamondCount()
	{
		return diamondCount;
	}

	/// <summary>
	/// Three missions per level, so 33 levels give 99.
	/// </summary>
	public static int GetMaxMissions()
	{
		return GetAllLevels().Count * 3;
	}

	public static int GetMissions()
	{
		return missionCount;
	}

	public static CCLevelData GetLevelById(int levelId)
	{
		foreach (CCLevelData levelData in GetAllLevels())
		{
			if (levelData.GetGlobalId() == levelId)
			{
				return levelData;
			}
		}

		return null;
	}

	/// <summary>
	/// Hashes every level it checks, so the search costs one MD5 per level until a match is found.
	/// </summary>
	public static CCLevelData GetLevelByHash(string hash)
	{
		foreach (CCLevelData levelData in GetAllLevels())
		{
			if (levelData.GetHash() == hash)
			{
				return levelData;
			}
		}

		return null;
	}

	public static void SetLastSelectedLevel(string hash)
	{
		CCDataManager.SaveLastSelectedMapHash(hash);
	}

	/// <summary>
	/// Falls back to the first level when the saved hash matches no level, for example before
	/// anything has been selected.
	/// </summary>
	public static CCLevelData GetLastSelectedLevel()
	{
		string hash = CCDataManager.LoadLastSelectedMapHash();
		CCLevelData level = GetLevelByHash(hash);

		if (level != null)
		{
			return level;
		}
		else
		{
			return GetAllLevels()[0];
		}
	}

	/// <summary>
	/// Returns null when the episode is not registered or is the last one.
	/// </summary>
	public static CCEpisodeData GetNextEpisode(CCEpisodeData currentEpisode)
	{
		return episodes.Contains(currentEpisode) && episodes.IndexOf(currentEpisode) + 1 < episodes.Count ? episodes[episodes.IndexOf(currentEpisode) + 1] : null;
	}
}
