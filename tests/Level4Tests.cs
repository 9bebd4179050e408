/*
 * Drives the Level4 coffee scene and checks how it ends and how its spoon pours. The first test
 * runs the level's script and reads the laid table, both cups, the dialogue order and the move to
 * the map with level 5 unlocked. The second test pours with an empty spoon and then a filled one,
 * and reads the powder image's alpha.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class Level4Tests
{
	[Fact]
	public void FiveStepsLayTheTableServeBothCoffeesAndOpenLevel5()
	{
		Play p = new Play("Level4", "current_level=4", "unlock_map_level=4").Run("wait 1");
		CoffeePageManager m = CoffeePageManager.Instance;
		CoffeeViewController v = m.viewController;
		p.Script("Level4");
		Assert.True(m.STEP_1 && m.STEP_2 && m.STEP_3 && m.STEP_4 && m.STEP_5);
		Assert.Equal("Level4/tablecloth/2.png", v.tableCloth.sprite.texture.name);
		Assert.Equal("Level4/decoration/3.png", v.flower.sprite.texture.name);
		Assert.Equal(Vector3.one * 0.3f, v.cake.transform.localScale);
		Assert.Equal(Vector3.one, v.coffee1.transform.localScale);
		Assert.Equal(Vector3.one, v.coffee2.transform.localScale);
		// A served cup takes no second pour.
		Assert.Contains("show: no active object named 'CoffeePopup(Clone)'", p.Text);
		p.InOrder("Do you really like Nate?", "I am not sure.", "So, are you dating him", "No, actually",
			"particle levelfinishParticle", "scene MapPage");
		Assert.Equal(5, PlayerPrefs.GetInt("unlock_map_level"));
		Assert.Equal(1, PlayerPrefs.GetInt("level_complete_count"));
		Assert.Equal("MapPage", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void AnEmptySpoonPoursNothingAFullOnePoursAThird()
	{
		Play p = new Play("Level4", "current_level=4").Run("wait 15", "drag Tool4 c1", "wait 3", "drag spoon part1");
		Image powder = Play.Get<Image>("coffeeFen");
		Assert.Equal(0f, powder.color.a);
		p.Run("drag spoon coffeeBox", "drag spoon part1");
		// One pour from a filled spoon raises alpha from 0 to 0.33. The empty pour left it at 0
		// and played no sound, so the pour sound appears exactly once; the split count minus one
		// is the number of occurrences.
		Assert.Equal(0.33f, powder.color.a);
		Assert.Equal(1, p.Text.Split("effect/Pour flour").Length - 1);
	}
}
