/*
 * Shows a popup with a looping fade-in, fade-out hand hint. Pressing its button blocks input,
 * stops and hides the hint, and plays a dial tone. After 3.5 seconds it unblocks input and closes,
 * and the level is completed once the close event fires.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CallPhonePopup : BasePopUp
{
    [Space]
    public Image handTip;
    

    protected override void OnStart()
    {
        base.OnStart();
    }

    protected override void OnShow ()
    {
        base.OnShow();
        if (handTip)
        {
            handTip.gameObject.SetActive(true);
            // This sequence has no handle; it targets the image, so OnYesUp stops it with DOKill.
            var seq = DOTween.Sequence();
            seq.SetTarget(handTip);
            seq.Append(handTip.DOFade(1, 0.5f));
            seq.Append(handTip.DOFade(0, 0.5f));
            seq.AppendInterval(0.3f);
            // Loop count -1 repeats the 1.3 s cycle (0.5 fade in, 0.5 fade out, 0.3 pause) until
            // the tween is killed.
            seq.SetLoops(-1, LoopType.Restart);
            seq.Play();
        }
    }

    public void OnYesUp (UITouchScale button)
    {
        BlockLayer.Show("BlockLayer2");
        // Disabling the button's touch script keeps further presses from starting a second
        // coroutine during the wait.
        button.enabled = false;
        if (handTip)
        {
            handTip.DOKill(false);
            handTip.gameObject.SetActive(false);
        }
        AudioManager.Instance.PlaySoundEffect("effect/Telephone dial tone");
        StartCoroutine(Anim());
    }

    private IEnumerator Anim()
    {
        yield return new WaitForSeconds(3.5f);
        BlockLayer.Remove();
        // The listener is attached just before Close, so levelComplete runs only when this popup's
        // close event fires.
        onCloseEvent.AddListener((() =>
        {
            SpaPageManager.Instance.levelComplete();
        }));
        Close();
    }
}
