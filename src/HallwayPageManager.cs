using UnityEngine;
using System.Collections;

/// <summary>
/// Hallway stage page (Level1): after loading it shows the scene lock and the storyboard, preloads
/// the view, then shows the UI; finishing unlocks map level 2 and returns to the map.
/// </summary>
public class HallwayPageManager : GamePageManager
{
	public static HallwayPageManager Instance;
	[Space]
	public HallwayUIController uiController;
	public HallwayPageViewController viewController;

	void Awake ()
	{
		Instance = this;
	}

	protected override void Init ()
	{
		uiController.Init ();
		viewController.Init ();
	}

	protected override void OnLoadingRemoved ()
	{
		ModuleManager.Instance.EnterModule ("comb1.0_core_hallway", false);
		ShowSceneLock ("Level1", () => {
			StoryBoardPopup.ShowStoyBoard ("Level1/1.png", string.Empty, "Level1/storyboard1", 4f).onCloseEvent.AddListener (() => {
				// Input stays blocked from preload start until the view reports it is loaded; the
				// handler is subscribed first so a preload that completes at once still reaches it.
				BlockLayer.Show ("BlockLayer2");
				viewController.OnPreloaded += () => {
					BlockLayer.Remove (0f);
					StartGame ();
				};
				viewController.StartPreLoad ();
			});
		});
	}

	void StartGame ()
	{
		viewController.ShowModel ();
		uiController.StartCoroutine (uiController.ShowUI ());
	}

	protected override void OnUnlockContents ()
	{
		uiController.UnlockToolsAndDecoras ();
	}

	protected override void OnUnlockLevels ()
	{
		uiController.UnlockLevels ();
	}

	public bool CheckLevelComplete (bool showChangeAnim = true)
	{
		if (showChangeAnim) {
			uiController.ShowProgressChangeAnim ();
		}
		// All five hallway steps must be done before the next button appears.
		if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5) {
			uiController.ShowNextBtn ();
			return true;
		}
		return false;
	}

	//通关
	public IEnumerator ShowLevelComplete ()
	{
		yield return new WaitForSeconds (1f);
		// Only raises the map unlock to 2, never lowers a higher saved level.
		if (UnlockManager.instance.GetUnlockMapLevel () < 2) {
			sharedData ["UnlockedMap"] = 2;
			UnlockManager.instance.SetMapLevel (2);
		}
		UnlockManager.instance.SaveLvCompleteCount ();

		AudioManager.Instance.PlaySoundEffect ("UI/MagicWand", 1f, 0f);
		levelfinishParticle.Play ();
		// Input is blocked for the two seconds of the finish effect before loading the map.
		BlockLayer.Show ("BlockLayer2");
		yield return new WaitForSeconds (2f);
		BlockLayer.Remove (0f);
		Loading.Create ("MapPage", 0f);
	}
}
