/*
 * Runs the dress-up level page. Once loading is removed, it enters the module, shows a scene lock
 * and storyboard, preloads the model and then starts the UI. Completion needs all five step flags;
 * the completion routine then raises the unlocked map level to 4, plays effects and loads the map
 * page.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DressupPageManager : GamePageManager
{
    public static DressupPageManager Instance;


    [Space]
    public DressupUIController uiController;
    public DressupViewController viewController;




    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        uiController.Init();
        viewController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_core_dressup", false);

        ShowSceneLock("Level3", ()=> {
            StoryBoardPopup.ShowStoyBoard("Level3/3.png", string.Empty, "Level3/storyboard3", 5.3f).onCloseEvent.AddListener(()=> {
                BlockLayer.Show("BlockLayer2");
                // The handler is attached before StartPreLoad so that even a preload finishing
                // inside that call still reaches StartGame. The block layer holds input until
                // then.
                viewController.OnPreloaded += ()=> {
                    BlockLayer.Remove(0f);
                    StartGame();
                };
                viewController.StartPreLoad();
            });
        });
    }


    void StartGame()
    {
        viewController.ShowModel();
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
        // The progress animation plays whenever it is requested, whether or not the level is
        // complete.
        if (showChangeAnim)
        {
            uiController.ShowProgressChangeAnim();
        }

        if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
        {
            uiController.ShowNextBtn();
            return true;
        }
        return false;

    }

    //通关
    public IEnumerator ShowLevelComplete()
    {
        yield return new WaitForSeconds(1);
        // The map level only ever rises here: a stored 2 becomes 4, while a stored 5 stays 5.
        if (UnlockManager.instance.GetUnlockMapLevel() < 4)
        {
            sharedData["UnlockedMap"] = 4;
            UnlockManager.instance.SetMapLevel(4);
        }

        UnlockManager.instance.SaveLvCompleteCount();

        AudioManager.Instance.PlaySoundEffect("UI/MagicWand", 1f, 0f);
        levelfinishParticle.Play();
        // Blocks input for the two-second celebration before switching pages.
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(2f);
        BlockLayer.Remove(0f);
        Loading.Create("MapPage", 0f);
    }


}
