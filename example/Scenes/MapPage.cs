using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level map: under the view's container the background, the markers L1...L5 (tappable sprites, grey
/// and off until unlocked), the road's nodes (level n's at index 2n-2, a bend between two levels) and the
/// sign; ButtonStore beside them; on the canvas the UI buttons and the sound toggle.
/// </summary>
public static class MapPageScene
{
	static readonly Vector2[] Marks = { new Vector2(-1.5f, -3.6f), new Vector2(1.5f, -1.8f), new Vector2(-1.5f, 0),
		new Vector2(1.5f, 1.8f), new Vector2(-1.5f, 3.6f) };

	public static void Create()
	{
		Transform canvas = Build.Scene();
		MapPageManager m = Build.Make<MapPageManager>("MapPageManager");
		MapPageViewController v = Build.Fill(m.viewController);
		MapUIController ui = Build.Fill(m.uiController);
		Build.Add<SpriteLayerInputManager>(m.transform, "SpriteLayerInputManager");
		foreach (Transform t in new Transform[] { v.bg.transform, v.roadLvs, v.road, v.sign })
		{
			t.SetParent(v.container, false);
		}
		for (int i = 0; i < Marks.Length; i++)
		{
			SpriteRenderer lv = Build.Add<SpriteRenderer>(v.roadLvs, "L" + (i + 1), Marks[i].x, Marks[i].y);
			lv.color = new Color32(120, 120, 120, 255);
			lv.gameObject.AddComponent<BoxCollider2D>().enabled = false;
			Build.Child(v.road, "node" + (2 * i), Marks[i].x, Marks[i].y);
			if (i + 1 < Marks.Length)
			{
				Build.Child(v.road, "node" + (2 * i + 1), 0, (Marks[i].y + Marks[i + 1].y) / 2);
			}
		}
		Build.Add<SpriteRenderer>(v.container, "ButtonStore", 2.8f, 4.6f).gameObject.AddComponent<BoxCollider2D>();
		ui.transform.SetParent(canvas, false);
		ui.btnHome.localPosition = new Vector3(-300, 100, 0);
		ui.btnMoregame.localPosition = new Vector3(-300, 0, 0);
		ui.btnStore.localPosition = new Vector3(280, 460, 0);
		AudioToggle sound = Build.Add<Image>(ui.transform, "btnSound", 300, 540).gameObject.AddComponent<AudioToggle>();
		Build.Fill(sound);
		m.gameObject.SetActive(true);
		canvas.gameObject.SetActive(true);
	}
}
