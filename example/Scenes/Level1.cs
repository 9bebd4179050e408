using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The hallway (Level 1). In the view's container: Serena (the phone's target) with her face (four trace
/// points under its collider, the painters and makeup sprites on it), the bag and wrist spots, the bags
/// and watch to show, the locker, the timetable and Katie. On the canvas: the first bar (a backing, then
/// Tool1...Tool5), the second bar (ScrollBar/Viewport/Content and its close button), the locker icons,
/// the corner, progress and next buttons, the ringing phone and the talk UI. Its pop-ups beside it.
/// </summary>
public static class Level1Scene
{
	// The makeup tool's path over the face: the eyes, then the lips.
	static readonly Vector2[] Trace = { new Vector2(-0.4f, 0.2f), new Vector2(0.4f, 0.2f), new Vector2(0.3f, -0.5f), new Vector2(-0.3f, -0.5f) };

	public static void Register()
	{
		SceneManager.Register("Level1", Create);
		Resources.RegisterPrefab("TimetablePopup", () => Prefabs.ToolPopup<TimetablePopupCtr>("TimetablePopup"));
		Resources.RegisterPrefab("BagPopup", () => Prefabs.ToolPopup<BagPopupCtr>("BagPopup"));
		Resources.RegisterPrefab("WatchPopup", () => Prefabs.ToolPopup<WatchPopupCtr>("WatchPopup"));
	}

	public static void Create()
	{
		Transform canvas = Build.Scene();
		HallwayPageManager m = Build.Make<HallwayPageManager>("HallwayPageManager");
		HallwayPageViewController v = Build.Fill(m.viewController, "bags:2", "-phone");
		HallwayUIController ui = Build.Fill(m.uiController);
		v.preLoadTextures = new BasePageManager.Asset[] { new BasePageManager.Asset() };
		v.preLoadTextures[0].folder = BasePageManager.AssetPath.StreamingAssets;
		v.preLoadTextures[0].path = "Level1/katie.png";

		// The hallway.
		BoxCollider2D serena = Build.Target(v.serenaAnim.transform, v.container, -2, -0.5f, 2, 6);
		BoxCollider2D face = Build.Target(Build.Child(serena.transform, "face").transform, serena.transform, 0, 2.5f, 1.6f, 1.6f);
		for (int i = 0; i < Trace.Length; i++)
		{
			Build.Child(face.transform, "point" + i, Trace[i].x, Trace[i].y);
		}
		foreach (RenderTexturePainter p in new RenderTexturePainter[] { v.eyeShadow, v.lipstickCanvas })
		{
			p.transform.SetParent(face.transform, false);
			p.transform.localScale = new Vector3(0.01f, 0.01f, 1);
			p.canvasMat = new Material();
		}
		v.eyelash.transform.SetParent(face.transform, false);
		v.blusher.transform.SetParent(face.transform, false);
		BoxCollider2D bagSpot = Build.Target(Build.Child(serena.transform, "bagSpot").transform, serena.transform, -0.8f, -0.5f, 0.8f, 0.8f);
		BoxCollider2D wristSpot = Build.Target(Build.Child(serena.transform, "wristSpot").transform, serena.transform, 0.8f, -1, 0.6f, 0.6f);
		foreach (Transform t in new Transform[] { v.bags[0], v.bags[1], v.watch })
		{
			t.SetParent(serena.transform, false);
			t.gameObject.AddComponent<SpriteRenderer>();
			t.gameObject.SetActive(false);
		}
		BoxCollider2D locker = Build.Target(v.locker.transform, v.container, 1.8f, 1.5f, 1.8f, 3);
		BoxCollider2D timetable = Build.Target(v.timetable, v.container, 1.5f, -2.5f, 1.2f, 1.2f);
		v.katieAnim.transform.SetParent(v.container, false);
		v.katieAnim.transform.localPosition = new Vector3(5, -0.5f, 0);
		v.katieAnim.gameObject.AddComponent<SpriteRenderer>();

		// The first bar, off the left edge until ShowUI slides it in: its backing (child 0), then the five tools.
		ui.transform.SetParent(canvas, false);
		Transform left, top, right;
		Build.Edges(ui.transform, out left, out top, out right);
		Build.Place(left, ui.firstBar, -90, 0);
		Build.Add<Image>(ui.firstBar, "barBg");
		Collider2D[] targets = { locker, timetable, face, bagSpot, wristSpot };
		UnityAction<CollisionTriggerTool>[] hovers = { v.OnHoverLocker, v.OnHoverTimeTable, v.OnHoverMakeUp, v.OnHoverBag, v.OnHoverWatch };
		for (int i = 0; i < targets.Length; i++)
		{
			Build.Tool(Build.Child(ui.firstBar, "Tool" + (i + 1), 0, 300 - 150 * i), hovers[i], targets[i]);
		}
		CollisionTriggerTool makeup = ui.firstBar.Find("Tool3").GetComponent<CollisionTriggerTool>();
		makeup.onToolPreStart.AddListener(v.ZoomOutHead);
		makeup.onToolEnd.AddListener(v.ZoomIn);

		// The second bar, and the locker icons it takes (icon locker_N shows locker N+1).
		Build.Place(left, ui.secondBar, -120, 0);
		Build.SecondBar(ui.secondBar, ui.HideSecondBar, -480);
		ui.lockerIcons.sizeDelta = new Vector2(150, 800);
		for (int i = 0; i < 4; i++)
		{
			ToolIconButton icon = Build.Add<Image>(ui.lockerIcons, "locker_" + i, 0, 300 - 180 * i).gameObject.AddComponent<ToolIconButton>();
			icon.onClick.AddListener(() => v.ChangeLocker(icon.gameObject));
		}
		ui.lockerIcons.gameObject.SetActive(false);

		// The buttons: corners above the top, progress off the right, next above until all steps are done.
		Build.Place(top, ui.btnMoregame, -300, 60);
		Build.Place(top, ui.btnHome, -180, 60);
		Build.Place(top, ui.btnStore, 300, 60);
		Build.Place(right, ui.btnProgress, 88, 400);
		Build.Tap(ui.btnProgress, () => ui.ShowChecklistPopup(ui.btnProgress));
		Build.Place(top, ui.nextBtn, 250, 55);
		Build.Tap(ui.nextBtn, ui.OnClickNext);
		ui.handTip.gameObject.SetActive(false);

		// The phone: off the right edge until it rings; dragged onto Serena it starts the talk.
		v.phone = ui.phone;
		ui.phone.SetParent(canvas, false);
		ui.phone.localPosition = new Vector3(500, -200, 0);
		Build.Tool(ui.phone.gameObject, v.OnHoverPhone, serena).onToolPreStart.AddListener(v.OnBeginPhone);

		// The talk UI, on the canvas: the left balloon, the right one, next.
		TalkUIController talk = v.talkUIController;
		Prefabs.Talk(talk);
		talk.transform.SetParent(canvas, false);
		talk.left.localPosition = new Vector3(-150, -350, 0);
		talk.right.localPosition = new Vector3(150, -350, 0);
		talk.btnNext.localPosition = new Vector3(300, -480, 0);

		m.gameObject.SetActive(true);
		canvas.gameObject.SetActive(true);
	}
}
