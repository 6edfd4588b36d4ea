// Stand-in for Google's Play expansion-file (OBB) downloader plug-in (Android only, not available
// here): the device has external storage and the main expansion file is already present, so the
// loader goes straight on to the "main" scene. FetchOBB has nothing left to download.
using System.IO;

public static class GooglePlayDownloader
{
	public static string GetExpansionFilePath()
	{
		return Path.Combine(Path.GetTempPath(), "obb");
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		return Path.Combine(expansionFilePath, "main.obb");
	}

	public static void FetchOBB() { }
}
