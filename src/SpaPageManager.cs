/*
 * Singleton manager for the spa level's flow. After loading, it enters a module and shows a scene
 * lock, then a storyboard whose closing starts the view's game coroutine; preloading starts at
 * once. When all five step flags are set, it changes the model, hides the UI and starts the story.
 * levelComplete plays effects, saves the completion count, types a three-line teaser into
 * nextStory, then loads the map page.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class SpaPageManager : GamePageManager
{
    /// <summary>
    /// Assigned in Awake, so it is only valid once this object has woken; a second instance would
    /// overwrite it.
    /// </summary>
    public static SpaPageManager Instance;
    [Space]
    public SpaPageUIController uiController;
    public SpaPageViewController viewController;

    /// <summary>
    /// Panel that needs a child named "Bg" with an Image and a Text among its children;
    /// ShowNextStory activates it and moves it to the front.
    /// </summary>
    public RectTransform nextStory;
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
        ModuleManager.Instance.EnterModule ("comb1.0_core_cleanup");
        ShowSceneLock ("Level5", delegate 
            {
                StoryBoardPopup.ShowStoyBoard("Level5/5.png", string.Empty, "Level5/storyboard5", 4.2f).onCloseEvent.AddListener (delegate
                    {
                        this.StartCoroutine (viewController.StartGame ());
                    });
            });

        // Called after ShowSceneLock returns rather than inside its callback, so preloading does
        // not wait for the lock or the storyboard.
        viewController.StartPreLoad ();
    }
    /// <summary>
    /// Called by PhotoPopupCtr's close listener to run the view controller's ShowModel coroutine.
    /// </summary>
    public  void StartGame ()
    {
        this.StartCoroutine (viewController.ShowModel ());
    }
    protected override void OnUnlockContents ()
    {
    }

    protected override void OnUnlockLevels ()
    {
        uiController.UnlockLevels ();
    }

    /// <summary>
    /// The progress animation plays on every call by default, even when the level is unfinished.
    /// Returns true only when all five step flags are true, after starting the model change and
    /// ShowAnim.
    /// </summary>
    public bool CheckLevelComplete (bool showChangeAnim = true)
    {
        if (showChangeAnim)
            uiController.ShowProgressChangeAnim ();
        if (STEP_2 && STEP_3 && STEP_4 && STEP_1 && STEP_5)
        {
            viewController.ChangeModelAnim ();
            this.StartCoroutine (ShowAnim ());
            return true;
        }
        return false;
    }
    /// <summary>
    /// Waits 1 s, then hides the buttons and the first bar while BlockLayer2 is shown. The 1.5 s
    /// wait outlasts the 0.4 s bar slide before the layer is removed and the story starts.
    /// </summary>
    IEnumerator ShowAnim ()
    {
        yield return new WaitForSeconds (1f);
        BlockLayer.Show ("BlockLayer2");
        uiController.HideBtns ();
        uiController.HideFirstBar ();
        yield return new WaitForSeconds (1.5f);
        BlockLayer.Remove ();
        this.StartCoroutine (viewController.StartStory ());
    }
    public void levelComplete ()
    {
        this.StartCoroutine (ShowLevelComplete ());
    }
    public IEnumerator ShowLevelComplete ()
    {
        BlockLayer.Show ("BlockLayer2");

        yield return new WaitForSeconds (1f);
        AudioManager.Instance.PlaySoundEffect ("UI/MagicWand");
        levelfinishParticle.Play ();
        UnlockManager.instance.SaveLvCompleteCount ();
        yield return new WaitForSeconds (2f);
        BlockLayer.Remove ();
        this.StartCoroutine (ShowNextStory ());
    }
    IEnumerator ShowNextStory ()
    {
        nextStory.gameObject.SetActive (true);
        nextStory.SetAsLastSibling ();
        yield return nextStory.Find ("Bg").GetComponent<Image> ().DOFade (1f, 0.5f).WaitForCompletion ();
        Text text = nextStory.GetComponentInChildren<Text> ();
        yield return new WaitForSeconds (0.5f);

        AudioManager.Instance.PlayMusic ("UI/Type");
        text.DOText ("What will Serena do?", 2f).OnComplete (delegate() {
            AudioManager.Instance.StopMusicByPath ("UI/Type");
        });
        AudioManager.Instance.PlaySoundEffect ("Preview/preview");
        yield return new WaitForSeconds (2f);

        // Clearing first makes each line type in from empty. Each wait matches its DOText duration
        // (2, 2.5, 2.8 s), so a line finishes before the next begins.
        text.text = string.Empty;
        AudioManager.Instance.PlayMusic ("UI/Type");
        text.DOText ("Stay tuned to our next app....", 2.5f).OnComplete (delegate() {
            AudioManager.Instance.StopMusicByPath ("UI/Type");
        });

        AudioManager.Instance.PlaySoundEffect ("Preview/stay tune to our next app");
        yield return new WaitForSeconds (2.5f);

        text.text = string.Empty;
        AudioManager.Instance.PlayMusic ("UI/Type");
        text.DOText ("XOXO GOSSIP GIRL", 2.8f).OnComplete (delegate() {
            AudioManager.Instance.StopMusicByPath ("UI/Type");
        });
        AudioManager.Instance.PlaySoundEffect ("Preview/xoxo gossip girl");
        yield return new WaitForSeconds (2.8f);

        yield return new WaitForSeconds (2f);
        Loading.Create ("MapPage");
    }
    void StartStory ()
    {
    }
}
