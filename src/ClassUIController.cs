/*
 * Plays the DOTween entry and exit animations for a level's UI. ShowUI is a coroutine that slides
 * firstBar in and pops out its children one by one, with a block layer stopping input meanwhile.
 * It then drops the top buttons and slides in btnProgress. ShowHandTip runs a looping hand hint
 * held in m_HandTipQue, and both HideHandTip and each new ShowHandTip kill that loop first.
 * OnClickNext ends the intro: it lifts nextBtn, hides the progress button and the bar, and starts
 * ClassPagemanager's story coroutine.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ClassUIController : MonoBehaviour {
    public RectTransform btnHome;
    public RectTransform btnStore;
    public RectTransform btnMoregame;
    public RectTransform btnProgress;
    public RectTransform nextBtn;
    public RectTransform firstBar;
    public RectTransform handTip;
    private Sequence m_HandTipQue = null;

    private void Awake()
    {
        // The bar starts hidden so that ShowUI can reveal it with its slide-in.
        firstBar.gameObject.SetActive(false);
    }

    public void Init()
    {
        
    }

    public void UnlockLevels()
    {
        // Passing true includes inactive children, so tools under the bar are unlocked even while
        // the bar is still hidden.
        var tools = firstBar.GetComponentsInChildren<BaseTool>(true);
        foreach (var tool in tools)
        {
            if (tool.iapShopType == IapPopUp.IapShopType.Full_Level)
            {
                tool.Unlock();
            }
        }
    }

    public void HideHandTip()
    {
        // Kill(false) stops the loop without jumping it to its end, so the hand is hidden wherever
        // it was.
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(false);
    }

    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
    {
        // An earlier loop is stopped first so two sequences never move the same hand.
        m_HandTipQue.Kill(false);

        handTip.gameObject.SetActive(true);

        // The colour is reset to clear white, whatever the last fade of a killed loop left it at, so
        // the hand fades in.
        handTip.GetComponentInChildren<Image>().color = new Color(1, 1, 1, 0);
        handTip.position = startPos;

        // As the last sibling, the hand draws above the other UI under the same parent.
        handTip.transform.SetAsLastSibling();
        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1f, 0.2f));
        m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        // -1 loops forever. Each pass is a 0.2s fade-in, the move over `during`, a 0.2s fade-out
        // and a 0.2s pause, so during = 1 gives 1.6s per pass.
        m_HandTipQue.SetLoops(-1, LoopType.Restart);
        m_HandTipQue.Play();
    }


    public IEnumerator ShowUI()
    {
        BlockLayer.Show("BlockLayer2");
        firstBar.gameObject.SetActive(true);
        // Only children 1 to 8 are pushed 200 left, and child 0 is skipped. With 5 children,
        // indices 1 to 4 move.
        for (int i = 1; i < firstBar.childCount && i < 9; i++)
        {
            var child = firstBar.GetChild(i) as RectTransform;
            var pos = child.anchoredPosition;
            pos.x -= 200;
            child.anchoredPosition = pos;
        }
        yield return new WaitForSeconds(0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // The children only pop out after the bar has finished sliding to x = 85.
        yield return firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return new WaitForSeconds(0.05f);
        for (int i = 1; i < firstBar.childCount && i < 9; i++)
        {
            var child = firstBar.GetChild(i) as RectTransform;
            // Each child tweens +200 back to where it started. The 0.1s wait staggers them, so
            // eight children take about 0.8s.
            child.DOAnchorPosX(child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.1f);
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
        }
        // Input is unblocked before the top buttons drop in.
        BlockLayer.Remove();
        yield return new WaitForSeconds(0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");

        // The buttons start at 0s (more games), 0.1s (home) and 0.5s (progress), and each sound
        // delay matches.
        btnMoregame.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
        btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",delay:0.2f);

        btnProgress.DOAnchorPosX(-88, 0.2f).SetEase(Ease.OutBack).SetDelay(0.5f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", delay: 0.5f);
    }

    public void HideFirstBar()
    {
        // Any running bar tween, such as ShowUI's slide, is killed so it cannot fight the exit
        // slide.
        firstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // The bar is deactivated only once the slide completes, so the exit stays visible.
        firstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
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

    public void ShowProgressChangeAnim() {
        // An earlier spin is killed first. FastBeyond360 makes 360° a full turn rather than no
        // turn, and the rotation is reset to identity when it ends.
        btnProgress.DOKill (false);
        btnProgress.DOLocalRotate (new Vector3 (0, 0, 360), 1F, RotateMode.FastBeyond360).SetEase (Ease.InOutQuart).OnComplete (delegate {
            btnProgress.localRotation=Quaternion.identity;
        });
    }

    /// <summary>
    /// 引导下滑
    /// </summary>
    public void ShowNextBtn()
    {
        // The button drops to y = -150, then blinks off, on, off and on 0.15s apart, ending
        // visible. The whole sequence takes 0.8s.
        Sequence seq = DOTween.Sequence();
        seq.Append(nextBtn.DOAnchorPosY(-150, 0.2f).SetEase(Ease.OutBack));
        seq.AppendCallback(() =>
        {
            nextBtn.gameObject.SetActive(false);
        });
        seq.AppendInterval(0.15f);
        seq.AppendCallback(()=> {
            nextBtn.gameObject.SetActive(true);
        });
        seq.AppendInterval(0.15f);
        seq.AppendCallback(() => {
            nextBtn.gameObject.SetActive(false);
        });
        seq.AppendInterval(0.15f);
        seq.AppendCallback(()=> {
            nextBtn.gameObject.SetActive(true);
        });
        seq.AppendInterval(0.15f);
        seq.Play();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", delay:0.1F);
    }

    public void OnClickNext()
    {
        nextBtn.GetComponent<UITouchScale>().enabled = false;
        nextBtn.DOAnchorPosY(55, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", delay: 0.2f);
        HideProgress();
        HideFirstBar();
        // The story coroutine runs on this component, so it stops if this object is disabled or
        // destroyed.
        StartCoroutine(ClassPagemanager.Instance.StartStory());
    }
}
