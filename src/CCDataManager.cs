using UnityEngine;

/// <summary>
/// Saved progress in PlayerPrefs, keyed by a level's hash. Flags are stored as 1 for true.
/// </summary>
public class CCDataManager
{
	public static void SaveLastSelectedMapHash(string hash)
	{
		PlayerPrefs.SetString("lastSelectedMapHash", hash);
	}

	public static string LoadLastSelectedMapHash()
	{
		return PlayerPrefs.GetString("lastSelectedMapHash", string.Empty);
	}

	public static bool LoadMapCompleted(string hash)
	{
		return PlayerPrefs.GetInt(hash + "_completed", 0) == 1;
	}

	public static bool LoadDiamondCollected(string hash)
	{
		return PlayerPrefs.GetInt(hash + "_diamond", 0) == 1;
	}

	public static bool LoadMissionCompleted(string hash, int mission)
	{
		return PlayerPrefs.GetInt(hash + "_mission" + mission, 0) == 1;
	}
}
