using UnityEngine;
using System;

/// <summary>
/// An asset a pop-up needs before it opens, named by its Resources path. Init loads the listed
/// assets and reports the share loaded so far; 1 means all are in (at once when none are listed).
/// </summary>
[Serializable]
public class DynamicAsset
{
	public string path;
	[NonSerialized]
	public UnityEngine.Object asset;

	/// <summary>
	/// folder, when given, is put in front of every path ("folder/path").
	/// </summary>
	public static void Init (DynamicAsset[] assets, string folder, Action<float> onProgress)
	{
		if (assets == null || assets.Length == 0) {
			onProgress (1);
			return;
		}
		for (int i = 0; i < assets.Length; i++) {
			string path = string.IsNullOrEmpty (folder) ? assets [i].path : folder + "/" + assets [i].path;
			assets [i].asset = Resources.Load<UnityEngine.Object> (path);
			onProgress ((float)(i + 1) / assets.Length);
		}
	}
}
