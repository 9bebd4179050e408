/*
 * Runs the café level's five drag tasks and its closing dialogue. Each OnHover handler gets the
 * CollisionTriggerTool, turns its dragging off, sends its drager back to the start and turns
 * dragging on again. For tools 1 to 4, the end of that return tween opens the matching icon bar or
 * pop-up; the phone starts the photo sequence at once. The Complete methods set
 * CoffeePageManager's STEP flags the first time, play the full-screen particle and ask the page to
 * check the level. StartStory plays four lines of dialogue through talkUIController, one per press
 * of next, then starts the page's level-complete routine.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class CoffeeViewController : BaseView {
    
    [Space]
    public TalkUIController talkUIController;
    public SpriteRenderer flower;
    public SpriteRenderer tableCloth;
    public SpriteRenderer cake;
    public SpriteRenderer coffee1;
    public SpriteRenderer coffee2;
    public Animator serenaAnim;
    public Animator katieAnim;
    public Transform glassLight;
    public Transform phoneArraw;

    /// <summary>
    /// The cup collider last hovered; Tool4Complete reads both fields to choose which cup fills and
    /// whose collider and arrow it removes.
    /// </summary>
    private string m_curCoffeeName;
    private Transform m_curCoffeeCol;
    /// <summary>
    /// Counts Tool4Complete calls; step 4 is done only when this reaches exactly 2.
    /// </summary>
    private int m_coffeeCount = 0;

    public void Init()
    {
        
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();

    }
    #region  Tool1
    public void OnHoverTableCloth(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        tool.drager.BackPosition();
        // Removing before adding leaves one subscription even if the tool hovers again before the
        // tween ends, so OnTool1Back runs once per return.
        tool.drager.OnTweenOverAction -= OnTool1Back;
        tool.drager.OnTweenOverAction += OnTool1Back;
        tool.SetDragEnable(true);
    }

    public void OnTool1Back(UGUIDrag drager)
    {
        // Unsubscribes itself, so only a return started by a hover opens the bar.
        drager.OnTweenOverAction -= OnTool1Back;
        CoffeePageManager.Instance.uiController.ShowSecondBar(CoffeePageManager.Instance.uiController.tableClothIcons);

    }

    public void ChangeTableCloth(GameObject go)
    {
        // The text after the last underscore of the icon's name must parse as an integer; for
        // example, "icon_2" gives 2 + 1 = 3 and loads "Level4/tablecloth/3.png".
        var pic = int.Parse(go.name.Substring(go.name.LastIndexOf("_") + 1))+1;
        StartCoroutine(LoadSpriteAndReplace(string.Format("Level4/tablecloth/{0}.png", pic),tableCloth));
        // The praise set is replaced before PlayRandomSound, so the random pick comes from these
        // three voices.
        GamePageManager.gamePageInstance.SetSounds("lv1/perfect","lv1/amazing","lv1/stunning");
        GamePageManager.gamePageInstance.PlayRandomSound();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        // The sparkle is placed at a fixed world position over the table cloth, not at the
        // sprite's own position.
        CoffeePageManager.Instance.togetherParticle.transform.position = new Vector3(0.4f,-1.8f,0);
        CoffeePageManager.Instance.togetherParticle.Play();
    }
    #endregion
    #region  Tool2

    public void OnHoverFlower(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        tool.drager.BackPosition();
        tool.drager.OnTweenOverAction -= OnTool2Back;
        tool.drager.OnTweenOverAction += OnTool2Back;
        tool.SetDragEnable(true);
    }

    public void OnTool2Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool2Back;
        CoffeePageManager.Instance.uiController.ShowSecondBar(CoffeePageManager.Instance.uiController.decoIcons);
    }

    public void ChangeFlower(GameObject go)
    {
        var pic = int.Parse(go.name.Substring(go.name.LastIndexOf("_") + 1))+1;
        StartCoroutine(LoadSpriteAndReplace(string.Format("Level4/decoration/{0}.png", pic),flower));
        GamePageManager.gamePageInstance.SetSounds("lv1/perfect","lv1/amazing","lv1/stunning");
        GamePageManager.gamePageInstance.PlayRandomSound();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        CoffeePageManager.Instance.togetherParticle.transform.position = new Vector3(0.4f,-0.5f,0);
        CoffeePageManager.Instance.togetherParticle.Play();
    }
    #endregion
    #region tool3
    public void OnHoverCake(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        tool.drager.BackPosition();
        tool.drager.OnTweenOverAction -= OnTool3Back;
        tool.drager.OnTweenOverAction += OnTool3Back;
        tool.SetDragEnable(true);
    }

    public void OnTool3Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool3Back;
        CakePopup.Show<CakePopup>("CakePopup", cake.transform);
    }

    public void Tool3Complete()
    {
        // Only the first completion sets the step, plays the magic sound and shrinks the cake to
        // 0.3; later calls only repeat the sparkle on the cake.
        if (!CoffeePageManager.Instance.STEP_3)
        {
            CoffeePageManager.Instance.STEP_3 = true;
            CoffeePageManager.Instance.quanpingParticle.Play();
            CoffeePageManager.Instance.CheckLevelComplete();
            AudioManager.Instance.PlaySoundEffect("UI/magic");
            cake.transform.DOScale(Vector3.one * 0.3f,0.5f);
        }
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        CoffeePageManager.Instance.togetherParticle.transform.position = cake.transform.position;
        CoffeePageManager.Instance.togetherParticle.Play();
    }
    #endregion
    #region tool4
    public void OnHoverCoffeeCup(CollisionTriggerTool tool)
    {
        // The cup is taken from the collider at hover time. A hover on the other cup before
        // Tool4Complete would send the fill to that cup instead.
        m_curCoffeeName = tool.currentCollider.name;
        m_curCoffeeCol = tool.currentCollider.transform;
        tool.SetDragEnable(false);
        tool.drager.BackPosition();
        tool.drager.OnTweenOverAction -= OnTool4Back;
        tool.drager.OnTweenOverAction += OnTool4Back;
        tool.SetDragEnable(true);
    } 
    
    public void OnTool4Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool4Back;
        CoffeePopupCtr.Show<CoffeePopupCtr>("CoffeePopup", GameObject.Find("Canvas").transform);
    }

    public void Tool4Complete()
    {
        m_coffeeCount++;
        // Example: the first filled cup makes the count 1 and sets nothing; the second makes it 2
        // and sets STEP_4. The count keeps rising, so only that second call can set it.
        if (!CoffeePageManager.Instance.STEP_4&&m_coffeeCount==2)
        {
            CoffeePageManager.Instance.STEP_4 = true;
            CoffeePageManager.Instance.quanpingParticle.Play();
            CoffeePageManager.Instance.CheckLevelComplete();
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
        // Any collider name other than "c1" fills coffee2.
        if (m_curCoffeeName == "c1")
        {
            // A 0.01 s tween to scale 1 makes the cup appear almost at once.
            coffee1.transform.DOScale(1, 0.01f);
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            CoffeePageManager.Instance.togetherParticle.transform.position = coffee1.transform.position;
            CoffeePageManager.Instance.togetherParticle.Play();
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            CoffeePageManager.Instance.togetherParticle.transform.position = coffee2.transform.position;
            CoffeePageManager.Instance.togetherParticle.Play();
            coffee2.transform.DOScale(1, 0.01f);
        }
        // Removing the collider keeps this cup from being hovered again. The cup must have a child
        // named "Arraw", or Find returns null and the next line throws.
        Destroy(m_curCoffeeCol.GetComponent<BoxCollider2D>());
        Destroy(m_curCoffeeCol.Find("Arraw").gameObject);
    }
    #endregion
    #region tool5

    /// <summary>
    /// No return-tween handler is used here: the photo starts while the phone is still moving back.
    /// </summary>
    public void OnHoverPhone(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        StartCoroutine(TakePhoto());
    }

    /// <summary>
    /// Timing: both characters play "1" and the arrow hides. After 1.1 s the shot pop-up opens and
    /// the flash grows toward 20000. A second tween starts 0.2 s later and takes it to 100, and the
    /// light hides when that tween ends.
    /// </summary>
    public IEnumerator TakePhoto()
    {
        serenaAnim.Play("1");
        katieAnim.Play("1");
        phoneArraw.gameObject.SetActive(false);
        yield return new WaitForSeconds(1.1f);
        ShotPopupCtr.Show<ShotPopupCtr>("ShotPopup2", glassLight.transform);
        glassLight.gameObject.SetActive(true);
        glassLight.DOScale(20000f, 0.5f);
        AudioManager.Instance.PlaySoundEffect("UI/button_camera");
        yield return new WaitForSeconds(0.2f);
        yield return glassLight.DOScale(100f, 1f).WaitForCompletion();         
        glassLight.gameObject.SetActive(false);
    }

    /// <summary>
    /// Unlike Tool3Complete, a repeated call does nothing.
    /// </summary>
    public void Tool5Complete()
    {
        if (!CoffeePageManager.Instance.STEP_5)
        {
            CoffeePageManager.Instance.STEP_5 = true;
            CoffeePageManager.Instance.quanpingParticle.Play();
            CoffeePageManager.Instance.CheckLevelComplete();
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
    }

    #endregion

    /// <summary>
    /// State of the current dialogue line. m_index runs 0 to 3; serenaAnim plays the A animation
    /// and katieAnim the B one.
    /// </summary>
    private string m_AmodelAnim;
    private string m_BmodelAnim;
    private string m_talkText;
    private string m_talkVoPath;
    private int m_index = 0;

    /// <summary>
    /// True when Serena speaks: her lines show on the left and Katie's on the right.
    /// </summary>
    private bool m_Atalk;
    public IEnumerator StartStory()
    {
        yield return new WaitForEndOfFrame();
        // An index outside 0 to 3 would keep the previous line's values; the next handler stops at
        // 4, so that case does not arise.
        switch (m_index)
        {
            case 0:
                m_AmodelAnim = "0";
                m_BmodelAnim = "katie4-1";
                m_talkText = "Do you really like Nate?";
                m_talkVoPath = "Level4/katie4-1";
                m_Atalk = false;
                break;
            case 1:
                m_AmodelAnim= "serena4-1";
                m_BmodelAnim = "0";
                m_talkText = "I am not sure.";
                m_talkVoPath = "Level4/serena4-1";
                m_Atalk = true;
                break;
            case 2:
                m_AmodelAnim = "0";
                m_BmodelAnim = "katie4-2";
                m_talkText = "So, are you dating him, like boyfriend and girlfriend?";
                m_talkVoPath = "Level4/katie4-2";
                m_Atalk = false;
                break;
            case 3:
                m_AmodelAnim= "serena4-2";
                m_BmodelAnim = "0";
                m_talkText = "No, actually, my initial intention was to use Nate to get back at Regina.";
                m_talkVoPath = "Level4/serena4-2";
                m_Atalk = true;
                break;
        }
        talkUIController.gameObject.SetActive(true);
        if (m_Atalk)
        {
            talkUIController.ShowLeft(m_talkText, m_talkVoPath, false);
        }  
        else
        {
            talkUIController.ShowRight(m_talkText, m_talkVoPath, true);
        }
        
        // The speaker plays the animation named for the line, and the listener plays the state
        // named "0".
        serenaAnim.Play(m_AmodelAnim);
        katieAnim.Play(m_BmodelAnim);
        talkUIController.ShowNextBtn();
        // A new handler is added on every line of dialogue; a press of next runs it once and
        // TalkUIController clears it, so the next line adds its own.
        talkUIController.onNext += () =>
        {
            talkUIController.StopSound();
            talkUIController.Hide();
            talkUIController.btnNext.gameObject.SetActive(false);
            m_index++;
            // Pressing next on the fourth line raises the index to 4, which hides the talk UI and
            // starts the level-complete routine.
            if (m_index == 4)
            {
                talkUIController.gameObject.SetActive(false);
                StartCoroutine(CoffeePageManager.Instance.ShowLevelComplete());
            }
            else
            {
                // Each following line runs as a new coroutine, which subscribes its own next
                // handler.
                StartCoroutine(StartStory());
            }
        };
    }
}
