// Stand-in for the Google Play expansion-file downloader (outside code): paths of the expansion (OBB) files on this device.
using System.IO;
using UnityEngine;

/// <summary>
/// This device keeps expansion files in an "obb" folder of the app's data folder. None is
/// needed here, so none is there unless one has been saved.
/// </summary>
public static class GooglePlayDownloader
{
	const string MainFileName = "main.obb";

	/// <summary>The folder of the expansion files.</summary>
	public static string GetExpansionFilePath()
	{
		return Path.Combine(Application.persistentDataPath, "obb");
	}

	/// <summary>The main expansion file in the folder; null when there is none.</summary>
	public static string GetMainOBBPath(string expansionFilePath)
	{
		if (string.IsNullOrEmpty(expansionFilePath))
		{
			return null;
		}
		string path = Path.Combine(expansionFilePath, MainFileName);
		return File.Exists(path) ? path : null;
	}

	/// <summary>Where a downloaded main expansion file is saved.</summary>
	public static string GetPathForSavingOBB()
	{
		return Path.Combine(GetExpansionFilePath(), MainFileName);
	}
}
