using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BasePopUpTests
{
	Transform m_center;
	BasePopUp m_pop;

	/// <summary>The stage with a button and the point pop-ups grow from; then the scene-lock card opens from it.</summary>
	Play Open()
	{
		Play p = Stage.Open(c => {
			Build.Button(c, "btn", () => Engine.Log("btn up"), -300, -500);
			m_center = Build.Child(c, "center", 200, -300).transform;
		});
		BasePopUp pop = m_pop = BasePopUp.Show<BasePopUp>("SceneLockPopup", m_center);
		pop.onStartEvent.AddListener(() => Engine.Log("popup start"));
		pop.onShowEvent.AddListener(() => Engine.Log("popup show at " + pop.container.position + " scale " + pop.container.localScale));
		return p;
	}

	[Fact]
	public void IntroWaitsForTheViewThenCountsEveryAssetOnceEvenAnEmptySheetThenStartsGrowsFromTheCentreAndShows()
	{
		Play p = Open();
		BaseView view = new GameObject("view").AddComponent<BaseView>();
		m_pop.checkViewLoaded = view;
		BasePageManager.AssetPath sa = BasePageManager.AssetPath.StreamingAssets;
		m_pop.preLoadTextures = new BasePageManager.Asset[] {
			Stage.Asset(sa, BasePageManager.AssetType.Sprite, "StoryPage/story1.png"),
			Stage.Asset(sa, BasePageManager.AssetType.Sprite, "StoryPage/story1.png"),
			Stage.Asset(sa, BasePageManager.AssetType.Texture2D, "no/such.png"),
			Stage.Asset(BasePageManager.AssetPath.Resources, BasePageManager.AssetType.Sprites, "sheet"),
			Stage.Asset(BasePageManager.AssetPath.Resources, BasePageManager.AssetType.Sprites, "sheet"),
			Stage.Asset(BasePageManager.AssetPath.Resources, BasePageManager.AssetType.Sprites, "no/sheet") };
		Sprite a = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero);
		a.name = "a";
		Resources.Register("sheet/a", a);
		p.Run("wait 3");
		Assert.DoesNotContain("popup start", p.Text);
		view.StartPreLoad();
		// Where the container is on the first frame it has grown at all: it starts from the centre.
		Vector3 first = Vector3.zero;
		for (int f = 0; f < 120; f++)
		{
			Engine.Frame();
			if (first == Vector3.zero && m_pop.container.localScale.x > 0)
			{
				first = m_pop.container.position;
			}
		}
		Assert.True(Vector3.Distance(first, m_center.position) < 0.5f, "grew from " + first);
		p.InOrder("file not found", "popup start", "audio play UI/pop_up_open",
			"popup show at " + Vector3.zero + " scale " + Vector3.one);
		Assert.True(m_pop.loadedSprite.ContainsKey("StoryPage/story1.png") && m_pop.loadedSprite.ContainsKey("sheet/a"));
	}

	[Fact]
	public void CloseBlocksInputShrinksBackToTheCentreRunsOnCloseAndDestroys()
	{
		Play p = Open().Run("wait 3");
		BasePopUp pop = m_pop;
		pop.onCloseEvent.AddListener(() => Engine.Log("popup closed at " + pop.container.position + " scale " + pop.container.localScale));
		pop.Close();
		p.Run("wait 0.1", "click btn", "wait 2");
		p.InOrder("click btn: blocked by BlockLayer2(Clone)", "audio play UI/pop_up_close",
			"popup closed at " + m_center.position + " scale " + Vector3.zero);
		Assert.True(pop == null);
		p.Run("click btn");
		Assert.Contains("btn up", p.Text);
	}

	/// <summary>How many block layers are up.</summary>
	static int Up()
	{
		return Driver.Blockers.FindAll(b => b != null && b.activeInHierarchy).Count;
	}

	[Fact]
	public void BlockLayersStackRemovePopsTheNewestAndADelayedRemovePopsAtOnceButDestroysLater()
	{
		Play p = new Play("MapPage");
		// A new run: the static stack starts empty (earlier tests' scenes went without Remove).
		((IList)typeof(BlockLayer).GetField("blocks", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		BlockLayer.Remove();
		BlockLayer.Show();
		GameObject first = GameObject.Find("BlockLayer2(Clone)");
		BlockLayer.Show();
		p.Run("wait 0.1");
		Assert.Equal(2, Up());
		BlockLayer.Remove();
		p.Run("wait 0.1");
		Assert.Equal(1, Up());
		Assert.Same(first, GameObject.Find("BlockLayer2(Clone)"));
		// A delayed remove leaves the newest layer up for the delay but pops it at once: the next remove takes the first.
		BlockLayer.Show();
		BlockLayer.Remove(1f);
		p.Run("wait 0.1");
		Assert.Equal(2, Up());
		BlockLayer.Remove();
		p.Run("wait 0.1");
		Assert.True(first == null);
		Assert.Equal(1, Up());
		p.Run("wait 1");
		Assert.Equal(0, Up());
		BlockLayer.Remove();
		p.Run("wait 0.1");
		Assert.Equal(0, Up());
	}
}
