/*
 * Plays the Level5 spa scene and checks its full order of events, the call popup with no hand
 * hint, and a part-way tear wipe. The first test cuts the log at the map load to capture the
 * closing story text as it types. The other tests drive drags and clicks frame by frame, then read
 * a sprite's alpha, which objects can still be found, and SpaPageManager's step flags.
 */
using System.Linq;
using System.Text.RegularExpressions;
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
			"particle levelfinishParticle", "scene MapPage");
		// The closing story's last line typed in: shown part-typed, then whole, before the map loads.
		string[] typed = Regex.Matches(p.Text.Substring(0, p.Text.IndexOf("scene MapPage")), "show storyText: .* text \"(.*)\"")
			.Select(m => m.Groups[1].Value).ToArray();
		Assert.Equal(2, typed.Length);
		// The captured texts are joined into the failure message, so a failed check prints both
		// typed strings.
		Assert.True(typed[0].Length > 0 && typed[0].Length < typed[1].Length && typed[1].StartsWith(typed[0]), string.Join(" / ", typed));
		SpaPageManager m = SpaPageManager.Instance;
		Assert.True(m.STEP_1 && m.STEP_2 && m.STEP_3 && m.STEP_4 && m.STEP_5);
		Assert.Equal(1, PlayerPrefs.GetInt("level_complete_count"));
		Assert.Equal("MapPage", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TheCallPopupWithNoHandHintStillDials()
	{
		// An empty builder gives a bare scene, so the popup runs with no level objects around it.
		Play p = Stage.Open(c => { });
		CallPhonePopup pop = BasePopUp.Show<CallPhonePopup>("Callphonepopup");
		// handTip is cleared before any frame runs, so the popup's whole flow runs with no hint
		// object.
		pop.handTip = null;
		p.Run("wait 3", "click btnYes", "wait 0.5");
		Assert.Contains("audio play effect/Telephone dial tone", p.Text);
	}

	[Fact]
	public void ATearWipedPartWayStaysAndOneWipedAwayLeavesStep1ToTheOther()
	{
		// The timed waits walk the level's opening: the phone drag, then closing its popup, then
		// Tool1 dragged onto tear1 with 1.4 as the drag's last argument.
		Play p = new Play("Level5").Run("wait 15.5", "drag phone model", "wait 4.5", "click btnClose", "wait 8.5", "drag Tool1 tear1 1.4", "wait 1");
		SpriteRenderer tear = Play.Get<SpriteRenderer>("tear1");
		// About a hundredth a frame held over it: 0.85 off, so it is faint but still there.
		Assert.InRange(tear.color.a, 0.1f, 0.2f);
		// Wiped away, it goes; the step waits for the other tear.
		p.Run("drag Tool1 tear1 1", "wait 1");
		Assert.Null(GameObject.Find("tear1"));
		Assert.NotNull(GameObject.Find("tear2"));
		Assert.False(SpaPageManager.Instance.STEP_1);
	}
}
