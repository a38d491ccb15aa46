/// <summary>
/// Serializable record holding a custom map's title, subtitle, file name and game mode.
/// </summary>
[System.Serializable]
public class CCCustomMapItemData
{
	public string Title;
	public string Subtitle;
	public string File;
	public string GameMode;
}
