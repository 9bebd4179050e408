using UnityEngine;

/// <summary>
/// The URL prefix that StreamingAssets paths are appended to for WWW.
/// </summary>
public static class FileUtil
{
	public static string streamingAssetPath {
		get { return "file://" + Application.streamingAssetsPath + "/"; }
	}
}
