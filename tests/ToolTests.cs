/*
 * Builds a draggable CollisionTriggerTool on a bare canvas with one target collider. It checks the
 * tap jump, drag sounds and tip, edge flipping, hover counts, locking and unlocking, and handing
 * drags to a PageView. Open fills m_tool, m_target and the click and hover counters that each test
 * reads, and applies per-test options inside the builder before the canvas wakes. Locks are lifted
 * by Messenger broadcasts for one content item or a whole level, or by Unlock on one member of a
 * groupId.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ToolTests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so these counters start at 0 in every test.
	/// </summary>
	CollisionTriggerTool m_tool;
	BoxCollider2D m_target;
	int m_clicks, m_hovers;

	/// <summary>A tool as the scenes make one (an Image, UGUIDrag and the tool, its tip and image filled) under parent.</summary>
	static CollisionTriggerTool Tool(Transform parent, string name, float x, float y)
	{
		CollisionTriggerTool t = Build.Fill(Build.Tool<CollisionTriggerTool>(Build.Child(parent, name, x, y)), "-collidersContainer", "-dragDestroyTip",
			"-dragHideTip", "-tool_bottom_img", "-dragingParticle", "-hoverParticle");
		// The tip starts hidden, so the drag test can see it switch on at onToolStart.
		t.draggingTip.SetActive(false);
		return t;
	}

	/// <summary>
	/// The stage: the tool low in the middle of the canvas, its target sprite above it, and points at the
	/// screen's left and right edges.
	/// </summary>
	Play Open(System.Action<CollisionTriggerTool> set = null)
	{
		Play p = Stage.Open(c => {
			m_tool = Tool(c, "tool", 0, -300);
			GameObject target = Build.Root("target");
			target.AddComponent<SpriteRenderer>();
			m_target = target.AddComponent<BoxCollider2D>();
			target.transform.position = new Vector3(0, 2, 0);
			target.SetActive(true);
			// The target becomes the tool's only collider; the drag test checks it is enabled only
			// during drags.
			m_tool.colliders = new Collider2D[] { m_target };
			// These sit at canvas x ±379, near the screen edges, and are the points the flip test
			// drags to.
			Build.Child(c, "left", -379, -300);
			Build.Child(c, "right", 379, -300);
			m_tool.onToolClick.AddListener(() => m_clicks++);
			m_tool.onHoverCollisionsEvt.AddListener(() => m_hovers++);
			if (set != null)
			{
				set(m_tool);
			}
		});
		return p.Run("wait 0.1");
	}

	static Sprite Padlock()
	{
		// A blank 40 by 40 sprite with a centred pivot, used as adUnlockSprite.
		return Sprite.Create(new Texture2D(40, 40), new Rect(0, 0, 40, 40), new Vector2(0.5f, 0.5f));
	}

	[Theory]
	[InlineData(false, 0, true)]
	[InlineData(true, 5, true)]
	[InlineData(true, 30, false)]
	public void ATapOrATinyDragJumpsAndClicks(bool dragging, float moved, bool tap)
	{
		// A still tap counts, and so does a drag that moved 5 pixels; one that moved 30 does not,
		// so the tap cutoff lies between 5 and 30.
		Play p = Open(t => t.enableClickAnim = true);
		PointerEventData d = new PointerEventData();
		d.pressPosition = Driver.ScreenPoint(m_tool.gameObject);
		d.position = d.pressPosition + new Vector2(moved, 0);
		d.delta = new Vector2(dragging ? 1 : 0, 0);
		d.dragging = dragging;
		// The click goes straight through ExecuteEvents, so the press and release data come only
		// from d.
		ExecuteEvents.Execute(m_tool.gameObject, d, ExecuteEvents.pointerClickHandler);
		p.Run("wait 0.1");
		Assert.Equal(tap ? 1 : 0, m_clicks);
		if (tap)
		{
			// The jump: up, then back down with the tool usable again.
			Assert.Equal(25f, m_tool.tool_default_Image.transform.localPosition.y, 2);
			p.Run("wait 0.4");
			Assert.Equal(0f, m_tool.tool_default_Image.transform.localPosition.y, 2);
			Assert.True(m_tool.enabled && m_tool.drager.enabled);
		}
	}

	[Fact]
	public void DragsShowTheTipPlayTheStartSoundAndTheVoiceOnlyOnTheFirstTwoAndEnableTargetsOnlyWhileDragging()
	{
		bool tip = false, targetOn = false;
		Play p = Open(t => {
			t.startDragSoundPath = "UI/start";
			t.startDragVoicePath = "Voice/go";
		});
		m_tool.onToolStart.AddListener(() => tip = m_tool.draggingTip.activeSelf);
		m_tool.onHoverCollisionsEvt.AddListener(() => targetOn = m_target.enabled);
		Assert.False(m_target.enabled);
		p.Run("drag tool target", "wait 0.5");
		// tip and targetOn are captured inside the handlers, so they record state during the drag.
		// After release, the tip and the target are both off again.
		Assert.True(tip && targetOn && m_hovers > 1);
		Assert.False(m_tool.draggingTip.activeSelf || m_target.enabled);
		p.Run("drag tool target", "wait 0.5", "drag tool target", "wait 0.5");
		Assert.Equal(3, p.Text.Split("audio play UI/start").Length - 1);
		Assert.Equal(2, p.Text.Split("audio play Voice/go").Length - 1);
	}

	[Fact]
	public void NearTheLeftEdgeTheToolFlipsAndNearTheRightEdgeItFlipsBack()
	{
		Play p = Open(t => t.canEdgeFlip = true);
		Transform image = m_tool.tool_default_Image.transform;
		// The drag to x -379 flips the image to -1, and the middle target leaves it flipped. Only
		// the drag to x 379 sets it back to 1.
		p.Run("drag tool left", "wait 0.5");
		Assert.Equal(-1f, image.localScale.x);
		p.Run("drag tool target", "wait 0.5");
		Assert.Equal(-1f, image.localScale.x);
		p.Run("drag tool right", "wait 0.5");
		Assert.Equal(1f, image.localScale.x);
	}

	[Fact]
	public void SendHoverEvtOnceSendsOneHoverPerDrag()
	{
		Play p = Open(t => t.sendHoverEvtOnce = true);
		// Without this flag, one drag fires hover more than once; with it, each drag adds exactly
		// one.
		p.Run("drag tool target 0.5", "wait 0.5");
		Assert.Equal(1, m_hovers);
		p.Run("drag tool target 0.5", "wait 0.5");
		Assert.Equal(2, m_hovers);
	}

	[Fact]
	public void ALockedToolShowsItsPadlockOpensTheOfferAndTheVideoUnlockFreesItWithTheKeyParticle()
	{
		Play p = Open();
		m_tool.adUnlockSprite = Padlock();
		m_tool.lockType = BaseTool.LockType.Video;
		m_tool.SetLocked();
		// With this lock the padlock is parented to the tool itself; in the group test it goes
		// under the shared parent instead.
		Assert.Same(m_tool.transform, m_tool.lockImg.transform.parent);
		Assert.Same(m_tool.adUnlockSprite, m_tool.lockImg.sprite);
		Assert.True(m_tool.IsAdsUnlockType());
		// While locked, the drag over the target fires no hover, and the click opens the
		// MiniIapPopup offer.
		p.Run("drag tool target", "click tool", "wait 3");
		Assert.Equal(0, m_hovers);
		Assert.NotNull(GameObject.Find("MiniIapPopup(Clone)"));
		// What the offer's video hands back once watched.
		Messenger.Broadcast("event_unlock_content");
		p.Run("wait 0.5");
		Assert.Null(m_tool.lockImg);
		Assert.Null(GameObject.Find("lockImg"));
		Assert.NotNull(m_tool.transform.Find("IconParticle(Clone)"));
		p.InOrder("audio play UI/button_common", "audio play UI/KeyUnlock", "particle sparkle");
		// Three seconds later the offer and the key particle are gone, and drags reach the target
		// again.
		p.Run("wait 3", "drag tool target");
		Assert.Null(GameObject.Find("MiniIapPopup(Clone)"));
		Assert.Null(m_tool.transform.Find("IconParticle(Clone)"));
		Assert.True(m_hovers > 0);
	}

	[Fact]
	public void AGroupSharesItsLock()
	{
		CollisionTriggerTool b = null;
		Play p = Open(t => {
			t.groupId = "g";
			// Both tools share groupId "g", so locking m_tool also disables b's drager and marks b
			// as an ads-unlock type.
			b = Tool(t.transform.parent, "toolB", 150, -300);
			b.groupId = "g";
		});
		m_tool.adUnlockSprite = Padlock();
		m_tool.SetLocked();
		Assert.Same(m_tool.transform.parent, m_tool.lockImg.transform.parent);
		Assert.False(b.drager.enabled);
		Assert.True(b.IsAdsUnlockType());
		// Unlock on one member re-enables both draggers and removes the shared padlock.
		m_tool.Unlock();
		p.Run("wait 0.1");
		Assert.True(b.drager.enabled && m_tool.drager.enabled);
		Assert.Null(GameObject.Find("lockImg"));
	}

	[Fact]
	public void UnlockLevelFreesTheFirstBarsFullLevelToolsOfTheOpenLevel()
	{
		Play p = new Play("Level2");
		// Frames run, up to 30 seconds at 60 frames, until Level2 has created Tool3.
		for (int f = 0; f < 60 * 30 && GameObject.Find("Tool3") == null; f++)
		{
			Engine.Frame();
		}
		p.Run("wait 0.1");
		BaseTool[] tools = { Play.Get<BaseTool>("Tool1"), Play.Get<BaseTool>("Tool3") };
		foreach (BaseTool t in tools)
		{
			t.adUnlockSprite = Padlock();
			t.SetLocked();
			Assert.False(t.drager.enabled);
		}
		// What a purchase of the full level broadcasts.
		Messenger.Broadcast("event_unlock_level");
		p.Run("wait 0.1");
		foreach (BaseTool t in tools)
		{
			Assert.True(t.lockImg == null && t.drager.enabled);
		}
		Assert.Null(GameObject.Find("lockImg"));
	}

	[Fact]
	public void UnlockContentFreesAPopupsIcons()
	{
		Play p = Open();
		MakeupEyePopupController pop = BasePopUp.Show<MakeupEyePopupController>("MakeupEyePopup", m_tool.transform);
		GameObject[] locks = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			ToolIconButton icon = (i == 0 ? pop.eyeShadowIcon : pop.eyelashIcons).GetComponentInChildren<ToolIconButton>(true);
			// Each icon gets a "lock" child as its lockImg: one in the eye-shadow list and one in
			// the eyelash list. The broadcast must hide both.
			locks[i] = icon.lockImg = Build.Child(icon.transform, "lock");
		}
		p.Run("wait 3");
		Messenger.Broadcast("event_unlock_content");
		Assert.False(locks[0].activeSelf || locks[1].activeSelf);
	}

	[Theory]
	[InlineData("MakeupEyePopup")]
	[InlineData("MakeupKatieEyePopup")]
	public void AMakeupPopupWithNoHandHintStillPaints(string name)
	{
		Play p = Open();
		BasePopUp pop = BasePopUp.Show<BasePopUp>(name, m_tool.transform);
		// handTip is looked up on the popup's runtime type, because the test holds it as
		// BasePopUp.
		pop.GetType().GetField("handTip").SetValue(pop, null);
		p.Run("wait 3", "paint eyeshadowPaint 0.5", "click btnLipstick", "wait 1.5", "paint lisptickPaint 0.5");
		Assert.DoesNotContain("exception", p.Text);
		// Coverage above 0 shows the lipstick painter took the stroke after the switch.
		Assert.True(Play.Get<RenderTexturePainter>("lisptickPaint").coverage > 0);
	}

	[Theory]
	[InlineData(false, 1)]
	[InlineData(true, 0)]
	public void AToolInAPageViewPassesItsDragsToTheViewWhichSettlesOnAPage(bool toolDrags, int page)
	{
		PageView view = null;
		Play p = Stage.Open(c => {
			view = Build.Add<PageView>(c, "pages");
			((RectTransform)view.transform).sizeDelta = new Vector2(Screen.width, 300);
			view.content = Build.Add<RectTransform>(view.transform, "content");
			for (int i = 0; i < 3; i++)
			{
				// Pages are one screen width apart, so page n sits at x = n * Screen.width, and
				// settling on it puts the content at -n * Screen.width.
				Build.Child(view.content, "page" + i, i * Screen.width, 0);
			}
			// The tool sits on page 0, so a swipe starting on it either moves the tool or, with
			// its drag off, scrolls the view.
			m_tool = Tool(view.content.GetChild(0), "tool", 200, 0);
			Build.Child(c, "swipeTo", -300, 0);
		});
		p.Run("wait 0.1");
		// With drag on, the tool takes the swipe and the view stays on page 0. With drag off, the
		// view settles on page 1.
		m_tool.SetDragEnable(toolDrags);
		p.Run("drag tool swipeTo");
		// Just let go: the view has followed the finger unless the tool itself was dragged.
		Assert.Equal(toolDrags, view.content.anchoredPosition.x == 0);
		p.Run("wait 0.5");
		Assert.Equal(page, view.currentPage);
		Assert.Equal(-page * Screen.width, view.content.anchoredPosition.x, 1);
		// Back home, the tool takes touches again.
		p.Run("drag tool swipeTo");
		// The second swipe must reach the tool again, so no "not a raycast target" line may be
		// logged.
		Assert.DoesNotContain("not a raycast target", p.Text);
	}
}
