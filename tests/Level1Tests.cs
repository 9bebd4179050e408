/*
 * Level 1 is played through Play scripts and judged by what the run wrote to its text log, by the
 * page manager's step flags and painted textures, by saved player prefs and by the active scene.
 * The first test plays the whole level with its own factory for the makeup pop-up so it can
 * inspect that pop-up's controller. The second drops the wrong tool and checks that nothing extra
 * opens.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class Level1Tests
{
	[Fact]
	public void FiveHallwayStepsThenThePhoneTalkCompleteTheLevel()
	{
		Play p = new Play("Level1");
		// The last copy the prefab's factory made is the pop-up that opens.
		MakeupEyePopupController makeup = null;
		// Registered before the script runs, because the stub's Instantiate copies a prefab only
		// through its registered factory, so every copy of this pop-up is built here.
		Resources.RegisterPrefab("MakeupEyePopup", () =>
		{
			GameObject go = MakeupPopups.Serena("MakeupEyePopup");
			makeup = go.GetComponent<MakeupEyePopupController>();
			return go;
		});
		p.Script("Level1");
		HallwayPageManager m = HallwayPageManager.Instance;
		Assert.True(m.STEP_1 && m.STEP_2 && m.STEP_3 && m.STEP_4 && m.STEP_5);
		p.InOrder("scene Level1", "audio play Level1/storyboard1", "sprite Level1/locker/4.png", "scale (0.15, 0.15, 0.15)",
			"sprite Level3/serena/blusher/3.png", "sprite Level3/serena/eyelash/1.png", "show marks4: active True");
		Assert.True(makeup.eyeshadowPaint.coverage > 0 && makeup.lisptickPaint.coverage > 0);
		Assert.Equal("Level3/serena/eyeshadow/2.png", makeup.eyeshadowPaint.sourceTexture.name);
		Assert.Equal("Level3/serena/lipstick/1.png", makeup.lisptickPaint.sourceTexture.name);
		HallwayPageViewController v = m.viewController;
		// Same rather than Equal: the hallway view must show the pop-up's own render textures, not
		// other textures with equal contents.
		Assert.Same(makeup.eyeshadowPaint.renderTexture, v.eyeShadow.canvasMat.mainTexture);
		Assert.Same(makeup.lisptickPaint.renderTexture, v.lipstickCanvas.canvasMat.mainTexture);
		// Every line once, in order.
		string[] lines = { "elaine1-1", "elaine1-2", "serena1-1", "katie1-1", "serena1-2", "katie1-2", "serena1-3", "katie1-3" };
		foreach (string l in lines)
		{
			// Splitting the log on a line gives one more piece than the line occurs, so 1 here
			// means it played exactly once.
			Assert.Equal(1, p.Text.Split("audio play Level1/" + l).Length - 1);
		}
		p.InOrder(Array.ConvertAll(lines, l => "audio play Level1/" + l));
		p.InOrder("animator katieAnim 0", "audio play Level1/katie1-1", "show leftTxt: active True", "sprite Level1/katie.png", "scene MapPage", "show L2: active True position (1.5, -1.8, 0) scale (1, 1, 1) colour (1, 1, 1, 1)");
		Assert.Equal("MapPage", SceneManager.GetActiveScene().name);
		Assert.Equal(2, PlayerPrefs.GetInt("unlock_map_level"));
		Assert.Equal(1, PlayerPrefs.GetInt("level_complete_count"));
	}

	[Fact]
	public void Tool2DroppedOnTheLockerOpensNothing()
	{
		Play p = new Play("Level1").Run("wait 14", "drag Tool2 locker 0.5", "wait 3");
		// The stub's Instantiate names a copy after the prefab root plus "(Clone)", so this is the
		// name a timetable pop-up opened by the drop would carry.
		Assert.Null(GameObject.Find("TimetablePopup(Clone)"));
		Assert.False(HallwayPageManager.Instance.uiController.secondBar.gameObject.activeSelf);
		// Only the scene lock card and the storyboard opened.
		Assert.Equal(2, p.Text.Split("audio play UI/pop_up_open").Length - 1);
	}
}
