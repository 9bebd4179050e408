/*
 * View whose only work here is, after its preload finishes, to set the background sprite from the
 * loaded dialog background image.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SpaPageStoryController : BaseView {
    public SpriteRenderer bg;
    public TalkUIController talkUIController;
    public AudioClip bgm;
    public Transform btnSkip;

    void Awake () {
    }

    protected override void PreLoadComplete ()
    {
        base.PreLoadComplete ();
        bg.sprite = loadedSprite ["Level5/Dialog/bg.jpg"];
    }

}
