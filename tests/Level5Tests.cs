using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class Level5Tests
{
	[Fact]
	public void FiveStepsThenTheCallTheClosingStoryAndTheMap()
	{
		Play p = new Play("Level5", "current_level=5").Script("Level5");
		p.InOrder("audio play effect/phonemsg", "audio stop effect/phonemsg", "animator model T1", "audio play Level5/katie post1",
			"show serena: active True position (0.04, 0, 0)", "particle quanpingParticle", "effect/waterDrop", "effect/waterDrop",
			"particle quanpingParticle", "sprite Level5/hair/hair3.png", "sprite Level5/hair/hair3_1.png",
			"colour (1, 1, 1, 0) sprite Level5/Femal/facedirty.png", "animator model dadianhua1", "effect/Telephone dial tone",
			"particle levelfinishParticle", "text \"XOXO GOSSIP GIRL\"", "scene MapPage");
		SpaPageManager m = SpaPageManager.Instance;
		Assert.True(m.STEP_1 && m.STEP_2 && m.STEP_3 && m.STEP_4 && m.STEP_5);
		Assert.Equal(1, PlayerPrefs.GetInt("level_complete_count"));
		Assert.Equal("MapPage", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void StoryViewsDialogBackgroundLoadsThroughItsPreload()
	{
		Play p = new Play("Level5").Run("wait 0.5");
		SpaPageStoryController s = Play.Get<SpaPageStoryController>("SpaPageStoryController");
		Assert.Null(s.bg.sprite);
		s.StartPreLoad();
		p.Run("wait 0.5");
		Assert.True(s.isPreloaded);
		Assert.Equal("Level5/Dialog/bg.jpg", s.bg.sprite.texture.name);
		Assert.Equal(96, s.bg.sprite.texture.height);
	}

	[Fact]
	public void TearWipedPartWayStays()
	{
		new Play("Level5").Run("wait 15.5", "drag phone model", "wait 4.5", "click btnClose", "wait 8.5", "drag Tool1 tear1 1.4", "wait 1");
		SpriteRenderer tear = Play.Get<SpriteRenderer>("tear1");
		// About a hundredth a frame held over it: 0.85 off, so it is faint but still there.
		Assert.InRange(tear.color.a, 0.1f, 0.2f);
		Assert.False(SpaPageManager.Instance.STEP_1);
	}
}
