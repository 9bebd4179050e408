/*
 * Runs the coffee level page and keeps itself in a static Instance set in Awake. After loading
 * ends it enters the module, shows the scene lock, then a storyboard, and on the storyboard's
 * close preloads the view before StartGame shows the UI. CheckLevelComplete reports whether all
 * five step flags are set. ShowLevelComplete raises the unlocked map level, saves, plays effects
 * and loads the map page.
 */
using System.Collections;
using UnityEngine;

public class CoffeePageManager : GamePageManager
{

    public static CoffeePageManager Instance;

    [Space]
    public CoffeeUIController uiController;
    public CoffeeViewController viewController;

    private void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        // The UI controller is initialised before the view controller.
        uiController.Init();
        viewController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_core_teatime", false);
        ShowSceneLock("Level4", () =>
            {
                StoryBoardPopup.ShowStoyBoard("Level4/4.png", string.Empty, "Level4/storyboard4", 4.3f).onCloseEvent.AddListener(() =>
                {
                    // Input stays blocked from here until OnPreloaded fires; that handler removes
                    // the block layer and starts the game.
                    BlockLayer.Show("BlockLayer2");
                    viewController.OnPreloaded += () =>
                    {
                        BlockLayer.Remove();
                        StartGame();
                    };
                    viewController.StartPreLoad();
                });
            }
        );
    }

    private void StartGame()
    {

        uiController.StartCoroutine(uiController.ShowUI());
    }

    protected override void OnUnlockContents()
    {
    }

    protected override void OnUnlockLevels()
    {
        uiController.UnlockLevels();
    }

    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        // The progress animation plays whenever showChangeAnim is true, even if the level is not
        // finished.
        if (showChangeAnim)
        {
            uiController.ShowProgressChangeAnim();
        }
        // True and the next button appear only when all five flags are set; any one false returns
        // false with no button.
        if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
        {
            uiController.ShowNextBtn();
            return true;
        }
        return false;
    }

    public IEnumerator ShowLevelComplete()
    {

        yield return new WaitForSeconds(1);
        // Only raises the map level to 5 and never lowers a higher one; sharedData and
        // UnlockManager are both updated.
        if (UnlockManager.instance.GetUnlockMapLevel() < 5)
        {
            BasePageManager.sharedData["UnlockedMap"] = 5;
            UnlockManager.instance.SetMapLevel(5);
        }

        UnlockManager.instance.SaveLvCompleteCount();
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand", 1);
        levelfinishParticle.Play();
        // Input is blocked during the 2 s effect and then released before the map page loads.
        BlockLayer.Show("BlockLayer2");

        yield return new WaitForSeconds(2);
        BlockLayer.Remove();

        Loading.Create("MapPage", 0);
    }
}
