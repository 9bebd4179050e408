using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Level 3, the dress-up: Serena (left) and Katie (right) under the view's container and model, with
/// their hair, face, necklace and cloth targets; on the canvas the tool bar (Tool1 hair, Tool2 makeup,
/// Tool3 clothes, Tool41/Tool42 necklaces, Tool5 phone), the second bar with the four icon bars, and
/// the home, more-games, progress and next buttons.
/// </summary>
public static class Level3Scene
{
	const float S = -0.34f, K = 1.53f;

	public static void Register()
	{
		SceneManager.Register("Level3", Create);
	}

	public static void Create()
	{
		Transform canvas = Build.Scene();
		DressupPageManager m = Build.Make<DressupPageManager>("DressupPageManager");
		DressupUIController ui = Build.Fill(m.uiController);
		ui.transform.SetParent(canvas, false);
		Transform bar = ui.firstBar;
		Build.Add<Image>(bar, "bg");
		CollisionTriggerTool[] tools = new CollisionTriggerTool[6];
		string[] names = { "Tool1", "Tool2", "Tool3", "Tool41", "Tool42", "Tool5" };
		for (int i = 0; i < tools.Length; i++)
		{
			tools[i] = Build.Tool<CollisionTriggerTool>(Build.Child(bar, names[i], 0, 375 - 150 * (i < 4 ? i : i - 1)));
		}
		tools[4].gameObject.SetActive(false);
		DressupViewController v = m.viewController;
		v.combomTool41 = tools[3].transform;
		v.combomTool42 = tools[4].transform;
		Build.Fill(v, "clothArraws:4");
		Model(v, tools);
		v.glassLight.SetParent(canvas, false);
		v.glassLight.localScale = Vector3.one * 100;
		v.glassLight.gameObject.SetActive(false);
		Bars(ui, v);
		m.gameObject.SetActive(true);
		canvas.gameObject.SetActive(true);
	}

	/// <summary>The two models and every target the tools hover, wired to the view's handlers.</summary>
	static void Model(DressupViewController v, CollisionTriggerTool[] t)
	{
		Transform model = v.modelAnim.transform;
		model.SetParent(v.container, false);
		model.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(4.4f, 6.4f);
		Build.Place(model, v.s_Bhair, S, 1.5f);
		Build.Place(model, v.s_Fhair, S, 1.6f);
		Build.Place(model, v.k_hair, K, 1.6f);
		Build.Place(model, v.s_eyelash, S, 1.4f);
		Build.Place(model, v.k_eyelash, K, 1.4f);
		Build.Place(model, v.s_blusher, S, 1.2f);
		Build.Place(model, v.k_blusher, K, 1.2f);
		Build.Place(model, v.s_nacklace, S, 0.75f);
		Build.Place(model, v.k_necklace, K, 0.75f);
		v.s_nacklace.color = new Color(1, 1, 1, 0);
		v.k_necklace.color = new Color(1, 1, 1, 0);
		// The faces' canvases (eyeshadow, lipstick) that take the makeup pop-ups' paint.
		RenderTexturePainter[] painters = { v.s_eyeShadow, v.s_lipstickCanvas, v.k_eyeShadow, v.k_lipstickCanvas };
		for (int i = 0; i < painters.Length; i++)
		{
			Build.Place(model, painters[i], i < 2 ? S : K, i % 2 == 0 ? 1.4f : 1.15f);
			painters[i].transform.localScale = Vector3.one * 0.01f;
			((RectTransform)painters[i].transform).sizeDelta = new Vector2(80, 40);
			painters[i].canvasMat = new Material();
			painters[i].penMat = new Material();
		}
		// Tool1: the hair.
		t[0].colliders = new Collider2D[] { Box(model, "s_collider", S, 2.1f, 1.2f, 0.6f), Box(model, "k_collider", K, 2.1f, 1.2f, 0.6f) };
		t[0].onHoverCollisionsEvt.AddListener(() => v.OnHoverHair(t[0]));
		// Tool2: each face with the four points the brush walks.
		t[1].colliders = new Collider2D[] { Face(model, "serenaFace", S), Face(model, "katieFace", K) };
		t[1].onHoverCollisionsEvt.AddListener(() => v.OnHoverMakeUp(t[1]));
		// Tool3: the clothes, visited in turn; each target carries the sprite ChangeCloth fills.
		v.clothColliders = new BoxCollider2D[] { Cloth(model, "k_bottom", K, -1.8f), Cloth(model, "k_top", K, -0.1f),
			Cloth(model, "s_bottom", S, -1.8f), Cloth(model, "s_top", S, -0.1f) };
		for (int i = 0; i < 4; i++)
		{
			Build.Place(model, v.clothArraws[i], v.clothColliders[i].transform.localPosition.x + 0.8f, v.clothColliders[i].transform.localPosition.y);
			v.clothArraws[i].gameObject.SetActive(false);
		}
		t[2].colliders = new Collider2D[] { v.clothColliders[0] };
		t[2].draggingTip = v.clothArraws[0].gameObject;
		t[2].onHoverCollisionsEvt.AddListener(() => v.OnHoverCloth(t[2]));
		// Tool41 and Tool42: the necklaces, over necklace targets of their own.
		t[3].colliders = new Collider2D[] { Box(model, "k_collider", K, 0.75f, 0.8f, 0.4f) };
		t[4].colliders = new Collider2D[] { Box(model, "s_collider", S, 0.75f, 0.8f, 0.4f) };
		t[3].onHoverCollisionsEvt.AddListener(() => v.OnHoverNecklace(t[3]));
		t[4].onHoverCollisionsEvt.AddListener(() => v.OnHoverNecklace(t[4]));
		// Tool5: the phone, over the whole model.
		t[5].colliders = new Collider2D[] { model.GetComponent<BoxCollider2D>() };
		t[5].onHoverCollisionsEvt.AddListener(() => v.OnHoverPhone(t[5]));
		Build.Place(v.container, v.phoneArraw, -1.8f, -3.4f);
		Build.Place(v.container, v.shaden, 2.39f, 0);
	}

