/*
 * Level 2's class page is tested twice: once through the whole script, judged by the step flags,
 * the ordered log, the unlocked map level and the active scene, and once with one tool dropped
 * twice, judged by counting log entries.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class Level2Tests
{
	/// <summary>
	/// Gives one more piece than part occurs, so this counts occurrences; a log that never mentions
	/// part gives 0.
	/// </summary>
	static int Count(Play p, string part)
	{
		return p.Text.Split(part).Length - 1;
	}

	[Fact]
	public void FiveStepsThenTheStoryThenTheMapAtLevel3()
	{
		Play p = new Play("Level2", "unlock_map_level=2");
		ClassPagemanager page = ClassPagemanager.Instance;
		p.Script("Level2");
		Assert.True(page.STEP_1 && page.STEP_2 && page.STEP_3 && page.STEP_4 && page.STEP_5);
		p.InOrder("audio play Level2/storyboard2", "show Tool1: active True", "sprite Level2/zuoyeben11.png",
			"show pen: active True position (1.5, 1.5, 0) scale (1, 1, 1)", "show book: active True position (-1.2, -1.5, 0) scale (1, 1, 1)",
			"animator planeAnim ready", "no active object named 'planeAnim'", "animator modelAnim animation2",
			"show storyController: active True position (0, 0, 0)", "no active object named 'housework'",
			"text \"Where are you going, Serena?\"", "text \"Katie and I are going shopping. Do you wanna join us?\"",
			"text \"Serena has changed. \"", "scene MapPage");
		Assert.Equal(3, PlayerPrefs.GetInt("unlock_map_level"));
		Assert.Equal("MapPage", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void Tool3AgainAfterStep3GivesNoSecondRewardNorLevelCheck()
	{
		Play p = new Play("Level2").Run("wait 14", "drag Tool3 bookArea", "wait 1");
		ClassPagemanager page = ClassPagemanager.Instance;
		Assert.True(page.STEP_3);
		Assert.True(GameObject.Find("bookArea").GetComponent<BoxCollider2D>() == null);
		// Dropped again where the book's collider was.
		p.Run("drag Tool3 bookArea", "wait 1.5");
		Assert.Equal(1, Count(p, "audio play UI/magic"));
		Assert.Equal(1, Count(p, "particle quanpingParticle"));
		// An identity rotation means the progress button was left unturned after the second drop,
		// which the test takes as no second level check.
		Assert.Equal(Quaternion.identity, page.uiController.btnProgress.localRotation);
	}
}
