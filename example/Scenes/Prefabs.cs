using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The prefabs every scene uses (Resources): the block layer, the Loading overlay and the shared pop-ups.
/// A factory returns a fresh root, not yet active.
/// </summary>
public static class Prefabs
{
	public static void Register()
	{
		Resources.RegisterPrefab("BlockLayer2", BlockLayer2);
		Resources.RegisterPrefab("Loading", Loading);
		Resources.RegisterPrefab("SceneLockPopup", SceneLock);
		Resources.RegisterPrefab("StoryBoardPopup", StoryBoard);
		Resources.RegisterPrefab("RateUsPopUp2", RateUs);
		Resources.RegisterPrefab("SpaCheckListPopup", CheckList);
		Resources.RegisterPrefab("MiniIapPopup", () => Iap("MiniIapPopup"));
		Resources.RegisterPrefab("IapPopUp", () => Iap("IapPopUp"));
		Resources.RegisterPrefab("IconParticle", IconParticle);
	}

	/// <summary>
	/// The talk UI, hidden: the left balloon (its bubble image leftTxt holds the text), the right one with
	/// its text, and the next button.
	/// </summary>
	public static void Talk(TalkUIController talk)
	{
		talk.btnNext = Build.Button(talk.transform, "btnNext", talk.OnClickNext, 2.5f, -4.5f).transform;
		talk.leftTxt = Build.Add<Image>(talk.transform, "leftTxt").transform;
		Build.Fill(talk);
		talk.left.localPosition = new Vector3(-1.2f, 1, 0);
		talk.right.localPosition = new Vector3(1.2f, 1, 0);
		talk.leftTxt.SetParent(talk.left, false);
		talk.leftContent.transform.SetParent(talk.leftTxt, false);
		talk.rightContent.transform.SetParent(talk.right, false);
		foreach (Transform t in new Transform[] { talk.left, talk.right, talk.btnNext, talk.transform })
		{
			t.gameObject.SetActive(false);
		}
	}

	/// <summary>A full-screen image that takes every touch while it is up.</summary>
	static GameObject BlockLayer2()
	{
		GameObject go = Build.Root("BlockLayer2");
		go.AddComponent<Image>().color = new Color(0, 0, 0, 0);
		go.AddComponent<BlockLayer>();
		Driver.Blockers.Add(go);
		return go;
	}

	static GameObject Loading()
	{
		Loading l = Build.Make<Loading>("Loading");
		l.bg.color = new Color(0, 0, 0, 1);
		return l.gameObject;
	}

	/// <summary>A pop-up a tool opens: its close button reports the tool's step (OnCloseUp).</summary>
	public static GameObject ToolPopup<T>(string name) where T : ToolPopupCtr
	{
		T p = Popup<T>(name);
		Close(p, p.OnCloseUp, 250, 350);
		return p.gameObject;
	}

	/// <summary>A pop-up's close button; its image takes touches only once the pop-up has shown (animDisables).</summary>
	public static UITouchScale Close(BasePopUp p, UnityAction onUp, float x, float y, string name = "btnClose")
	{
		UITouchScale b = Build.Button(p.container, name, onUp, x, y);
		p.animDisables = new Graphic[] { b.GetComponent<Image>() };
		return b;
	}

	/// <summary>A pop-up: its mask, the container that animates in, and what the caller adds into it.</summary>
	static T Popup<T>(string name, params string[] spec) where T : BasePopUp
	{
		string[] all = new string[spec.Length + 1];
		spec.CopyTo(all, 0);
		all[spec.Length] = "-checkViewLoaded";
		return Build.Make<T>(name, all);
	}

	static void Into(Transform container, params Component[] parts)
	{
		foreach (Component c in parts)
		{
			c.transform.SetParent(container, false);
		}
	}

	/// <summary>The card naming the level that opens (GamePageManager.ShowSceneLock writes its Text).</summary>
	static GameObject SceneLock()
	{
		BasePopUp p = Popup<BasePopUp>("SceneLockPopup");
		Build.Add<Text>(p.container, "levelName");
		return p.gameObject;
	}

	static GameObject StoryBoard()
	{
		StoryBoardPopup p = Popup<StoryBoardPopup>("StoryBoardPopup");
		Into(p.container, p.image, p.text);
		return p.gameObject;
	}

	static GameObject RateUs()
	{
		RateUsPopUp2 p = Popup<RateUsPopUp2>("RateUsPopUp2");
		Build.Button(p.container, "btnRate", p.OnRateUp, -120, -200);
		Close(p, p.Close, 120, -200);
		return p.gameObject;
	}

	static GameObject CheckList()
	{
		CheckListPopup p = Popup<CheckListPopup>("SpaCheckListPopup", "marks:5");
		for (int i = 0; i < p.marks.Length; i++)
		{
			p.marks[i].transform.SetParent(p.container, false);
			p.marks[i].transform.localPosition = new Vector3(0, 200 - 100 * i, 0);
		}
		Close(p, p.Close, 250, 350);
		return p.gameObject;
	}

	static GameObject Iap(string name)
	{
		IapPopUp p = Popup<IapPopUp>(name);
		Close(p, p.Close, 250, 350);
		return p.gameObject;
	}

	/// <summary>The sparkle on an unlocked icon: its particles play when it is shown.</summary>
	static GameObject IconParticle()
	{
		GameObject go = Build.Root("IconParticle");
		go.AddComponent<Particle2DSystem>();
		Build.Add<ParticleSystem>(go.transform, "sparkle");
		return go;
	}
}
