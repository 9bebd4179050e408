/*
 * Popup that plays a voice clip when shown. On closing, it adds a close listener that stops the
 * clip and starts the spa page's model coroutine, then closes.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PhotoPopupCtr : BasePopUp
{
    protected override void OnStart ()
    {
        base.OnStart ();
    }

    protected override void OnShow ()
    {
        base.OnShow ();
        AudioManager.Instance.PlaySoundEffect("Level5/katie post1");
    }

    public void OnCloseUp ()
    {
        this.onCloseEvent.AddListener (delegate {
            AudioManager.Instance.StopSoundEffect ("Level5/katie post1");

            SpaPageManager.Instance.StartGame ();
        });
        Close ();
    }
}
