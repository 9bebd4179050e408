using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CoffeeUIController : MonoBehaviour {
    public RectTransform btnHome;
    public RectTransform btnStore;
    public RectTransform btnMoregame;
    public RectTransform btnProgress;
    public RectTransform nextBtn;
    public RectTransform firstBar;
    public RectTransform secondBar;
    private RectTransform m_SecondContent;
    public RectTransform decoIcons;
    public RectTransform tableClothIcons;
    public RectTransform handTip;
    private Sequence m_HandTipQue;
    void Awake()
    {
        firstBar.gameObject.SetActive(false);
        m_SecondContent = secondBar.Find("ScrollBar/Viewport/Content") as RectTransform;
    }
    
    public void Init()
    {
    }

    public void UnlockToolsAndDecoras()
    {
        UnlockToolIcons(decoIcons);
        UnlockToolIcons(tableClothIcons);
    }

    private void UnlockToolIcons(Transform icons)
    {
        if (icons)
        {
          var tools =   icons.GetComponentsInChildren<ToolIconButton>(true);
          foreach (var tool in tools)
          {
              tool.Unlock(false);
          }

        }
    }
    public void UnlockLevels()
    {
       var tools = firstBar.GetComponentsInChildren<BaseTool>(true);
       foreach (var tool in tools)
       {
           if (tool.iapShopType == IapPopUp.IapShopType.Full_Level)
              tool.Unlock();
       }
    }

    public void HideHandTip ()
    {
        // Killing the looping sequence before hiding or restarting keeps more than one loop from
        // driving the hand.
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(false);
    }
    
    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
    {
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(true);
        handTip.GetComponentInChildren<Image>().color = new Color(1, 1, 1, 0);
        handTip.position = startPos;
        handTip.transform.SetAsLastSibling();
        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1, 0.2f));
        m_HandTipQue.Append( handTip.DOMove (endPos, during).SetEase (Ease.OutSine));
        m_HandTipQue.Append( handTip.GetComponentInChildren<Image>().DOFade(0, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        // Loops forever, so it has to be killed through HideHandTip or ShowHandTip.
        m_HandTipQue.SetLoops(-1, LoopType.Restart);
        m_HandTipQue.Play();
    }

    public IEnumerator ShowUI()
    {
        BlockLayer.Show("BlockLayer2");
        firstBar.gameObject.SetActive(true);
        // Child 0 is skipped and at most children 1 to 8 are moved; each one starts 200 units to
        // the left and slides back in after the bar arrives.
        for (int i = 1; i < firstBar.childCount && i < 9; ++i)
        {
            var child = firstBar.GetChild(i) as RectTransform;
            var pos = child.anchoredPosition;
            pos.x -= 200;
            child.anchoredPosition = pos;
        }
        yield return new WaitForSeconds(0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // The buttons cascade in only after the bar has settled at x 85.
        yield return firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return new WaitForSeconds(0.05f);
        for (int i = 1; i < firstBar.childCount && i < 9; ++i)
        {
            var child = firstBar .GetChild(i) as RectTransform;
            child.DOAnchorPosX(child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.1f);
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
        }
        
        // Input stays blocked from the start of the slide-in until the icons have cascaded in.
        BlockLayer.Remove();
        
        yield return new WaitForSeconds(0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        btnMoregame.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
        btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
        btnProgress.DOAnchorPosX(-88, 0.2f).SetEase(Ease.OutBack).SetDelay(0.5f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.5f);
    }

    public void HideFirstBar()
    {
        firstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        firstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InBack).OnComplete(()=> {
            firstBar.gameObject.SetActive(false);
        });
    }

    
    public void HideBtns()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        btnMoregame.transform.DOScale(Vector3.zero, 0.2f);
        btnHome.transform.DOScale(Vector3.zero, 0.2f);
    }

    public void HideProgress()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        btnProgress.transform.DOScale(Vector3.zero, 0.2f);
    }
    public void ShowChecklistPopup(Transform btn)
    {
        CheckListPopup.Show<CheckListPopup>("SpaCheckListPopup", btn);
    }
    public void ShowProgressChangeAnim()
    {
        btnProgress.DOKill(false);
        btnProgress.DOLocalRotate(new Vector3(0, 0, 360), 1, RotateMode.FastBeyond360).SetEase(Ease.InOutQuart).OnComplete(()=>
        {
            btnProgress.localRotation = Quaternion.identity;
        });
      
    }
    public void ShowSecondBar(RectTransform bar)
    {
        // Input stays blocked until the second bar finishes arriving. That is about 1.4 s: a 1 s
        // delay plus a 0.4 s slide.
        BlockLayer.Show("BlockLayer2");
        ClearSecondBarContent();
        firstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
        firstBar.DOAnchorPosX(-90, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(()=> {
            firstBar.gameObject.SetActive(false);
        });
        secondBar.gameObject.SetActive(true);

        bar.gameObject.SetActive(true);
        bar.SetParent(m_SecondContent);
        bar.localScale = Vector3.one;
        // The bar starts half its height above its final place and drops to y 0 at 1.4 s, once the
        // second bar has arrived.
        bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y * 0.5f);
        // The content height matches the single bar, so the scroll view only covers this group.
        m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x, bar.sizeDelta.y);
        m_SecondContent.anchoredPosition = Vector2.zero;
        
        secondBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 1f);
        secondBar.DOAnchorPosX(85, 0.4f).SetDelay(1f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            BlockLayer.Remove();
        });
        
        bar.DOKill(false);
        bar.DOAnchorPosY(0, 0.75f).SetDelay(1.4f).SetEase(Ease.InOutSine);
    }
    
    public void HideSecondBar()
    {
        // Input stays blocked until the first bar is back, after the 0.9 s delay plus the 0.4 s
        // slide.
        BlockLayer.Show("BlockLayer2");
        secondBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
        secondBar.DOAnchorPosX(-120, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(()=> {
            secondBar.gameObject.SetActive(false);
        });
        firstBar.gameObject.SetActive(true);
        firstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.9f);
        firstBar.DOAnchorPosX(85, 0.4f).SetDelay(0.9f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            BlockLayer.Remove();
            // The step is decided by whichever icon group ShowSecondBar last put at child 0 of the
            // content, so this check depends on ClearSecondBarContent leaving exactly one child
            // there.
            if (m_SecondContent.GetChild(0) == tableClothIcons)
            {
                // The STEP flag makes the reward and the completion check run once, even if the
                // player opens and closes the same bar again.
                if (!CoffeePageManager.Instance.STEP_1)
                {
                    CoffeePageManager.Instance.STEP_1 = true;
                    CoffeePageManager.Instance.quanpingParticle.Play();   
                    CoffeePageManager.Instance.CheckLevelComplete();  
                    AudioManager.Instance.PlaySoundEffect("UI/magic");
                }  
            }
            else if(m_SecondContent.GetChild(0) == decoIcons)
            {
                if (!CoffeePageManager.Instance.STEP_2)
                {
                    CoffeePageManager.Instance.STEP_2 = true;
                    CoffeePageManager.Instance.quanpingParticle.Play();   
                    CoffeePageManager.Instance.CheckLevelComplete();  
                    AudioManager.Instance.PlaySoundEffect("UI/magic");
                } 
            }
        });

    }
    
    /// <summary>
    /// Only child 0 is moved out. It is parked off screen under this controller and deactivated, so
    /// ShowSecondBar can later reparent it again.
    /// </summary>
    private void ClearSecondBarContent()
    {
        if (m_SecondContent.childCount > 0)
        {
            var child = m_SecondContent.GetChild(0) as RectTransform;
            child.SetParent(transform);
            child.anchoredPosition=new Vector2(2000,2000);
            child.gameObject.SetActive(false);
        }
    }
    
    public void ShowNextBtn()
    {
        // Slides the button in, then hides and shows it twice, 0.15 s apart, as a flash.
        var flashSeq = DOTween.Sequence();
        flashSeq.Append(nextBtn.DOAnchorPosY(-150, 0.2f).SetEase(Ease.OutBack));
        flashSeq.AppendCallback(() =>
        {
            nextBtn.gameObject.SetActive(false);
        });
        flashSeq.AppendInterval(0.15f);
        flashSeq.AppendCallback(() =>
        {
            nextBtn.gameObject.SetActive(true);
        });
        flashSeq.AppendInterval(0.15f);
        flashSeq.AppendCallback(() =>
        {
            nextBtn.gameObject.SetActive(false);
        });
        flashSeq.AppendInterval(0.15f);
        flashSeq.AppendCallback(() =>
        {
            nextBtn.gameObject.SetActive(true);
        });
        flashSeq.AppendInterval(0.15f);
        flashSeq.Play();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.1f);
    }

    public void OnClickNext()
    {
        // Touch scaling is turned off so the button can't be pressed again while it moves away and
        // the story starts.
        nextBtn.GetComponent<UITouchScale>().enabled = false;
        nextBtn.DOAnchorPosY(55, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
        HideProgress();
        HideFirstBar();
        StartCoroutine(CoffeePageManager.Instance.viewController.StartStory());
    }
    
}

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

    private string m_curCoffeeName;
    private Transform m_curCoffeeCol;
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
        // Dragging is paused while the tool tweens back, and the handler is removed before it is
        // added so it is attached only once.
        tool.SetDragEnable(false);
        tool.drager.BackPosition();
        tool.drager.OnTweenOverAction -= OnTool1Back;
        tool.drager.OnTweenOverAction += OnTool1Back;
        tool.SetDragEnable(true);
    }

    /// <summary>
    /// The handler removes itself, so the bar opens once for each drop.
    /// </summary>
    public void OnTool1Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool1Back;
        CoffeePageManager.Instance.uiController.ShowSecondBar(CoffeePageManager.Instance.uiController.tableClothIcons);

    }

    public void ChangeTableCloth(GameObject go)
    {
        // The picture index is the number after the last underscore in the icon name, plus one; an
        // icon named "x_2" loads "3.png". int.Parse throws if that part is not a number.
        var pic = int.Parse(go.name.Substring(go.name.LastIndexOf("_") + 1))+1;
        StartCoroutine(LoadSpriteAndReplace(string.Format("Level4/tablecloth/{0}.png", pic),tableCloth));
        GamePageManager.gamePageInstance.SetSounds(new[]{"lv1/perfect","lv1/amazing","lv1/stunning"});
        GamePageManager.gamePageInstance.PlayRandomSound();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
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
        GamePageManager.gamePageInstance.SetSounds(new[]{"lv1/perfect","lv1/amazing","lv1/stunning"});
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
        // Shrinks the cake and counts the step only the first time; later calls play just the
        // sparkle.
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
        // The target cup is kept here because Tool4Complete runs later, from the popup, and needs
        // it.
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
        // Counts every poured cup, so the step completes on the second pour; the collider and
        // arrow are destroyed below so the same cup cannot be served twice.
        if (!CoffeePageManager.Instance.STEP_4&&m_coffeeCount==2)
        {
            CoffeePageManager.Instance.STEP_4 = true;
            CoffeePageManager.Instance.quanpingParticle.Play();
            CoffeePageManager.Instance.CheckLevelComplete();
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
        // Any collider not named "c1" is treated as the second cup.
        if (m_curCoffeeName == "c1")
        {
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
        // Removing the collider and the arrow stops this cup from triggering the coffee tool
        // again.
        Destroy(m_curCoffeeCol.GetComponent<BoxCollider2D>());
        Destroy(m_curCoffeeCol.Find("Arraw").gameObject);
    }
    #endregion
    #region tool5

    public void OnHoverPhone(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        StartCoroutine(TakePhoto());
    }

    public IEnumerator TakePhoto()
    {
        serenaAnim.Play("1");
        katieAnim.Play("1");
        phoneArraw.gameObject.SetActive(false);
        yield return new WaitForSeconds(1.1f);
        ShotPopupCtr.Show<ShotPopupCtr>("ShotPopup2", glassLight.transform);
        glassLight.gameObject.SetActive(true);
        // The light flashes huge, then shrinks to 100 over 1 s before it is hidden.
        glassLight.DOScale(20000f, 0.5f);
        AudioManager.Instance.PlaySoundEffect("UI/button_camera");
        yield return new WaitForSeconds(0.2f);
        yield return glassLight.DOScale(100f, 1f).WaitForCompletion();         
        glassLight.gameObject.SetActive(false);
    }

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

    private string m_AmodelAnim;
    private string m_BmodelAnim;
    private string m_talkPath;
    private string m_talkVoPath;
    private int m_index = 0;

    private bool m_Atalk;
    public IEnumerator StartStory()
    {
        // Waiting one frame lets the previous line's hide finish before the next line is shown.
        yield return new WaitForEndOfFrame();
        switch (m_index)
        {
            case 0:
                m_AmodelAnim = "0";
                m_BmodelAnim = "katie4-1";
                m_talkPath = "Do you really like Nate?";
                m_talkVoPath = "Level4/katie4-1";
                m_Atalk = false;
                break;
            case 1:
                m_AmodelAnim= "serena4-1";
                m_BmodelAnim = "0";
                m_talkPath = "I am not sure.";
                m_talkVoPath = "Level4/serena4-1";
                m_Atalk = true;
                break;
            case 2:
                m_AmodelAnim = "0";
                m_BmodelAnim = "katie4-2";
                m_talkPath = "So, are you dating him, like boyfriend and girlfriend?";
                m_talkVoPath = "Level4/katie4-2";
                m_Atalk = false;
                break;
            case 3:
                m_AmodelAnim= "serena4-2";
                m_BmodelAnim = "0";
                m_talkPath = "No, actually, my initial intention was to use Nate to get back at Regina.";
                m_talkVoPath = "Level4/serena4-2";
                m_Atalk = true;
                break;
        }
        talkUIController.gameObject.SetActive(true);
        if (m_Atalk)
        {
            talkUIController.ShowLeft(m_talkPath, m_talkVoPath, false);
        }  
        else
        {
            talkUIController.ShowRight(m_talkPath, m_talkVoPath, true);
        }
        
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
            // Four dialogue lines, indexes 0 to 3; after the last one the talk panel is hidden and
            // the level-complete sequence starts.
            if (m_index == 4)
            {
                talkUIController.gameObject.SetActive(false);
                StartCoroutine(CoffeePageManager.Instance.ShowLevelComplete());
            }
            else
            {
                StartCoroutine(StartStory());
            }
        };
    }
}
