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
		Transform serena = Target(v.serenaAnim.transform, v.container, -2, -0.5f, 2, 6);
		Transform face = Target(Build.Child(serena, "face").transform, serena, 0, 2.5f, 1.6f, 1.6f);
		for (int i = 0; i < Trace.Length; i++)
		{
			Build.Child(face, "point" + i, Trace[i].x, Trace[i].y);
		}
		foreach (RenderTexturePainter p in new RenderTexturePainter[] { v.eyeShadow, v.lipstickCanvas })
		{
			p.transform.SetParent(face, false);
			p.transform.localScale = new Vector3(0.01f, 0.01f, 1);
			p.canvasMat = new Material();
		}
		v.eyelash.transform.SetParent(face, false);
		v.blusher.transform.SetParent(face, false);
		Transform bagSpot = Target(Build.Child(serena, "bagSpot").transform, serena, -0.8f, -0.5f, 0.8f, 0.8f);
		Transform wristSpot = Target(Build.Child(serena, "wristSpot").transform, serena, 0.8f, -1, 0.6f, 0.6f);
		foreach (Transform t in new Transform[] { v.bags[0], v.bags[1], v.watch })
		{
			t.SetParent(serena, false);
			t.gameObject.AddComponent<SpriteRenderer>();
			t.gameObject.SetActive(false);
		}
		Target(v.locker.transform, v.container, 1.8f, 1.5f, 1.8f, 3);
		Target(v.timetable, v.container, 1.5f, -2.5f, 1.2f, 1.2f);
		v.katieAnim.transform.SetParent(v.container, false);
		v.katieAnim.transform.localPosition = new Vector3(5, -0.5f, 0);
		v.katieAnim.gameObject.AddComponent<SpriteRenderer>();

		// The first bar, off the left edge until ShowUI slides it in: its backing (child 0), then the five tools.
		ui.transform.SetParent(canvas, false);
		Transform left, top, right;
		Build.Edges(ui.transform, out left, out top, out right);
		Build.Place(left, ui.firstBar, -90, 0);
		Build.Add<Image>(ui.firstBar, "barBg");
		Transform[] targets = { v.locker.transform, v.timetable, face, bagSpot, wristSpot };
		UnityAction<CollisionTriggerTool>[] hovers = { v.OnHoverLocker, v.OnHoverTimeTable, v.OnHoverMakeUp, v.OnHoverBag, v.OnHoverWatch };
		for (int i = 0; i < targets.Length; i++)
		{
			Tool(Build.Child(ui.firstBar, "Tool" + (i + 1), 0, 300 - 150 * i), targets[i], hovers[i]);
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
		Tool(ui.phone.gameObject, serena, v.OnHoverPhone).onToolPreStart.AddListener(v.OnBeginPhone);

		// The talk UI: the left balloon (its bubble image leftTxt holds the text), the right one, next.
		TalkUIController talk = Build.Fill(v.talkUIController);
		talk.transform.SetParent(canvas, false);
		// An image turns its object's transform into a RectTransform: the fields take the new one.
		talk.leftTxt = talk.leftTxt.gameObject.AddComponent<Image>().transform;
		talk.btnNext = talk.btnNext.gameObject.AddComponent<Image>().transform;
		talk.left.localPosition = new Vector3(-150, -350, 0);
		talk.leftTxt.SetParent(talk.left, false);
		talk.leftContent.transform.SetParent(talk.leftTxt, false);
		talk.right.localPosition = new Vector3(150, -350, 0);
		talk.rightContent.transform.SetParent(talk.right, false);
		talk.btnNext.localPosition = new Vector3(300, -480, 0);
		talk.btnNext.gameObject.AddComponent<UITouchScale>().onTouchUp.AddListener(talk.OnClickNext);
		talk.gameObject.SetActive(false);

		m.gameObject.SetActive(true);
		canvas.gameObject.SetActive(true);
	}

	/// <summary>A sprite with a box collider (w x h world units) at x, y under parent.</summary>
	static Transform Target(Transform t, Transform parent, float x, float y, float w, float h)
	{
		t.SetParent(parent, false);
		t.localPosition = new Vector3(x, y, 0);
		if (t.GetComponent<SpriteRenderer>() == null)
		{
			t.gameObject.AddComponent<SpriteRenderer>();
		}
		t.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
		return t;
	}

	/// <summary>A drag tool on go (image, drag, collision trigger) whose hover over target's collider calls onHover.</summary>
	static CollisionTriggerTool Tool(GameObject go, Transform target, UnityAction<CollisionTriggerTool> onHover)
	{
		go.AddComponent<Image>();
		go.AddComponent<UGUIDrag>();
		CollisionTriggerTool tool = go.AddComponent<CollisionTriggerTool>();
		tool.colliders = new Collider2D[] { target.GetComponent<BoxCollider2D>() };
		tool.onHoverCollisionsEvt.AddListener(() => onHover(tool));
		return tool;
	}
}
