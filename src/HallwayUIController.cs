/*
 * Animates the hallway screen's UI with DOTween. A first bar slides in and staggers its entries,
 * the top buttons drop in, and a second bar shows one content panel at a time by reparenting it
 * into a scroll content. ShowUI is a coroutine for the caller to run. ShowSecondBar and
 * HideSecondBar swap the two bars on a fixed timeline, so one leaves before the other arrives.
 * Each transition calls BlockLayer.Show at its start and BlockLayer.Remove when it finishes, and
 * the hand tip runs as one looping sequence kept in m_HandTipQue.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HallwayUIController : MonoBehaviour
{
    public RectTransform btnHome;
    public RectTransform btnStore;
    public RectTransform btnMoregame;
    public RectTransform btnProgress;
    public RectTransform nextBtn;

    public RectTransform phone;
    public RectTransform firstBar;
    public RectTransform secondBar;
    /// <summary>
    /// Scroll content inside secondBar, looked up by path in Awake. Its child 0 is the panel that
    /// is currently or was last shown.
    /// </summary>
    RectTransform m_SecondContent;
    public RectTransform lockerIcons;
    public RectTransform handTip;

    Sequence m_HandTipQue;

    void Awake()
    {
        // Kept hidden until ShowUI or HideSecondBar activates it.
        firstBar.gameObject.SetActive(false);
        m_SecondContent = secondBar.Find("ScrollBar/Viewport/Content") as RectTransform;
    }

    public void Init()
    {
    }

    public void UnlockToolsAndDecoras()
    {
        UnlockToolIcons(lockerIcons);
    }

    void UnlockToolIcons(Transform icons)
    {
        if (icons)
        {
            // Passing true includes inactive children, so icons in hidden panels are unlocked as
            // well.
            foreach (ToolIconButton icon in icons.GetComponentsInChildren<ToolIconButton>(true))
                icon.Unlock(false);
        }
    }

    public void UnlockLevels()
    {
        foreach (BaseTool item in firstBar.GetComponentsInChildren<BaseTool>(true))
        {
            // Only entries whose shop type is Full_Level are unlocked; all others keep their
            // state.
            if (item.iapShopType == IapPopUp.IapShopType.Full_Level)
                item.Unlock();
        }
    }

    public void HideHandTip()
    {
        m_HandTipQue.Kill();
        handTip.gameObject.SetActive(false);
    }

    /// <summary>
    /// One loop is a 0.2 s fade in, a move of length `during`, a 0.2 s fade out and a 0.2 s pause.
    /// For during = 1 that is 1.6 s. The loop repeats without end until HideHandTip or another
    /// ShowHandTip kills it.
    /// </summary>
    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
    {
        m_HandTipQue.Kill();

        handTip.gameObject.SetActive(true);
        // Resets a fade left halfway by a killed sequence to clear white, so the hand fades in.
        handTip.GetComponentInChildren<Image>().color = new Color(1, 1, 1, 0);
        handTip.position = startPos;
        // Moving it to last sibling draws the hand above its siblings.
        handTip.transform.SetAsLastSibling();

        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1, 0.2f));
        m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        m_HandTipQue.SetLoops(-1, LoopType.Restart);
        m_HandTipQue.Play();
    }

    //p:FirstBar
    public IEnumerator ShowUI()
    {
        BlockLayer.Show("BlockLayer2");

        firstBar.gameObject.SetActive(true);

        // Child 0 is skipped and at most children 1 to 8 are moved. Each is shifted 200 left, and
        // the loop at 103 adds the 200 back, so every entry ends where it started.
        for (int i = 1; i < firstBar.childCount && i < 9; i++)
        {
            var child = firstBar.GetChild(i) as RectTransform;

            Vector2 pos = child.anchoredPosition;
            pos.x -= 200;
            child.anchoredPosition = pos;
        }

        yield return new WaitForSeconds(0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // Waits until the slide finishes. An x of 85 is the shown position and -90 is the hidden
        // one used by HideFirstBar.
        yield return firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();

        yield return new WaitForSeconds(0.05f);
        for (int i = 1; i < firstBar.childCount && i < 9; i++)
        {
            var child = firstBar.GetChild(i) as RectTransform;

            // Children slide back one after another, 0.1 s apart, each with a click sound.
            child.DOAnchorPosX(child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);

            yield return new WaitForSeconds(0.1f);
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
        }

        // Input is unblocked before the top buttons animate, so their tweens run while the player
        // can already touch the screen.
        BlockLayer.Remove();

        //p: btns
        yield return new WaitForSeconds(0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // The buttons are staggered at 0, 0.1 and 0.5 s, and each sound delay matches its button.
        btnMoregame.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
        btnHome.DOAnchorPosY(-60, 0.2f).SetDelay(0.1f).SetEase(Ease.OutBack);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", delay: 0.2f);

        btnProgress.DOAnchorPosX(-88, 0.2f).SetDelay(0.5f).SetEase(Ease.OutBack);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", delay: 0.5f);
    }

    public void HideFirstBar()
    {
        // Stops an unfinished slide-in so both tweens do not drive anchoredPosition.x at once.
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        firstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InBack).OnComplete(delegate ()
         {
             firstBar.gameObject.SetActive(false);
         });
    }

    public void HideBtns()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        btnMoregame.DOScale(Vector3.zero, 0.2f);
        btnHome.DOScale(Vector3.zero, 0.2f);
    }

    public void HideProgress()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        btnProgress.DOScale(Vector3.zero, 0.2f);
    }

    public void ShowChecklistPopup(Transform btn)
    {
        BasePopUp.Show<CheckListPopup>("SpaCheckListPopup", btn);
    }

    public void ShowProgressChangeAnim()
    {
        btnProgress.DOKill();
        // Spins one full turn, then sets the rotation to identity so the end state is exactly
        // upright.
        btnProgress.DOLocalRotate(new Vector3(0, 0, 360), 1, RotateMode.FastBeyond360).SetEase(Ease.InOutQuart).OnComplete(() => { btnProgress.localRotation = Quaternion.identity; });
    }

    //p:SecondBar
    public void ShowSecondBar(RectTransform bar)
    {
        // Timeline: the first bar leaves from 0.4 to 0.8 s, the second bar enters from 1.0 to 1.4
        // s, and input unblocks at 1.4 s. The panel then drops into place over 0.75 s.
        BlockLayer.Show("BlockLayer2");
        // Clearing first moves the previous panel out, so `bar` becomes child 0 of the content.
        ClearSecondBarContent();
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", delay: 0.4f);
        firstBar.DOAnchorPosX(-90, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(delegate ()
        {
            firstBar.gameObject.SetActive(false);
        });

        secondBar.gameObject.SetActive(true);
        bar.gameObject.SetActive(true);

        bar.SetParent(m_SecondContent);
        bar.localScale = Vector3.one;
        bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y * 0.5f);
        // Content height is set to the panel's height.
        m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x, bar.sizeDelta.y);
        m_SecondContent.anchoredPosition = Vector2.zero;

        secondBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", delay: 1);
        secondBar.DOAnchorPosX(85, 0.4f).SetDelay(1).SetEase(Ease.OutBack).OnComplete(delegate ()
        {
            BlockLayer.Remove();
        });

        bar.DOKill();
        bar.DOAnchorPosY(0, 0.75f).SetDelay(1.4f).SetEase(Ease.InOutSine);
    }

    public void HideSecondBar()
    {
        BlockLayer.Show("BlockLayer2");

        secondBar.DOKill();

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", delay: 0.4f);
        // The second bar hides at x -120 by 0.8 s. The first bar returns from 0.9 s.
        secondBar.DOAnchorPosX(-120, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(delegate ()
        {
            secondBar.gameObject.SetActive(false);
        });

        firstBar.gameObject.SetActive(true);

        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", delay: 0.9f);
        firstBar.DOAnchorPosX(85, 0.4f).SetDelay(0.9f).SetEase(Ease.OutBack).OnComplete(delegate ()
        {
            BlockLayer.Remove();

            // The shown panel stays in the content after hiding, so child 0 still names it.
            // Closing the locker panel triggers the STEP_1 celebration, and the flag limits it to
            // one time.
            if (m_SecondContent.GetChild(0) == lockerIcons && !HallwayPageManager.Instance.STEP_1)
            {
                HallwayPageManager.Instance.STEP_1 = true;
                HallwayPageManager.Instance.quanpingParticle.Play();
                HallwayPageManager.Instance.CheckLevelComplete(true);
                AudioManager.Instance.PlaySoundEffect("UI/magic");
            }
        });
    }

    void ClearSecondBarContent()
    {
        if (m_SecondContent.childCount > 0)
        {
            var bar = m_SecondContent.GetChild(0) as RectTransform;
            // The old panel is parked under this controller, off screen and inactive, so a later
            // ShowSecondBar can reparent it again.
            bar.SetParent(transform);
            bar.anchoredPosition = new Vector2(2000, 2000);
            bar.gameObject.SetActive(false);
        }
    }

    //p: nextBtn
    public void ShowNextBtn()
    {
        // Slides the button down, then blinks it off, on, off, on at 0.15 s steps, ending visible.
        // The whole sequence takes 0.8 s.
        Sequence s = DOTween.Sequence();
        s.Append(nextBtn.DOAnchorPosY(-150, 0.2f).SetEase(Ease.OutBack));
        s.AppendCallback(() => { nextBtn.gameObject.SetActive(false); });
        s.AppendInterval(0.15f);
        s.AppendCallback(() => { nextBtn.gameObject.SetActive(true); });
        s.AppendInterval(0.15f);
        s.AppendCallback(() => { nextBtn.gameObject.SetActive(false); });
        s.AppendInterval(0.15f);
        s.AppendCallback(() => { nextBtn.gameObject.SetActive(true); });
        s.AppendInterval(0.15f);
        s.Play();

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", delay: 0.1f);
    }

    public void OnClickNext()
    {
        nextBtn.GetComponent<UITouchScale>().enabled = false;
        // Moves the button up to y 55, the reverse of the -150 used in ShowNextBtn.
        nextBtn.DOAnchorPosY(55, 0.2f).SetDelay(0.1f).SetEase(Ease.OutBack);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", delay: 0.2f);

        HideFirstBar();
        HideProgress();
        // The coroutine runs on this component, so it stops if this object is deactivated.
        StartCoroutine(HallwayPageManager.Instance.viewController.ShowPhone());
    }
}
