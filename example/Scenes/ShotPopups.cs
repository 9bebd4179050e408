using UnityEngine;

/// <summary>
/// The photo pop-ups: ShotPopup (Level 3) and ShotPopup2 (Level 4), one ShotPopupCtr each: the capture
/// shown in its image, the download button that saves it to the album and the close button.
/// </summary>
public static class ShotPopups
{
	public static void Register()
	{
		Resources.RegisterPrefab("ShotPopup", () => Shot("ShotPopup"));
		Resources.RegisterPrefab("ShotPopup2", () => Shot("ShotPopup2"));
	}

	static GameObject Shot(string name)
	{
		ShotPopupCtr p = Build.Make<ShotPopupCtr>(name, "-checkViewLoaded");
		p.image.transform.SetParent(p.container, false);
		Build.Button(p.container, "btnDownload", p.OnDownload, -150, -450);
		Prefabs.Close(p, p.OnCloseUp, 150, -450);
		return p.gameObject;
	}
}
