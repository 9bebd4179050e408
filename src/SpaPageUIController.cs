/*
 * Animates the spa page's UI: a bar of tool buttons that slides in on ShowUI and out on
 * HideFirstBar, corner buttons that drop in or scale away, a looping hand hint, and a spin on the
 * progress button. Awake leaves the bar inactive, so it stays hidden until ShowUI runs.
 * UnlockLevels unlocks the bar's full-level tools. Tool1ShowAnim and Tool1Back manage a one-shot
 * subscription on a drag component's event.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class SpaPageUIController : MonoBehaviour
{
    public RectTransform btnHome;
    public RectTransform btnStore;
    public RectTransform btnMoregame;
    public RectTransform btnProgress;
    public RectTransform firstBar;
    public RectTransform handTip;
    /// <summary>
    /// Current looping hand-tip sequence; it is killed before each new show and on hide, so only
    /// one loops at a time.
    /// </summary>
    Sequence m_HandTipQue;

    void Awake ()
    {
        firstBar.gameObject.SetActive (false);
    }

    public void Init ()
    {

    }

    #region 
    public  void UnlockLevels ()
    {
        // Passing true includes inactive children, so tools are unlocked even while the bar is
        // hidden.
        foreach (BaseTool item in firstBar.GetComponentsInChildren<BaseTool>(true))
        {
            if (item.iapShopType == IapPopUp.IapShopType.Full_Level)
                item.Unlock ();
        }
    }


    #endregion
    #region hand tip
    public void HideHandTip ()
    {
        m_HandTipQue.Kill ();
        handTip.gameObject.SetActive(false);
    }
    public void ShowHandTip (Vector3 startPos, Vector3 endPos, float during)
    {
        m_HandTipQue.Kill ();
        handTip.gameObject.SetActive (true);
        handTip.GetComponentInChildren<Image> ().color = new Color (1, 1, 1, 0);
        handTip.position = startPos;
        handTip.transform.SetAsLastSibling ();
        m_HandTipQue = DOTween.Sequence ();
        // The colour is set to clear white first so that the fade-in to 1 starts from nothing on
        // every show.
        m_HandTipQue.Append (handTip.GetComponentInChildren<Image> ().DOFade (1f, 0.2f));
        // Fade in 0.2 s, move to endPos over during, fade out 0.2 s, then pause 0.2 s.
        // SetLoops(-1) repeats this forever; with during = 1 each loop takes 1.6 s and restarts
        // from startPos.
        m_HandTipQue.Append (handTip.DOMove (endPos, during).SetEase (Ease.OutSine));
        m_HandTipQue.Append (handTip.GetComponentInChildren<Image> ().DOFade (0f, 0.2f));
        m_HandTipQue.AppendInterval (0.2f);
        m_HandTipQue.SetLoops (-1);
        m_HandTipQue.Play ();
    }
    #endregion
    #region  first ui
    public IEnumerator ShowUI ()
    {
        BlockLayer.Show ("BlockLayer2");
        firstBar.gameObject.SetActive (true);
        // Children 1 to 6 are shifted 200 left before the bar slides in. Child 0 is skipped, and
        // the i >= 7 check caps the loop if the bar has more children.
        for (int i = 1; i < firstBar.childCount; i++)
        {
            if (i >= 7)
                break;
            RectTransform child = firstBar.GetChild (i) as RectTransform;
            Vector2 pos = child.anchoredPosition;
            pos.x -= 200f;
            child.anchoredPosition = pos;
        }
        yield return new WaitForSeconds (0.4f);
        AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing");
        yield return firstBar.DOAnchorPosX (85f, 0.4f).SetEase (Ease.OutBack).WaitForCompletion ();
        yield return new WaitForSeconds (0.05f);
        // Same index range; each child slides 200 back to its original x, staggered by 0.1 s.
        for (int i = 1; i < firstBar.childCount; i++)
        {
            if (i >= 7)
                break;
            RectTransform child = firstBar.GetChild (i) as RectTransform;
            child.DOAnchorPosX (child.anchoredPosition.x + 200, 0.25f).SetEase (Ease.OutBack);
            yield return new WaitForSeconds (0.1f);
            AudioManager.Instance.PlaySoundEffect ("UI/button_common");
        }
        BlockLayer.Remove ();
        yield return new WaitForSeconds (0.25f);

        AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing");
        // Home, Moregame and Progress move in with 0.1, 0.2 and 0.5 s delays; btnStore is not
        // moved here.
        btnHome.DOAnchorPosY (-60, 0.2f).SetEase (Ease.OutBack).SetDelay (0.1f);
        btnMoregame.DOAnchorPosY (-60, 0.2f).SetEase (Ease.OutBack).SetDelay (0.2f);
        AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1, 0.2f);
        btnProgress.DOAnchorPosX (-88, 0.2f).SetEase (Ease.OutBack).SetDelay (0.5f);
        AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1, 0.5f);
    }

    public void HideFirstBar ()
    {
        // Stops any running slide-in first; the bar is deactivated only once it reaches -90.
        firstBar.DOKill ();
        AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing");
        firstBar.DOAnchorPosX (-90f, 0.4f).SetEase (Ease.InBack).OnComplete (delegate
            {
                firstBar.gameObject.SetActive (false);
            });
    }

    public void HideBtns ()
    {
        AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing");
        btnProgress.DOScale (Vector3.zero, 0.2f);
        btnStore.DOScale (Vector3.zero, 0.2f);
        btnMoregame.DOScale (Vector3.zero, 0.2f);
        btnHome.DOScale (Vector3.zero, 0.2f);
    }

    public void ShowChecklistPopup (Transform btn)
    {
        BasePopUp.Show<CheckListPopup> ("SpaCheckListPopup", btn);
    }

    public void ShowProgressChangeAnim ()
    {
        btnProgress.DOKill ();
        // FastBeyond360 gives a full turn, since a target of 360 alone equals the start. Rotation
        // snaps back to identity at the end, and the DOKill before it keeps repeated calls from
        // stacking.
        btnProgress.DOLocalRotate (new Vector3 (0, 0, 360), 1f, RotateMode.FastBeyond360).SetEase (Ease.InOutQuart).OnComplete (delegate {
            btnProgress.localRotation = Quaternion.identity;
        });
    }

    public void Tool1ShowAnim (UGUIDrag drager)
    {
        // Removing before adding keeps a single subscription on repeated calls; Tool1Back removes
        // itself, so it runs once.
        drager.OnTweenOverAction -= Tool1Back;
        drager.OnTweenOverAction += Tool1Back;
    }

    void Tool1Back (UGUIDrag drager)
    {
        drager.OnTweenOverAction -= Tool1Back;
    }

    public void Tool2ShowAnim (UGUIDrag drager)
    {
    }

    void Tool2Back (UGUIDrag drager)
    {
    }
    #endregion
}
