/*
 * Drives the dress-up screen's toolbars and buttons with DOTween tweens. Awake hides the first bar
 * and caches the second bar's scroll content. ShowUI then slides the first bar in, and
 * ShowSecondBar and HideSecondBar swap it for the second bar, which holds one tool panel at a
 * time. BlockLayer is shown at the start of each bar transition and removed once the incoming bar
 * has settled. After the fourth return from the second bar, if DressupPageManager's STEP_3 is
 * still unset, HideSecondBar sets it and runs the level-complete check. The looping hand tip lives
 * in one field, so each show or hide kills the previous loop.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DressupUIController : MonoBehaviour
{
    public RectTransform btnHome;
    public RectTransform btnStore;
    public RectTransform btnMoregame;
    public RectTransform btnProgress;
    public RectTransform nextBtn;
    public RectTransform firstBar;
    public RectTransform secondBar;
    /// <summary>
    /// Found in Awake, so ShowSecondBar and ClearSecondBarContent depend on Awake having run first.
    /// </summary>
    RectTransform m_SecondContent;
    public RectTransform kTopIcons;
    public RectTransform kBottomIcons;
    public RectTransform sTopIcons;
    public RectTransform sBottomIcons;
    public RectTransform handTip;
    Sequence m_HandTipQue;
    /// <summary>
    /// Counts finished HideSecondBar transitions, is compared against 4, and is not reset anywhere
    /// in this class.
    /// </summary>
    private int m_clothCount=0;
    private void Awake()
    {
        firstBar.gameObject.SetActive(false);
        m_SecondContent = secondBar.Find("ScrollBar/Viewport/Content") as RectTransform;
    }

    public void Init()
    {

    }

    public void UnlockLevels()
    {
        // Passing true includes inactive children, which is needed because firstBar stays inactive
        // until ShowUI runs.
        var tools = firstBar.GetComponentsInChildren<BaseTool>(true);

        foreach(var tool in tools)
        {
            if (tool.iapShopType == IapPopUp.IapShopType.Full_Level)
            {
                tool.Unlock();
            }
        }
    }
    public void HideHandTip()
    {
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(false);
    }
    public void ShowHandTip(Vector3 startPos, Vector3 endPos,float during)
    {
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(true);
        // The image is reset to clear white, as a killed loop may have left it mid-fade, so the hand
        // fades in.
        handTip.GetComponentInChildren<Image>().color = new Color(1, 1, 1, 0);
        handTip.position = startPos;
        // Moving the tip to the end of its parent's child list draws it above its siblings.
        handTip.transform.SetAsLastSibling();

        // One cycle is a 0.2s fade-in, the move over `during`, a 0.2s fade-out and a 0.2s pause;
        // with during = 1 a cycle takes 1.6s, repeating until killed.
        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1, 0.2f));
        m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        m_HandTipQue.SetLoops(-1);
        m_HandTipQue.Play();
    }

  public  IEnumerator ShowUI()
    {
        BlockLayer.Show("BlockLayer2");
        firstBar.gameObject.SetActive(true);

        // Children at index 1 to 8 are shifted 200 left, and child 0 is skipped. The loop below
        // slides each one back, so a child at x = 50 starts at -150 and returns to 50.
        for(int i=1;i<firstBar.childCount&&i<9;i++)
        {
            var child = firstBar.GetChild(i)as RectTransform;
            var pos = child.anchoredPosition;
            pos.x -= 200;
            child.anchoredPosition = pos;
        }

        yield return new WaitForSeconds(0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // The coroutine does not continue until the bar has reached x = 85.
        yield return firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();

        yield return new WaitForSeconds(0.05f);

        for (int i = 1; i < firstBar.childCount&&i<9; i++)
        {
            var child = firstBar.GetChild(i) as RectTransform;
            child.DOAnchorPosX(child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
            // Each child starts 0.1s after the previous one, so eight children spread their slides
            // over about 0.8s plus the last 0.25s tween.
            yield return new WaitForSeconds(0.1f);
            AudioManager.Instance.PlaySoundEffect("UI/button_common");

        }

        // The block is lifted before the corner buttons below have animated in.
        BlockLayer.Remove();

        yield return new WaitForSeconds(0.25f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // The buttons arrive staggered: Moregame at once, Home after 0.1s and Progress after 0.5s.
        btnMoregame.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
        btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
        btnProgress.DOAnchorPosX(-88, 0.2f).SetEase(Ease.OutBack).SetDelay(0.5f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.5f);
    }

   public  void HideFirstBar()
    {
        // Killing a running slide-in keeps it from fighting the slide-out.
        firstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");

        firstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            firstBar.gameObject.SetActive(false);
        });
    }
   public  void HideBtns()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        btnProgress.DOScale(Vector3.zero,0.2f);
        btnMoregame.DOScale(Vector3.zero, 0.2f);
        btnHome.DOScale(Vector3.zero, 0.2f);
    }

    public void ShowChecklistPopup(Transform btn)
    {
        BasePopUp.Show<CheckListPopup>("SpaCheckListPopup", btn);
    }

    public void ShowProgressChangeAnim()
    {
        btnProgress.DOKill(false);

        // FastBeyond360 makes a 360 target a full turn rather than no movement, and OnComplete
        // snaps back to identity so repeated spins start from upright.
        btnProgress.DOLocalRotate(new Vector3(0, 0, 360), 1f, RotateMode.FastBeyond360).SetEase(Ease.InOutQuart).OnComplete(() =>
          {
              btnProgress.localRotation = Quaternion.identity;
          });
    }
    public void ShowSecondBar(RectTransform bar)
    {
        BlockLayer.Show("BlockLayer2");
        // The previous panel is parked before the new one is parented, so the content normally
        // holds only the newest panel.
        ClearSecondBarContent();

        firstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,0.4f);
        // First bar leaves from 0.4s to 0.8s, the second bar enters from 1.0s to 1.4s and then
        // removes the block, and the panel scrolls into place from 1.4s to 2.15s.
        firstBar.DOAnchorPosX(-90, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            firstBar.gameObject.SetActive(false);
        });

        secondBar.gameObject.SetActive(true);
        bar.gameObject.SetActive(true);

        bar.SetParent(m_SecondContent);
        bar.localScale = Vector3.one;
        // The panel starts half its height higher, for example y = 300 for a height of 600, and
        // tweens to 0. The content height is then matched to it.
        bar.anchoredPosition = new Vector2(0, (bar.sizeDelta.y) * 0.5f);
        m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x, bar.sizeDelta.y);

        m_SecondContent.anchoredPosition = Vector2.zero;
        secondBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,1f);
        secondBar.DOAnchorPosX(85, 0.4f).SetDelay(1).SetEase(Ease.OutBack).OnComplete(() =>
        {
            BlockLayer.Remove();
        });

        bar.DOKill(false);
        bar.DOAnchorPosY(0, 0.75f).SetDelay(1.4f).SetEase(Ease.InOutSine);
    }
    public void HideSecondBar()
    {
        BlockLayer.Show("BlockLayer2");
        secondBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1,0.4f);
        // Second bar leaves from 0.4s to 0.8s, the first bar is reactivated at once and slides in
        // from 0.9s to 1.3s, and the block is removed only then.
        secondBar.DOAnchorPosX(-120,0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            secondBar.gameObject.SetActive(false);
        });
       firstBar.gameObject.SetActive(true);
        firstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1,0.9f);
        firstBar.DOAnchorPosX(85,0.4f).SetDelay(0.9f).SetEase(Ease.OutBack).OnComplete(()=>
        {
            BlockLayer.Remove();

            m_clothCount++;

            // The check is for exactly 4, and setting STEP_3 stops it from firing again.
            if (!DressupPageManager.Instance.STEP_3&&m_clothCount == 4)
            {
                DressupPageManager.Instance.quanpingParticle.Play();
                DressupPageManager.Instance.STEP_3 = true;
                DressupPageManager.Instance.CheckLevelComplete(true);
                AudioManager.Instance.PlaySoundEffect("UI/magic");
            }
        });
    }

    private void ClearSecondBarContent()
    {
        if (m_SecondContent.childCount > 0)
        {
            var content = m_SecondContent.GetChild(0) as RectTransform;
            content.SetParent(transform);
            // The panel is kept under this controller, far off-screen and inactive, so it can be
            // shown again later.
            content.anchoredPosition = new Vector2(2000, 2000);
            content.gameObject.SetActive(false);
        }

    }
    public void ShowNextBtn()
    {
        // The button drops to y = -150 over 0.2s, then blinks off, on, off, on at 0.15s steps,
        // ending visible after about 0.8s.
        var sq = DOTween.Sequence();
        sq.Append(nextBtn.DOAnchorPosY(-150, 0.2f).SetEase(Ease.OutBack));
        sq.AppendCallback(()=>
        {
            nextBtn.gameObject.SetActive(false);
        });
        sq.AppendInterval(0.15f);

        sq.AppendCallback(()=>
        {
            nextBtn.gameObject.SetActive(true);
        });

        sq.AppendInterval(0.15f);

        sq.AppendCallback(() =>
        {
            nextBtn.gameObject.SetActive(false);
        });
        sq.AppendInterval(0.15f);

        sq.AppendCallback(() =>
        {
            nextBtn.gameObject.SetActive(true);
        });
        sq.AppendInterval(0.15f);

        sq.Play();

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,0.1f);
    }
    public void OnClickNext()
    {
        nextBtn.GetComponent<UITouchScale>().enabled = false;
        nextBtn.DOAnchorPosY(55, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
        HideFirstBar();

        // The coroutine runs on this component, so it stops if this GameObject is deactivated or
        // destroyed.
        StartCoroutine(DressupPageManager.Instance.ShowLevelComplete());
    }
}
