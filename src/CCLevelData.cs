/*
 * Describes one map and reads its saved progress through CCDataManager, keyed by an MD5 of the map
 * file name. CCEpisodeData creates story levels with a global index and links them to their
 * neighbours. Custom maps use the second constructor, which sets index 0. Lock checks compare the
 * required missions and diamonds against the totals cached in CCLevelManagerData, so those totals
 * must be refreshed before new progress counts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Save/Retrieves information about the level from xml
/// Progress is read from saved data keyed by GetHash.
/// </summary>
public class CCLevelData
{
	/// <summary>
	/// Purchase backend, set once in the static constructor and consulted only for levels behind
	/// the paywall.
	/// </summary>
	private static CCInAppPurchases inAppPurchases;

	private string file;
	private string xmlPath;
	private int globalIndex;
	private CCLevelData nextLevel;
	private CCLevelData previousLevel;

	public bool customMap;
	public string episodeName;

	/// <summary>
	/// Unlock thresholds checked by Locked. They stay 0 unless CCLevelManagerData sets them, and 0
	/// never locks a level.
	/// </summary>
	public int requiredDiamonds;
	public int requiredMissions;

	public static int paywallIndex = 107;

	static Dictionary<string, int> typeCounts;

	public CCLevelData(string file, string xmlPath, int globalIndex, string episodeName)
	{
		this.file = file;
		this.xmlPath = xmlPath;
		this.globalIndex = globalIndex;

		this.episodeName = episodeName;
	}

	/// <summary>
	/// Custom-map constructor: the global index is 0 and no episode name is set.
	/// </summary>
	public CCLevelData(string newFile, string xmlPath, bool custom = false)
	{
		this.xmlPath = xmlPath;
		this.file = newFile;
		globalIndex = 0;
		this.customMap = custom;
	}

	static CCLevelData()
	{
		inAppPurchases = new CCNOPInAppPurchases();
	}

	/// <summary>
	/// Always false, so NeedsToBeBought reports false and Locked takes its non-paywall branch.
	/// </summary>
	public bool IsBehindPayWall()
	{
		return false;
	}

	/// <summary>
	/// Story levels get the episode name and a zero-padded 3-digit global id, such as StoneAge-105.
	/// Custom maps get an empty name.
	/// </summary>
	public string GetLeadboardName()
	{
		if(customMap)
		{
			return string.Empty;
		}
		else
		{
			return string.Format("{0}-{1:d3}", episodeName, GetGlobalId());
		}
	}

	public void NeedsToBeBought(Action<bool> onComplete)
	{
		if(IsBehindPayWall())
		{
			inAppPurchases.isFullVersion(isFullVersion => onComplete(!isFullVersion));
		}
		else
		{
			onComplete(false);
		}
	}

	/// <summary>
	/// Locked while the player's total missions or total diamonds are below this level's
	/// requirement. For example, level 110 needs 10 missions and 2 diamonds, so 9 missions keeps it
	/// locked.
	/// </summary>
	public void Locked(Action<bool> onComplete)
	{
		int currentMissions = CCLevelManagerData.GetMissions();
		int currentDiamonds = CCLevelManagerData.GetCollectedDiamondCount();

		if(IsBehindPayWall())
		{
			NeedsToBeBought(needsToBeBought => onComplete((currentMissions < requiredMissions) ||
						(currentDiamonds < requiredDiamonds) || needsToBeBought));
		}
		else
		{
			onComplete((currentMissions < requiredMissions) ||
						(currentDiamonds < requiredDiamonds));
		}
	}

	/// <summary>
	/// Key for all of this map's saved progress. It depends only on the file name, so two levels
	/// with the same file share their progress.
	/// </summary>
	public string GetHash()
	{
		return CCUtils.Md5Sum("story_map_" + file);
	}

	public int GetGlobalId()
	{
		return globalIndex;
	}

	public string GetFile()
	{
		// Always resolves under the story map directory, custom maps included.
		return CCFilePath.GetMapDirectory(CCMapType.STORY) + file;
	}

	public bool IsCompleted()
	{
		return CCDataManager.LoadMapCompleted(GetHash());
	}

	public bool IsPreviousLevelCompleted()
	{
		// Level 101 counts as the first level and needs no predecessor. Any other level looks up
		// globalIndex - 1 among all levels.
		return globalIndex == 101 || CCLevelManagerData.GetLevelById(globalIndex - 1).IsCompleted();
	}

	public CCLevelData GetNextLevel()
	{
		return nextLevel;
	}

	private bool HasNextLevel()
	{
		return nextLevel != null;
	}

	public CCLevelData GetPreviousLevel()
	{
		return this.previousLevel;
	}

	public bool IsDiamondCollected()
	{
		return CCDataManager.LoadDiamondCollected(GetHash());
	}

	/// <summary>
	/// Checks missions 0, 1 and 2, so the result is between 0 and 3.
	/// </summary>
	public int GetMissionCompletedCount()
	{
		int missionCompletedCount = 0;

		if (CCDataManager.LoadMissionCompleted(GetHash(), 0))
		{
			missionCompletedCount++;
		}

		if (CCDataManager.LoadMissionCompleted(GetHash(), 1))
		{
			missionCompletedCount++;
		}

		if (CCDataManager.LoadMissionCompleted(GetHash(), 2))
		{
			missionCompletedCount++;
		}

		return missionCompletedCount;
	}
		
	public void SetNextLevel(CCLevelData nextLevel)
	{
		this.nextLevel = nextLevel;
	}

	public void SetPreviousLevel(CCLevelData previousLevel)
	{
		this.previousLevel = previousLevel;
	}

	public string getXmlPath()
	{
		return this.xmlPath;
	}

	/// <summary>
	/// Turns a global index into a 1-based number within its episode, so StoneAge 105 becomes 5.
	/// Any other episode name, custom maps included, throws.
	/// </summary>
	public int GetIdWithinEpisode()
	{
		switch (episodeName)
		{
		case "StoneAge":
			return globalIndex - 100;
		case "Pirates":
			return globalIndex - 200;
		case "Future":
			return globalIndex - 300;
		default:
			throw new Exception("Unkown Episode name" + episodeName);
		}
	}
}
