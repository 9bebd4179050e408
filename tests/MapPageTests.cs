/*
 * Runs the map page with preset PlayerPrefs and checks marker states, level loading, the unlock
 * reveal, the sign's walk along the road, the rate-us rule and the sound toggle. Markers up to
 * unlock_map_level are lit and tappable. Tapping one walks the sign over the road's child nodes,
 * loads that level and stores current_level. sharedData carries a newly unlocked level number into
 * the page, which takes it out on its first frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MapPageTests
{
	[Fact]
	public void LitMarkerWalksTheSignAndLoadsItsLevelGreyOnesAndTheStoreDoNot()
	{
		Play p = new Play("MapPage", "unlock_map_level=3");
		// Registering Level3 lets the load at the end of the script complete, so the log shows
		// "scene Level3".
		SceneManager.Register("Level3", () => { });
		p.Script("MapPage");
		Assert.Contains("show L3: active True position (-1.5, 0, 0) scale (1, 1, 1) colour (1, 1, 1, 1)", p.Text);
		// L4 lies past unlock_map_level=3, so it is drawn grey at 0.47 per channel, not white.
		Assert.Contains("show L4: active True position (1.5, 1.8, 0) scale (1, 1, 1) colour (0.47, 0.47, 0.47, 1)", p.Text);
		// Once from ButtonStore; the marker's sound only from L3.
		Assert.Equal(1, p.Text.Split("audio play UI/button_common").Length - 1);
		Assert.Equal(1, p.Text.Split("audio play UI/hd_fx_sys_itemplus").Length - 1);
		p.InOrder("particle togetherParticle", "show sign: active True position (-1.5, 0, 0)", "scene Level3");
		Assert.Equal(3, UnlockManager.currentLv);
		Assert.Equal(3, PlayerPrefs.GetInt("current_level"));
	}

	[Fact]
	public void JustCompletedLevelIsRevealedWithTheParticle()
	{
		Play p = new Play("MapPage", "unlock_map_level=3");
		// What the completed level 2 hands over; the page reads it on its first frame.
		BasePageManager.sharedData["UnlockedMap"] = 3;
		// At 0.1 s the reveal is under way and L3's collider is still off. By 1.1 s the collider
		// is on and the colour is white.
		p.Run("wait 0.1");
		GameObject l3 = GameObject.Find("L3");
		Assert.False(l3.GetComponent<BoxCollider2D>().enabled);
		p.Run("wait 1");
		Assert.True(l3.GetComponent<BoxCollider2D>().enabled);
		Assert.Equal(Color.white, l3.GetComponent<SpriteRenderer>().color);
		Assert.Equal(l3.transform.position, Play.Get<Transform>("togetherParticle").position);
		p.InOrder("particle togetherParticle", "audio play UI/shiny");
		// The key is taken out once it has been read.
		Assert.False(BasePageManager.sharedData.ContainsKey("UnlockedMap"));
	}

	/// <summary>The road nodes the sign stands on, in the order it reaches them, from its start until the walk ends.</summary>
	[Fact]
	public void RoadWalkBackFromLevel4To2TakesNodes6To2InReverse()
	{
		Play p = new Play("MapPage", "unlock_map_level=5", "current_level=4").Run("wait 1.5", "tap L2");
		Transform sign = Play.Get<Transform>("sign");
		Transform road = Play.Get<Transform>("road");
		List<string> seen = new List<string>();
		// Runs for at most seven seconds at 60 frames and stops early once a level load is logged.
		// A road child within 0.001 of the sign is recorded only if it differs from the last
		// entry, so many frames resting on one node count once.
		for (int f = 0; f < 60 * 7 && p.Text.IndexOf("scene Level") < 0; f++)
		{
			for (int i = 0; i < road.childCount; i++)
			{
				if (Vector3.Distance(sign.position, road.GetChild(i).position) < 0.001f && (seen.Count == 0 || seen[seen.Count - 1] != "" + i))
				{
					seen.Add("" + i);
				}
			}
			Engine.Frame();
		}
		// Starting at node 6 for level 4, the sign passes every node down to node 2 for level 2.
		Assert.Equal("6 5 4 3 2", string.Join(" ", seen));
		Assert.Equal(2, UnlockManager.currentLv);
	}

	[Theory]
	[InlineData(3, 0, true)]
	[InlineData(4, 0, false)]
	[InlineData(0, 0, false)]
	[InlineData(3, 1, false)]
	public void RateUsOpensEveryThirdCompletedLevelUntilRated(int completed, int rated, bool opens)
	{
		// The popup opens only when level_complete_count is a positive multiple of 3 and rate_used
		// is 0. So 3 opens it, while 4, 0, and 3 with rate_used=1 do not.
		Play p = new Play("MapPage", "level_complete_count=" + completed, "rate_used=" + rated).Run("wait 2.5");
		Assert.Equal(opens, GameObject.Find("RateUsPopUp2(Clone)") != null);
		if (opens)
		{
			p.Run("click btnRate", "wait 3");
			Assert.True(UnlockManager.instance.GetRateused());
			Assert.Null(GameObject.Find("RateUsPopUp2(Clone)"));
		}
	}

	[Fact]
	public void ClosingRateUsOverL2TapsNoMarker()
	{
		// The sign starts at L3's position (-1.5, 0, 0). btnClose lies over L2, so a click
		// reaching that marker would move the sign and load Level2.
		Play p = new Play("MapPage", "unlock_map_level=5", "current_level=3", "level_complete_count=3");
		SceneManager.Register("Level2", () => { });
		p.Run("wait 4", "click btnClose", "wait 7");
		Assert.Null(GameObject.Find("RateUsPopUp2(Clone)"));
		Assert.Equal("MapPage", SceneManager.GetActiveScene().name);
		Assert.Equal(new Vector3(-1.5f, 0, 0), Play.Get<Transform>("sign").position);
	}

	[Fact]
	public void SoundToggleStoresAudioAndSetsTheVolume()
	{
		// The reads below use defaults opposite to the expected values, so a key that was never
		// written fails the check.
		new Play("MapPage").Run("wait 1", "click btnSound");
		Assert.Equal(0, PlayerPrefs.GetInt("audio", 1));
		Assert.Equal(0f, AudioListener.volume);
		Driver.Run("click btnSound");
		Assert.Equal(1, PlayerPrefs.GetInt("audio", 0));
		Assert.Equal(1f, AudioListener.volume);
	}
}
