using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Level 4, the coffee shop: Serena (left) and Katie (right) behind the table with its cloth, flower and
/// cake, the two cups c1 and c2 (each with its arrow) and the coffees that fill them, the photo flash and
/// the phone's arrow, the talk UI; on the canvas the tool bar (Tool1 tablecloth, Tool2 flower, Tool3 cake,
/// Tool4 coffee, Tool5 phone), the second bar with the two icon bars and the home, progress and next
/// buttons. The pop-ups CakePopup and CoffeePopup are in Level4Popups.cs; ShotPopup2 is in ShotPopups.cs
/// (registered with Level 3's).
/// </summary>
public static class Level4Scene
{
	public static void Register()
	{
		SceneManager.Register("Level4", Create);
		Level4Popups.Register();
	}

	public static void Create()
	{
		Transform canvas = Build.Scene();
		CoffeePageManager m = Build.Make<CoffeePageManager>("CoffeePageManager");
		CoffeeUIController ui = Build.Fill(m.uiController);
		CoffeeViewController v = Build.Fill(m.viewController);
		ui.transform.SetParent(canvas, false);
		Build.Add<Image>(ui.firstBar, "bg");
		CollisionTriggerTool[] t = new CollisionTriggerTool[5];
		for (int i = 0; i < t.Length; i++)
		{
			t[i] = Build.Tool<CollisionTriggerTool>(Build.Child(ui.firstBar, "Tool" + (i + 1), 0, 375 - 150 * i));
		}
		// The girls, and on the table its cloth, the flower and the cake: the targets of Tool5, Tool1...Tool3.
		Collider2D serena = Build.Target(v.serenaAnim.transform, v.transform, -1.6f, 0.8f, 1.6f, 3.2f);
		Collider2D katie = Build.Target(v.katieAnim.transform, v.transform, 1.6f, 0.8f, 1.6f, 3.2f);
		t[0].colliders = new Collider2D[] { Build.Target(v.tableCloth.transform, v.transform, 0.4f, -1.8f, 5, 1.6f) };
		t[0].onHoverCollisionsEvt.AddListener(() => v.OnHoverTableCloth(t[0]));
		t[1].colliders = new Collider2D[] { Build.Target(v.flower.transform, v.transform, 0.4f, -0.5f, 0.8f, 1) };
		t[1].onHoverCollisionsEvt.AddListener(() => v.OnHoverFlower(t[1]));
		t[2].colliders = new Collider2D[] { Build.Target(v.cake.transform, v.transform, 1.6f, -1.3f, 1, 0.8f) };
		t[2].onHoverCollisionsEvt.AddListener(() => v.OnHoverCake(t[2]));
		// Tool4: the empty cups; each filled coffee waits at its cup, scaled to nothing. The first sits lower,
		// off the tool's straight path to the second.
		t[3].colliders = new Collider2D[] { Cup(v, "c1", -0.8f, -2, v.coffee1), Cup(v, "c2", 0.8f, -1.5f, v.coffee2) };
		t[3].onHoverCollisionsEvt.AddListener(() => v.OnHoverCoffeeCup(t[3]));
		t[4].colliders = new Collider2D[] { serena, katie };
		t[4].onHoverCollisionsEvt.AddListener(() => v.OnHoverPhone(t[4]));
		v.phoneArraw.localPosition = new Vector3(-2.2f, -2.25f, 0);
		v.glassLight = v.glassLight.gameObject.AddComponent<Image>().transform;
		v.glassLight.SetParent(canvas, false);
		v.glassLight.localScale = Vector3.one * 100;
		v.glassLight.gameObject.SetActive(false);
		Bars(ui, v);
		Prefabs.Talk(v.talkUIController);
		m.gameObject.SetActive(true);
		canvas.gameObject.SetActive(true);
	}

	static Collider2D Cup(CoffeeViewController v, string name, float x, float y, SpriteRenderer coffee)
	{
		BoxCollider2D cup = Build.Target(Build.Child(v.transform, name).transform, v.transform, x, y, 0.8f, 0.8f);
		Build.Add<SpriteRenderer>(cup.transform, "Arraw", 0, 0.7f);
		coffee.transform.localPosition = cup.transform.localPosition;
		coffee.transform.localScale = Vector3.zero;
		return cup;
	}

	/// <summary>
	/// The tool bar and the second bar (its scroll content and close button) at the left edge, the two icon
	/// bars beside them, and the buttons at the top and right edges, where ShowUI slides them in.
	/// </summary>
	static void Bars(CoffeeUIController ui, CoffeeViewController v)
	{
		Transform left, top, right;
		Build.Edges(ui.transform, out left, out top, out right);
		Build.Place(left, ui.firstBar, -90, 0);
		Build.Place(left, ui.secondBar, -120, 0);
		Build.Place(top, ui.btnHome, -300, 60);
		Build.Place(top, ui.btnMoregame, 300, 60);
		Build.Place(top, ui.nextBtn, 0, 55);
		Build.Place(top, ui.btnStore, 300, -60);
		Build.Place(right, ui.btnProgress, 88, 380);
		Build.SecondBar(ui.secondBar, ui.HideSecondBar, -420);
		Build.Tap(ui.btnProgress, () => ui.ShowChecklistPopup(ui.btnProgress));
		Build.Tap(ui.nextBtn, ui.OnClickNext);
		ui.handTip.gameObject.AddComponent<Image>();
		ui.handTip.gameObject.SetActive(false);
		Build.Icons(ui.tableClothIcons, "tablecloth", v.ChangeTableCloth);
		Build.Icons(ui.decoIcons, "decoration", v.ChangeFlower);
	}
}
