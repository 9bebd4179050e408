/*
 * Runs the classroom level. Once loading is removed it enters a module, shows a scene lock and a
 * storyboard popup, then preloads the view controller under a block layer before showing the model
 * and UI. StartStory hides the first bar, destroys loaded content and hands over to the story
 * controller with the same preload-then-start pattern. CheckLevelComplete shows the next button
 * only when all five STEP flags are set. ShowLevelComplete raises the map level to at least 3,
 * plays the finish effects and loads the map page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class ClassPagemanager : GamePageManager
{
	public static ClassPagemanager Instance;
	[Space]
	public ClassUIController uiController;
	public ClassViewController viewController;
	public ClassStoryViewCtr storyController;

	void Awake(){
		Instance = this;
	}

	protected override void Init ()
	{
		uiController.Init ();
		viewController.Init ();
	}

	protected override void OnLoadingRemoved ()
	{
		ModuleManager.Instance.EnterModule ("comb1.0_core_classroom", false);
		ShowSceneLock("Level2", () => {	
			StoryBoardPopup.ShowStoyBoard ("Level2/2.png","","Level2/storyboard2", 4f).onCloseEvent.AddListener(()=>{
				BlockLayer.Show("BlockLayer2");
				// The handler is attached before StartPreLoad, so it is in place however soon the
				// preload completes.
				viewController.OnPreloaded += () => {
					BlockLayer.Remove (0);
					StartGame();
				};
				viewController.StartPreLoad ();
			});
		});


	}

	void StartGame(){
		viewController.ShowModel ();
		uiController.StartCoroutine (uiController.ShowUI ());
	}

	public IEnumerator StartStory(){
		uiController.HideFirstBar ();
		yield return new WaitForSeconds (0.5f);
		DestroyLoaded ();
		storyController.gameObject.SetActive (true);
		BlockLayer.Show("BlockLayer2");
		storyController.OnPreloaded += () => {
			BlockLayer.Remove(0);
			storyController.StartGame();
		};
		storyController.StartPreLoad ();	
	}

	protected override void OnUnlockContents (){

	}
	protected override void OnUnlockLevels ()
	{
		uiController.UnlockLevels ();
	}

	public bool CheckLevelComplete(bool showChangeAnim = true){
		if (showChangeAnim) {
			uiController.ShowProgressChangeAnim ();
		}
		// With any one STEP flag still false, this returns false and the next button stays hidden.
		if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5) {
			uiController.ShowNextBtn ();
			return true;
		} else {
			return false;
		}
	}

	public IEnumerator ShowLevelComplete(){
		yield return new WaitForSeconds (1f);
		// This only ever raises the map level. A stored level of 2 becomes 3, while 5 stays 5.
		if (UnlockManager.instance.GetUnlockMapLevel () < 3) {
			sharedData ["UnlockedMap"] = 3;
			UnlockManager.instance.SetMapLevel (3);
		}
		UnlockManager.instance.SaveLvCompleteCount ();

		AudioManager.Instance.PlaySoundEffect ("UI/MagicWand", 1f, 0f);
		levelfinishParticle.Play ();
		// The block layer covers the two-second effect wait, and Loading then leaves the page.
		BlockLayer.Show ("BlockLayer2");
		yield return new WaitForSeconds (2f);
		BlockLayer.Remove (0);

		Loading.Create ("MapPage", 0f);
	}
}