	static BoxCollider2D Box(Transform parent, string name, float x, float y, float w, float h)
	{
		BoxCollider2D b = Build.Add<BoxCollider2D>(parent, name, x, y);
		b.size = new Vector2(w, h);
		return b;
	}

	static BoxCollider2D Face(Transform parent, string name, float x)
	{
		BoxCollider2D f = Box(parent, name, x, 1.3f, 0.8f, 0.6f);
		Build.Child(f.transform, "point0", -0.2f, 0.1f);
		Build.Child(f.transform, "point1", 0.2f, 0.1f);
		Build.Child(f.transform, "point2", 0.1f, -0.15f);
		Build.Child(f.transform, "point3", -0.1f, -0.15f);
		return f;
	}

	static BoxCollider2D Cloth(Transform parent, string name, float x, float y)
	{
		return Build.Target(Build.Child(parent, name).transform, parent, x, y, 1.2f, 1.5f);
	}

	/// <summary>
	/// The tool bar and the second bar (its scroll content and close button) at the left edge, the four icon
	/// bars waiting beside them, and the buttons at the top and right edges, where ShowUI slides them in.
	/// </summary>
	static void Bars(DressupUIController ui, DressupViewController v)
	{
		Transform left, top, right;
		Build.Edges(ui.transform, out left, out top, out right);
		Build.Place(left, ui.firstBar, -90, 0);
		Build.Place(left, ui.secondBar, -120, 0);
		Build.Place(top, ui.btnHome, -300, 60);
		Build.Place(top, ui.btnMoregame, 300, 60);
		Build.Place(top, ui.nextBtn, 0, 55);
		Build.Place(right, ui.btnProgress, 88, 380);
		Build.SecondBar(ui.secondBar, ui.HideSecondBar, -420);
		Build.Tap(ui.btnProgress, () => ui.ShowChecklistPopup(ui.btnProgress));
		Build.Tap(ui.nextBtn, ui.OnClickNext);
		string[] bars = { "kTop", "kBottom", "sTop", "sBottom" };
		RectTransform[] icons = { ui.kTopIcons, ui.kBottomIcons, ui.sTopIcons, ui.sBottomIcons };
		for (int b = 0; b < icons.Length; b++)
		{
			Build.Icons(icons[b], bars[b], v.ChangeCloth);
		}
	}
}
