/// <summary>
/// Where the maps of each map type lie: one folder per type.
/// </summary>
public class CCFilePath
{
	public static string GetMapDirectory(CCMapType mapType)
	{
		// Ends in '/', since the file name is appended to it.
		return string.Format("Maps/{0}/", mapType.ToString().ToLower());
	}

	public static string GetMapXmlPath(CCMapType mapType)
	{
		return GetMapDirectory(mapType) + "maps.xml";
	}
}
