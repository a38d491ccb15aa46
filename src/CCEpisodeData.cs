/*
 * Builds one episode's story levels as a doubly linked chain and sums their saved progress. The
 * constructor stores its fields and then calls CreateLevels. CreateLevels makes mapCount levels in
 * order and links each one to its neighbours. The mission and diamond totals are not cached: every
 * call asks each level for its saved state again.
 */
using UnityEngine;
using System.Collections.Generic;

public class CCEpisodeData
{
	private string name;
	private int episodeId;
	private int mapCount;
	private List<CCLevelData> levels;
	private int nextFreeLevelId;

	public CCEpisodeData(string name, int episodeId, int firstLevelId, int mapCount)
	{
		this.name = name;
		this.episodeId = episodeId;
		this.nextFreeLevelId = firstLevelId;
		this.mapCount = mapCount;
		this.CreateLevels();
	}

	private void CreateLevels()
	{
		this.levels = new List<CCLevelData>();

		string xmlPath = CCFilePath.GetMapXmlPath(CCMapType.STORY);
		CCLevelData lastLevel = null;
		for (int i = 1; i <= this.mapCount; i++)
		{
			// The global index is episodeId plus a 1-based counter. Episode 100 with 33 maps gives
			// indexes 101 to 133 and files map101.tmx to map133.tmx.
			int globalIndex = this.episodeId + i;
			string file = string.Format("map{0}.tmx", globalIndex);
			CCLevelData levelData = new CCLevelData(file, xmlPath, globalIndex, this.name);

			// The first level has no predecessor. Each later level is linked both ways with the
			// one before it, so either neighbour can be reached from a level.
			if (lastLevel != null)
			{
				lastLevel.SetNextLevel(levelData);
				levelData.SetPreviousLevel(lastLevel);
			}

			lastLevel = levelData;

			this.levels.Add(levelData);
		}
	}

	public List<CCLevelData> GetLevels()
	{
		return this.levels;
	}

	public string GetName()
	{
		return this.name;
	}

	public int GetEpisodeId()
	{
		return this.episodeId;
	}

	public int getMissionCompletedCount()
	{
		int missionCompletedCount = 0;

		foreach (CCLevelData levelData in this.levels)
		{
			missionCompletedCount += levelData.GetMissionCompletedCount();
		}

		return missionCompletedCount;
	}

	public int getDiamondsCollectedCount()
	{
		int diamondsCollectedCount = 0;

		foreach (CCLevelData currLevel in this.levels)
		{
			if (currLevel.IsDiamondCollected())
			{
				diamondsCollectedCount++;
			}
		}

		return diamondsCollectedCount;
	}

	/// <summary>
	/// Returns the current id and then advances the counter by one.
	/// </summary>
	private int GetNextFreeLevelId()
	{
		return nextFreeLevelId++;
	}
}
