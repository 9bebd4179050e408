using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The classroom (Level 2): the page with its particles; the classroom view (homework, pen, the book's
/// collider with its `book`, the paper plane, the model); on the canvas the left tool bar (a background,
/// then Tool1...Tool5), the top buttons, the progress button on the right and the next button above the
/// top; the story view waiting off screen on the right, inactive, with its two girls and the talk UI.
/// The pop-ups HouseWorkPopup, PenPopup and PlanePopup close through OnCloseUp.
/// </summary>
public static class Level2Scene
{
	public static void Register()
	{
		SceneManager.Register("Level2", Create);
		Resources.RegisterPrefab("HouseWorkPopup", () => Prefabs.ToolPopup<HouseworkPopupCtr>("HouseWorkPopup"));
		Resources.RegisterPrefab("PenPopup", () => Prefabs.ToolPopup<PenPopupCtr>("PenPopup"));
		Resources.RegisterPrefab("PlanePopup", () => Prefabs.ToolPopup<PlanePopupCtr>("PlanePopup"));
	}

	public static void Create()
	{
		Transform canvas = Build.Scene();
		ClassPagemanager m = Build.Make<ClassPagemanager>("ClassPagemanager");
		ClassViewController v = Build.Fill(m.viewController);
		ClassUIController ui = Build.Fill(m.uiController);
		ClassStoryViewCtr s = Build.Fill(m.storyController);

		// The view: each target is a sprite with a box collider.
		v.housework.transform.localPosition = new Vector3(-1.2f, 1.5f, 0);
		v.housework.transform.localScale = Vector3.one * 0.9f;
		v.pen.transform.localPosition = new Vector3(1.5f, 1.5f, 0);
		v.pen.transform.localScale = Vector3.one * 0.5f;
		SpriteRenderer bookArea = Build.Add<SpriteRenderer>(v.transform, "bookArea", -1.2f, -1.5f);
		Build.Add<SpriteRenderer>(bookArea.transform, "book").transform.localScale = Vector3.one * 0.5f;
		v.planeAnim.transform.localPosition = new Vector3(1.5f, -1.5f, 0);
		v.modelAnim.transform.localPosition = new Vector3(0.3f, -3.5f, 0);
		Component[] targets = { v.housework, v.pen, bookArea, v.planeAnim, v.modelAnim };
		foreach (Component t in targets)
		{
			t.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
		}
		v.planeAnim.gameObject.AddComponent<SpriteRenderer>();
		v.modelAnim.gameObject.AddComponent<SpriteRenderer>();

		// The UI: anchors at the left, right and top edges hold the bar and the buttons.
		ui.transform.SetParent(canvas, false);
		Transform left, top, right;
		Build.Edges(ui.transform, out left, out top, out right);
		Build.Place(left, ui.firstBar, -90, 0);
		Build.Add<Image>(ui.firstBar, "bg");
		UnityAction<CollisionTriggerTool>[] hovers = { v.OnHoverHouseWork, v.OnHoverPen, v.OnHoverBook, v.OnHoverPlane, v.OnHoverTalk };
		for (int i = 0; i < hovers.Length; i++)
		{
			Build.Tool(Build.Child(ui.firstBar, "Tool" + (i + 1), 0, 320 - 160 * i), hovers[i], targets[i].GetComponent<Collider2D>());
		}
		Build.Place(top, ui.btnHome, -320, 60);
		Build.Place(top, ui.btnMoregame, -200, 60);
		Build.Place(top, ui.btnStore, -80, 60);
		Build.Place(right, ui.btnProgress, 88, 400);
		Build.Tap(ui.btnProgress, () => ui.ShowChecklistPopup(ui.btnProgress));
		Build.Place(top, ui.nextBtn, 280, 55);
		Build.Tap(ui.nextBtn, ui.OnClickNext);

		// The story: off screen on the right until it slides in; the talk UI waits hidden.
		s.transform.localPosition = new Vector3(Screen.width / 100f, 0, 0);
		s.elanieAnim.transform.localPosition = new Vector3(-1.2f, -1.5f, 0);
		s.serenaAnim.transform.localPosition = new Vector3(1.2f, -1.5f, 0);
		Prefabs.Talk(s.talkUIController);
		s.gameObject.SetActive(false);
		m.gameObject.SetActive(true);
		canvas.gameObject.SetActive(true);
	}
}
