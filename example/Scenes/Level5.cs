using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The spa (Level 5): the page with its particles; the view with the model (who takes the phone, off screen
/// on the right) and Serena's close-up (off screen on the right too) with her back hair, dirty face, hair,
/// two tears, two eyes (each with its EyeRed), the dirty makeup painter and the foam painter; the hand
/// that points the phone out; the talk UI; the story view with its dialog background to preload. On the
/// canvas the left tool bar (a background, Tool1...Tool5, Tool6 in Tool5's place, inactive), the phone
/// on the right, the top buttons, the progress button, the bar's hand tip and the closing story.
/// The pop-ups PhotoPopup (closes through OnCloseUp) and Callphonepopup (btnYes), and the water drop.
/// </summary>
public static class Level5Scene
{
	public static void Register()
	{
		SceneManager.Register("Level5", Create);
		Resources.RegisterPrefab("PhotoPopup", Photo);
		Resources.RegisterPrefab("Callphonepopup", CallPhone);
		Resources.RegisterPrefab("WaterDrop", () => Build.Root("WaterDrop").AddComponent<SpriteRenderer>().gameObject);
	}

	static GameObject Photo()
	{
		PhotoPopupCtr p = Build.Make<PhotoPopupCtr>("PhotoPopup", "-checkViewLoaded");
		Prefabs.Close(p, p.OnCloseUp, 250, 350);
		return p.gameObject;
	}

	static GameObject CallPhone()
	{
		CallPhonePopup p = Build.Make<CallPhonePopup>("Callphonepopup", "-checkViewLoaded");
		UITouchScale yes = Build.Add<Image>(p.container, "btnYes", 0, -200).gameObject.AddComponent<UITouchScale>();
		yes.onTouchUp.AddListener(() => p.OnYesUp(yes));
		p.handTip.transform.SetParent(yes.transform, false);
		p.handTip.gameObject.SetActive(false);
		return p.gameObject;
	}

	static BasePageManager.Asset Asset(BasePageManager.AssetType type, string path)
	{
		BasePageManager.Asset a = new BasePageManager.Asset();
		a.folder = BasePageManager.AssetPath.StreamingAssets;
		a.type = type;
		a.path = path;
		return a;
	}

	/// <summary>A sprite on Serena with a box collider of that size (a tool's target).</summary>
	static Collider2D Target(Transform serena, string name, float x, float y, float w, float h)
	{
		return Build.Target(Build.Child(serena, name).transform, serena, x, y, w, h);
	}

	/// <summary>A painter (a UI canvas of that many pixels) on Serena's face.</summary>
	static RenderTexturePainter Painter(RenderTexturePainter p, Transform serena, float y, float w, float h)
	{
		p.transform.SetParent(serena, false);
		p.transform.localPosition = new Vector3(0.67f, y, 0);
		p.transform.localScale = Vector3.one * 0.01f;
		((RectTransform)p.transform).sizeDelta = new Vector2(w, h);
		p.canvasMat = new Material();
		return p;
	}

	static T Tool<T>(Transform bar, int i) where T : BaseTool
	{
		return Build.Tool<T>(Build.Child(bar, "Tool" + i, 0, 480 - 160 * System.Math.Min(i, 5)));
	}

	public static void Create()
	{
		Transform canvas = Build.Scene();
		SpaPageManager m = Build.Make<SpaPageManager>("SpaPageManager");
		SpaPageViewController v = Build.Fill(m.viewController, "-serenaAnim", "-foamTool", "-waterPrefab");
		SpaPageUIController ui = Build.Fill(m.uiController);
		v.preLoadTextures = new BasePageManager.Asset[] { Asset(BasePageManager.AssetType.Sprite, "Level5/Femal/facedirty.png"),
			Asset(BasePageManager.AssetType.Texture2D, "Level5/Femal/dirtymakeup.png") };

		// The model waits on the right; the phone is dragged onto her.
		v.model.localPosition = new Vector3(7.15f, -1.5f, 0);
		v.model.gameObject.AddComponent<Animator>();
		BoxCollider2D body = v.model.gameObject.AddComponent<BoxCollider2D>();
		body.size = new Vector2(2.4f, 5);
		// Serena's close-up, also on the right until it slides in.
		Transform serena = v.serena;
		serena.localPosition = new Vector3(8.84f, 0, 0);
		v.serenaAnim = serena.gameObject.AddComponent<Animator>();
		foreach (Component c in new Component[] { v.backHair, v.faceDiry, v.hair })
		{
			c.transform.SetParent(serena, false);
		}
		v.backHair.transform.localPosition = new Vector3(0.67f, 2.6f, 0);
		v.faceDiry.transform.localPosition = new Vector3(0.67f, 1.65f, 0);
		v.hair.transform.localPosition = new Vector3(0.67f, 2.8f, 0);
		v.hair.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1.6f, 0.8f);
		Collider2D[] tears = { Target(serena, "tear1", 0.37f, 1.4f, 0.3f, 0.4f), Target(serena, "tear2", 0.97f, 1.4f, 0.3f, 0.4f) };
		Collider2D[] eyes = new Collider2D[2];
		for (int i = 0; i < 2; i++)
		{
			eyes[i] = Target(serena, "eye" + (i + 1), 0.37f + 0.6f * i, 1.85f, 0.4f, 0.3f);
			Build.Add<SpriteRenderer>(eyes[i].transform, "EyeRed");
		}
		// Each painter is about its brush's size, so one stroke ending on its centre covers it.
		Painter(v.makeupDirty, serena, 1.85f, 60, 40);
		RenderTexturePainter foam = Painter(Build.Add<RenderTexturePainter>(serena, "foam"), serena, 1.65f, 100, 100);
		foam.brushSize = 120;
		v.waterPrefab = Resources.Load<Transform>("WaterDrop");
		v.handtip.gameObject.SetActive(false);

		// The UI: anchors at the left, right and top edges hold the bar, the phone and the buttons.
		ui.transform.SetParent(canvas, false);
		Transform left, top, right;
		Build.Edges(ui.transform, out left, out top, out right);
		Build.Place(left, ui.firstBar, -90, 0);
		// ShowUI slides children 1...6 out and back; child 0 is the bar's background.
		Build.Add<Image>(ui.firstBar, "bg");
		CollisionTriggerTool tool1 = Tool<CollisionTriggerTool>(ui.firstBar, 1);
		tool1.colliders = tears;
		tool1.onHoverCollisionsEvt.AddListener(() => v.OnHoverTear(tool1));
		CollisionTriggerTool tool2 = Tool<CollisionTriggerTool>(ui.firstBar, 2);
		tool2.colliders = eyes;
		tool2.sendHoverEvtOnce = true;
		tool2.GetComponent<UGUIDrag>().triggerPos = Build.Child(tool2.transform, "tip", 0, -10).transform;
		tool2.onHoverCollisionsEvt.AddListener(() => v.OnHoverEye(tool2));
		CollisionTriggerTool tool3 = Tool<CollisionTriggerTool>(ui.firstBar, 3);
		tool3.colliders = new Collider2D[] { v.hair.GetComponent<Collider2D>() };
		tool3.onHoverCollisionsEvt.AddListener(() => v.OnHoverHair(tool3));
		ScribbleCleanTool tool4 = Tool<ScribbleCleanTool>(ui.firstBar, 4);
		tool4.painter = v.makeupDirty;
		tool4.onComplete.AddListener(v.OnTool4Complete);
		FoamTool tool5 = Tool<FoamTool>(ui.firstBar, 5);
		tool5.painter = foam;
		tool5.onComplete.AddListener(t => v.OnTool5Complete(tool5));
		v.foamTool = tool5;
		FoamCleanTool tool6 = Tool<FoamCleanTool>(ui.firstBar, 6);
		tool6.painter = foam;
		tool6.onComplete.AddListener(t => v.OnTool6Complete(tool6));
		tool6.onToolStart.AddListener(ui.HideHandTip);
		tool6.gameObject.SetActive(false);

		// An image turns the phone's transform into a RectTransform: the field takes the new one.
		CollisionTriggerTool phone = Build.Tool(v.phone.gameObject, v.OnHoverPhone, body);
		v.phone = phone.transform;
		Build.Place(right, v.phone, 200, -265);
		phone.onToolStart.AddListener(v.OnBeginPhone);

		Build.Place(top, ui.btnHome, -320, 60);
		Build.Place(top, ui.btnMoregame, -200, 60);
		Build.Place(top, ui.btnStore, 300, -60);
		Build.Place(right, ui.btnProgress, 88, 400);
		Build.Tap(ui.btnProgress, () => ui.ShowChecklistPopup(ui.btnProgress));
		ui.handTip.gameObject.AddComponent<Image>();
		ui.handTip.gameObject.SetActive(false);

		// The closing story: a black card and a line of text, hidden until the level is done.
		m.nextStory.SetParent(canvas, false);
		Build.Add<Image>(m.nextStory, "Bg").color = new Color(0, 0, 0, 0);
		Build.Add<Text>(m.nextStory, "storyText");
		m.nextStory.gameObject.SetActive(false);

		// The talk UI waits hidden; the story view's background comes from its preload.
		TalkUIController talk = v.talkUIController;
		Prefabs.Talk(talk);
		SpaPageStoryController story = Build.Make<SpaPageStoryController>("SpaPageStoryController", "-talkUIController");
		story.talkUIController = talk;
		story.preLoadTextures = new BasePageManager.Asset[] { Asset(BasePageManager.AssetType.Sprite, "Level5/Dialog/bg.jpg") };
		story.gameObject.SetActive(true);
		m.gameObject.SetActive(true);
		canvas.gameObject.SetActive(true);
	}
}
