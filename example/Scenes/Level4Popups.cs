using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level 4's pop-ups. CakePopup: the cake's parts under topParts, each a tool over its same-named point
/// under bottomPartsPoints (each point's box around its own spot, apart from the others), the shadow, hand tip and close
/// button. CoffeePopup: the spoon over the coffee box and the mixing cup, the kettle, the candy jar and its
/// cube, the mixing cup (mixTool, its drag off until the stirring is done) with its candy collider, and the
/// milk cup it pours into; the phone tip, progress bar, hand tip and close button.
/// </summary>
public static class Level4Popups
{
	const int CupLayer = 8;

	public static void Register()
	{
		Resources.RegisterPrefab("CakePopup", Cake);
		Resources.RegisterPrefab("CoffeePopup", Coffee);
	}

	static GameObject Cake()
	{
		CakePopup p = Build.Make<CakePopup>("CakePopup", "-checkViewLoaded", "-closeBtn");
		Transform c = p.container;
		Build.Place(c, p.shaden, 0, -200);
		p.shaden.color = new Color(1, 1, 1, 0);
		Build.Place(c, p.topParts, 0, 250);
		Build.Place(c, p.bottomPartsPoints, 0, -200);
		Build.Place(c, p.handTip, 0, 0);
		p.handTip.gameObject.AddComponent<Image>();
		p.handTip.gameObject.SetActive(false);
		p.closeBtn = Prefabs.Close(p, p.Close, 250, 400, "closeBtn");
		string[] names = { "tier1", "tier2", "topper" };
		float[] from = { -200, 200, 0 }, y = { -60, 20, 90 }, h = { 70, 60, 60 };
		for (int i = 0; i < names.Length; i++)
		{
			GameObject part = Build.Child(p.topParts, names[i], from[i], i == 2 ? 100 : 0);
			BoxCollider2D point = Build.Add<BoxCollider2D>(p.bottomPartsPoints, names[i], 0, y[i]);
			point.size = new Vector2(300, h[i]);
			Build.Tool(part, p.OnPartHover, point);
		}
		return p.gameObject;
	}

	static GameObject Coffee()
	{
		CoffeePopupCtr p = Build.Make<CoffeePopupCtr>("CoffeePopup", "-checkViewLoaded");
		Transform c = p.container;
		// Images make these RectTransforms: the fields take the new ones.
		p.mixTool = Img(p.mixTool);
		p.coffeeCup = Img(p.coffeeCup);
		p.coffeeBox = Img(p.coffeeBox);
		p.spoon = Img(p.spoon);
		p.kettle = Img(p.kettle);
		p.candys = Img(p.candys);
		p.HandTip = Img(p.HandTip);
		// The mixing cup: its image with the powder, the water, part1 (the spoon's and kettle's target,
		// holding the mixed coffee) and part2 (the sugar); its candy collider; its pour.
		Build.Place(c, p.mixTool, -127, 0);
		Transform image = Build.Child(p.mixTool, "image").transform;
		Build.Place(image, p.coffeeFen, 0, 0);
		Build.Place(image, p.water, 0, -20);
		BoxCollider2D part1 = Build.Add<Image>(image, "part1").gameObject.AddComponent<BoxCollider2D>();
		part1.size = new Vector2(200, 200);
		Image mixed = Build.Add<Image>(part1.transform, "coffee");
		Image sugar = Build.Add<Image>(image, "part2");
		Build.Place(p.mixTool, p.mixCupCollider, 0, 0);
		p.mixCupCollider.size = new Vector2(200, 250);
		p.mixCupCollider.gameObject.layer = CupLayer;
		p.masklayer = 1 << CupLayer;
		Build.Place(p.mixTool, p.coffeeParticle, 0, 100);
		foreach (Image i in new Image[] { p.coffeeFen, p.water, mixed, sugar, p.coffee, p.milk })
		{
			i.color = new Color(1, 1, 1, 0);
		}
		CollisionTriggerTool mix = Build.Tool<CollisionTriggerTool>(p.mixTool.gameObject);
		mix.GetComponent<UGUIDrag>().enabled = false;
		mix.enabled = false;
		// The milk cup, off the left edge until the stirring is done.
		Build.Place(c, p.coffeeCup, -600, -190);
		BoxCollider2D milkCup = p.coffeeCup.gameObject.AddComponent<BoxCollider2D>();
		milkCup.size = new Vector2(200, 200);
		Build.Place(p.coffeeCup, p.coffee, 0, 0);
		Build.Place(p.coffeeCup, p.milk, 0, 40);
		mix.colliders = new Collider2D[] { milkCup };
		mix.onHoverCollisionsEvt.AddListener(() => p.OnHoverCoffeeCup(mix));
		// The spoon and the coffee box, the kettle and the candy jar wait off the right edge.
		Build.Place(c, p.coffeeBox, 200, -150);
		BoxCollider2D box = p.coffeeBox.gameObject.AddComponent<BoxCollider2D>();
		box.size = new Vector2(160, 160);
		CollisionTriggerTool spoon = Tool(c, p.spoon, 600, 150);
		Build.Place(p.spoon, p.spoonCoffee, 0, 0);
		p.spoonCoffee.localScale = Vector3.zero;
		spoon.colliders = new Collider2D[] { box, part1 };
		spoon.onHoverCollisionsEvt.AddListener(() => p.OnHoverCoffeeBox(spoon));
		spoon.onHoverCollisionsEvt.AddListener(() => p.OnHoverCoffeeMix(spoon));
		spoon.onHoverOutEvt.AddListener(() => p.OnHoverOut(spoon));
		CollisionTriggerTool kettle = Tool(c, p.kettle, 600, 100);
		kettle.colliders = new Collider2D[] { part1 };
		kettle.onHoverCollisionsEvt.AddListener(() => p.OnHoverKettle(kettle));
		Build.Place(p.kettle, p.waterParticle, -60, 40);
		p.waterParticle.gameObject.SetActive(false);
		p.coffeeParticle.gameObject.SetActive(false);
		Build.Place(c, p.candys, 600, -220);
		p.candys.gameObject.AddComponent<UITouchScale>().onTouchDown.AddListener(p.OnDownCandys);
		Build.Place(c, p.candy, 0, 0);
		p.candy.transform.localScale = Vector3.zero;
		// The phone tip, the stirring's progress bar, the hand tip and the close button.
		Build.Place(c, p.phoneTip, 0, 350);
		p.phoneTip.gameObject.AddComponent<Animator>();
		p.phoneTip.localScale = Vector3.zero;
		Build.Place(c, p.proBar, 0, 450);
		Build.Fill(p.proBar).fill = Img(p.proBar.fill);
		Build.Place(p.proBar.transform, p.proBar.fill, -150, 0);
		p.proBar.gameObject.SetActive(false);
		Build.Place(c, p.HandTip, 0, 0);
		p.HandTip.gameObject.SetActive(false);
		Prefabs.Close(p, p.OnClose, 250, 450);
		return p.gameObject;
	}

	static CollisionTriggerTool Tool(Transform c, Transform t, float x, float y)
	{
		Build.Place(c, t, x, y);
		return Build.Tool<CollisionTriggerTool>(t.gameObject);
	}

	static Transform Img(Transform t)
	{
		return t.gameObject.AddComponent<Image>().transform;
	}
}
