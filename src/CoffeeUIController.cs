/*
 * Drives the coffee page's tool bars, corner buttons, next button and a looping hand hint, mostly
 * through DOTween slides. ShowUI slides the first bar in and then the corner buttons.
 * ShowSecondBar swaps the first bar out for one icon bar placed in the second bar's scroll
 * content. HideSecondBar reverses that and reads which bar was open to mark a page step done. Most
 * multi-step transitions show a block layer at the start and remove it from a tween callback or a
 * later coroutine step. The next button and OnClickNext hand control to the page's story.
 */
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
    /// <summary>
    /// Scroll content inside secondBar. It holds the currently shown icon bar as child 0, which
    /// HideSecondBar reads to decide which step finished.
    /// </summary>
    private RectTransform m_SecondContent;
    public RectTransform decoIcons;
    public RectTransform tableClothIcons;
    public RectTransform handTip;
    /// <summary>
    /// Kept so each ShowHandTip or HideHandTip can kill the previous looping sequence before
    /// starting or hiding.
    /// </summary>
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
          // Passing true includes inactive children, so icons inside hidden bars are unlocked too.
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
           // Only tools whose shop type is Full_Level are unlocked; all others keep their state.
           if (tool.iapShopType == IapPopUp.IapShopType.Full_Level)
              tool.Unlock();
       }
    }

    public void HideHandTip ()
    {
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(false);
    }
    
    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
    {
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(true);
        // Alpha starts at 0 so the first step fades in from invisible. SetAsLastSibling draws the
        // hint above its siblings.
        handTip.GetComponentInChildren<Image>().color = new Color(1, 1, 1, 0);
        handTip.position = startPos;
        handTip.transform.SetAsLastSibling();
        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1, 0.2f));
        // One cycle lasts 0.2 + during + 0.2 + 0.2 s; with during = 1 that is 1.6 s. Each restart
        // jumps back to startPos and loops until killed.
        m_HandTipQue.Append( handTip.DOMove (endPos, during).SetEase (Ease.OutSine));
        m_HandTipQue.Append( handTip.GetComponentInChildren<Image>().DOFade(0, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        m_HandTipQue.SetLoops(-1, LoopType.Restart);
        m_HandTipQue.Play();
    }

    public IEnumerator ShowUI()
    {
        BlockLayer.Show("BlockLayer2");
        firstBar.gameObject.SetActive(true);
        // Children 1 to 8 at most are pushed 200 left so they can slide back in one by one; child
        // 0 is left alone.
        for (int i = 1; i < firstBar.childCount && i < 9; ++i)
        {
            var child = firstBar.GetChild(i) as RectTransform;
            var pos = child.anchoredPosition;
            pos.x -= 200;
            child.anchoredPosition = pos;
        }
        yield return new WaitForSeconds(0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // The coroutine waits until the bar has reached x = 85 before revealing the children.
        yield return firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return new WaitForSeconds(0.05f);
        for (int i = 1; i < firstBar.childCount && i < 9; ++i)
        {
            var child = firstBar .GetChild(i) as RectTransform;
            // Each child returns to its original x, staggered 0.1 s apart with a click sound.
            child.DOAnchorPosX(child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.1f);
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
        }
        
        // Input is unblocked once the bar is filled; the button slides that follow run without a
        // block.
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
        // FastBeyond360 makes a full turn. Resetting to identity on completion lets the next call
        // spin from zero again.
        btnProgress.DOLocalRotate(new Vector3(0, 0, 360), 1, RotateMode.FastBeyond360).SetEase(Ease.InOutQuart).OnComplete(()=>
        {
            btnProgress.localRotation = Quaternion.identity;
        });
      
    }
    /// <summary>
    /// Timeline: the first bar slides out from 0.4 to 0.8 s, the second bar slides in from 1.0 to
    /// 1.4 s and then unblocks input, and the icon bar drops into place from 1.4 to 2.15 s.
    /// </summary>
    public void ShowSecondBar(RectTransform bar)
    {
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
        // The bar starts raised by half its height (height 400 gives y = 200) and later tweens
        // down to 0.
        bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y * 0.5f);
        // The content height is matched to the bar so the scroll range fits it, and the scroll
        // position is reset to the top.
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
    
    /// <summary>
    /// Mirrors ShowSecondBar: the second bar leaves from 0.4 to 0.8 s, the first returns from 0.9
    /// to 1.3 s, and then input is unblocked.
    /// </summary>
    public void HideSecondBar()
    {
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
            // The shown bar stays in the content until the next ShowSecondBar, so child 0 still
            // identifies it here. Closing the table cloth bar or the deco bar marks its step only
            // the first time, plays the full-screen particle and rechecks completion.
            if (m_SecondContent.GetChild(0) == tableClothIcons)
            {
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
    
    private void ClearSecondBarContent()
    {
        if (m_SecondContent.childCount > 0)
        {
            var child = m_SecondContent.GetChild(0) as RectTransform;
            // Only child 0 is moved out, reparented under this controller, parked at 2000,2000 and
            // deactivated so it can be shown again later.
            child.SetParent(transform);
            child.anchoredPosition=new Vector2(2000,2000);
            child.gameObject.SetActive(false);
        }
    }
    
    public void ShowNextBtn()
    {
        // Slides the button down to -150, then blinks it off and on twice at 0.15 s steps, ending
        // visible.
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
        // Disabling the touch script stops repeat clicks while the button slides back up out of
        // view.
        nextBtn.GetComponent<UITouchScale>().enabled = false;
        nextBtn.DOAnchorPosY(55, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
        HideProgress();
        HideFirstBar();
        // The story coroutine runs on this controller, so it stops if this object is disabled or
        // destroyed.
        StartCoroutine(CoffeePageManager.Instance.viewController.StartStory());
    }
    
}
