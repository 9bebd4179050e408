/*
 * A popup where the player paints eyeshadow and lipstick and swaps blusher and eyelash sprites.
 * One tool panel at a time sits in secondContent, and ShowSecondBar picks which one. Update reads
 * child 0 of secondContent to decide which pair of RenderTexturePainters follows the pointer. In
 * each pair, the temp painter draws a stroke that is stamped into the main painter's render
 * texture, then cleared. Colour buttons encode a file index in their name suffix, and the matching
 * texture or sprite is loaded. OnClose hands this popup to the hallway or dressup page to refresh
 * the model's makeup.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MakeupEyePopupController : BasePopUp
{
    [Space]
    public Transform eyeContainer;
    [Space]
    public Transform model;

    public RectTransform secondContent;

    public RectTransform eyeShadowIcon;
    public RectTransform blusherIcon;
    public RectTransform eyelashIcons;
    public RectTransform lipstickIcons;

    public RenderTexturePainter eyeshadowPaint;
    public RenderTexturePainter tempeyeshadowPaint;
    public RenderTexturePainter lisptickPaint;
    public RenderTexturePainter templisptickPaint;

    public SpriteRenderer blusher;
    public SpriteRenderer eyelash;

    public RectTransform handTip;

    /// <summary>
    /// Set by the first ZoomHeadOut. ZoomIn never clears it, so later ZoomHeadOut calls do nothing.
    /// </summary>
    bool m_firstOut;

    void Awake()
    {
        // All four panels start hidden; OnShow then opens the eyeshadow panel.
        eyeShadowIcon.gameObject.SetActive(false);
        blusherIcon.gameObject.SetActive(false);
        eyelashIcons.gameObject.SetActive(false);
        lipstickIcons.gameObject.SetActive(false);
    }

    protected override void OnUnlockContents()
    {
        UnlockToolIcons(eyeShadowIcon);
        UnlockToolIcons(lipstickIcons);
        UnlockToolIcons(eyelashIcons);
        UnlockToolIcons(blusherIcon);
    }

    protected override IEnumerator Start()
    {
        return base.Start();
    }

    protected override void OnStart()
    {
        base.OnStart();
        eyeshadowPaint.Init();
        tempeyeshadowPaint.Init();
        lisptickPaint.Init();
        templisptickPaint.Init();

        // The main painters use 90% of the temp painter's brush scale. For a temp scale of 1.0 the
        // main scale is 0.9.
        eyeshadowPaint.brushScale = tempeyeshadowPaint.brushScale * 0.9f;
        lisptickPaint.brushScale = templisptickPaint.brushScale * 0.9f;
    }

    protected override void OnShow()
    {
        base.OnShow();
        ShowSecondBar(eyeShadowIcon);
    }

    public void ZoomHeadOut()
    {
        if (!m_firstOut)
        {
            m_firstOut = true;
            // Zooms to 2x on a fixed local offset. ZoomIn returns to scale 1 at a different fixed
            // position.
            model.DOScale(2, 0.4f).SetEase(Ease.OutQuart);
            model.DOLocalMove(new Vector3(51, -301, 0), 0.4f).SetEase(Ease.OutQuart);
        }
    }

    public void ZoomIn()
    {
        model.DOScale(1, 0.4f).SetEase(Ease.OutQuart);
        model.DOLocalMove(new Vector3(17, -46, 0), 0.4f).SetEase(Ease.OutQuart);
    }

    public void ShowSecondBar(RectTransform bar)
    {
        ClearSecondBarContent();

        bar.gameObject.SetActive(true);

        bar.SetParent(secondContent);
        bar.localScale = Vector3.one;
        // The panel starts to the right by 30% of its width and slides to 0. For a width of 500 it
        // starts at x 150.
        bar.anchoredPosition = new Vector2(bar.sizeDelta.x * 0.3f, 0);
        secondContent.sizeDelta = new Vector2(bar.sizeDelta.x, secondContent.sizeDelta.y);
        secondContent.anchoredPosition = Vector2.zero;

        bar.DOKill();
        bar.DOAnchorPosX(0, 1).SetDelay(0.1f).SetEase(Ease.OutBack);

        // Update paints only for the eyeshadow and lipstick panels, so those two panels disable
        // the colliders under eyeContainer and every other panel re-enables them.
        if (bar == eyeShadowIcon || bar == lipstickIcons)
        {
            foreach (var col in eyeContainer.GetComponentsInChildren<Collider2D>(true))
                col.enabled = false;

            if (handTip)
            {
                // Killing the old loop first keeps two position loops from running on the tip at
                // once.
                handTip.DOKill();
                handTip.gameObject.SetActive(true);

                if (bar == eyeShadowIcon)
                {
                    handTip.localPosition = new Vector3(-42.6f, 180);
                    // Moves the tip 50,50 from its start every 0.85 s and jumps back, repeating
                    // until it is hidden.
                    handTip.DOAnchorPos(handTip.anchoredPosition + new Vector2(50, 50), 0.85f).SetLoops(-1, LoopType.Restart);
                }
                else
                {
                    handTip.localPosition = new Vector3(-16, 2);
                    handTip.DOAnchorPos(handTip.anchoredPosition + new Vector2(50, 50), 0.85f).SetLoops(-1, LoopType.Restart);
                }
            }
        }
        else
        {
            foreach (var col in eyeContainer.GetComponentsInChildren<Collider2D>(true))
                col.enabled = true;

            if (handTip)
            {
                handTip.gameObject.SetActive(false);
            }
        }
    }

    void ClearSecondBarContent()
    {
        if (secondContent.childCount > 0)
        {
            var bar = secondContent.GetChild(0) as RectTransform;
            bar.SetParent(transform);
            bar.anchoredPosition = new Vector2(2000, 2000);
            bar.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // No painting happens while an IapPopUp instance exists.
        if (IapPopUp.Instance == null)
        {
            //p: eyeshadowPaint
            if (secondContent.childCount > 0 && secondContent.GetChild(0) == eyeShadowIcon)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // Both painters get their cutoff on press. The hand tip hides on the first
                    // press.
                    eyeshadowPaint.penMat.SetFloat("_Cutoff", 0.99f);
                    tempeyeshadowPaint.penMat.SetFloat("_Cutoff", 0.99f);

                    if (handTip && handTip.gameObject.activeSelf)
                    {
                        handTip.gameObject.SetActive(false);
                    }
                }

                if (Input.GetMouseButton(0))
                {
                    // Each held frame follows this order. The main painter draws at the pointer in
                    // erase mode. The temp painter draws with standard alpha blending. The temp
                    // blend is reset to One/Zero, which overwrites. Then the temp canvas is
                    // stamped into the main render texture at the temp painter's screen position
                    // through its canvasMat, and the temp canvas is cleared. The blend has to be
                    // restored before ClickDraw, because ClickDraw uses that material.
                    eyeshadowPaint.isErase = true;

                    tempeyeshadowPaint.canvasMat.SetFloat("_BlendSrc", (float)UnityEngine.Rendering.BlendMode.SrcAlpha);
                    tempeyeshadowPaint.canvasMat.SetFloat("_BlendDst", (float)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);

                    eyeshadowPaint.Drawing(Input.mousePosition);
                    tempeyeshadowPaint.Drawing(Input.mousePosition);

                    tempeyeshadowPaint.canvasMat.SetFloat("_BlendSrc", (float)UnityEngine.Rendering.BlendMode.One);
                    tempeyeshadowPaint.canvasMat.SetFloat("_BlendDst", (float)UnityEngine.Rendering.BlendMode.Zero);

                    eyeshadowPaint.isErase = false;
                    eyeshadowPaint.ClickDraw(Camera.main.WorldToScreenPoint(tempeyeshadowPaint.transform.position), Camera.main, eyeshadowPaint.renderTexture, 1, tempeyeshadowPaint.canvasMat);

                    tempeyeshadowPaint.ClearCanvas();
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    // On the release frame GetMouseButton is false, so the stroke is ended here.
                    eyeshadowPaint.EndDraw();
                    tempeyeshadowPaint.EndDraw();
                }
            }

            //p: lipPaint
            if (secondContent.childCount > 0 && secondContent.GetChild(0) == lipstickIcons)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    lisptickPaint.penMat.SetFloat("_Cutoff", 0.99f);
                    templisptickPaint.penMat.SetFloat("_Cutoff", 0.99f);

                    if (handTip && handTip.gameObject.activeSelf)
                    {
                        handTip.gameObject.SetActive(false);
                    }
                }

                if (Input.GetMouseButton(0))
                {
                    lisptickPaint.isErase = true;

                    templisptickPaint.canvasMat.SetFloat("_BlendSrc", (float)UnityEngine.Rendering.BlendMode.SrcAlpha);
                    templisptickPaint.canvasMat.SetFloat("_BlendDst", (float)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);

                    lisptickPaint.Drawing(Input.mousePosition);
                    templisptickPaint.Drawing(Input.mousePosition);

                    templisptickPaint.canvasMat.SetFloat("_BlendSrc", (float)UnityEngine.Rendering.BlendMode.One);
                    templisptickPaint.canvasMat.SetFloat("_BlendDst", (float)UnityEngine.Rendering.BlendMode.Zero);

                    lisptickPaint.isErase = false;
                    lisptickPaint.ClickDraw(Camera.main.WorldToScreenPoint(templisptickPaint.transform.position), Camera.main, lisptickPaint.renderTexture, 1, templisptickPaint.canvasMat);

                    templisptickPaint.ClearCanvas();
                }

                // Uses a separate if rather than else-if. On the release frame GetMouseButton is
                // false, so the result is the same as in the eyeshadow branch.
                if (Input.GetMouseButtonUp(0))
                {
                    lisptickPaint.EndDraw();
                    templisptickPaint.EndDraw();
                }
            }
        }
    }

    public void ChangeEyeshadowColor(GameObject go)
    {
        // The number after the last underscore, plus one, picks the file. "color_0" gives 1, which
        // loads "Level3/serena/eyeshadow/1.png". A suffix that is not a number makes int.Parse
        // throw.
        int i = int.Parse(go.name.Substring(go.name.LastIndexOf("_") + 1)) + 1;
        StartCoroutine(LoadTexture(string.Format("Level3/serena/eyeshadow/{0}.png", i), delegate (Texture2D obj)
        {
            // Both painters switch texture only when the load callback runs, not at the click.
            eyeshadowPaint.sourceTexture = obj;
            tempeyeshadowPaint.sourceTexture = obj;
        }));
        // Sets the praise pool, then plays one random clip from it.
        GamePageManager.gamePageInstance.SetSounds(new string[] { "lv1/good_job", "lv1/perfect", "lv1/great", "lv1/sparkling" });
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void ChangeLipStickColor(GameObject go)
    {
        int i = int.Parse(go.name.Substring(go.name.LastIndexOf("_") + 1)) + 1;
        StartCoroutine(LoadTexture(string.Format("Level3/serena/lipstick/{0}.png", i), delegate (Texture2D obj)
        {
            lisptickPaint.sourceTexture = obj;
            templisptickPaint.sourceTexture = obj;
        }));
        GamePageManager.gamePageInstance.SetSounds(new string[] { "lv1/good_job", "lv1/perfect", "lv1/great", "lv1/sparkling" });
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void ChangeBlusherColor(GameObject go)
    {
        int i = int.Parse(go.name.Substring(go.name.LastIndexOf("_") + 1)) + 1;
        // Uses the same name-to-index rule; the loaded sprite goes to the blusher renderer.
        StartCoroutine(LoadSpriteAndReplace(string.Format("Level3/serena/blusher/{0}.png", i), blusher));
        GamePageManager.gamePageInstance.SetSounds(new string[] { "lv1/good_job", "lv1/perfect", "lv1/great", "lv1/sparkling" });
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void ChangeEyelash(GameObject go)
    {
        int i = int.Parse(go.name.Substring(go.name.LastIndexOf("_") + 1)) + 1;
        // Uses the same index rule for the eyelash sprite.
        StartCoroutine(LoadSpriteAndReplace(string.Format("Level3/serena/eyelash/{0}.png", i), eyelash));

        GamePageManager.gamePageInstance.SetSounds(new string[] { "lv1/good_job", "lv1/perfect", "lv1/great", "lv1/sparkling" });
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void ResetMakeupEye()
    {
        eyeshadowPaint.ResetCanvas();
    }

    protected override void OnClose()
    {
        base.OnClose();
        // Level 1 refreshes the hallway view; every other level refreshes the dressup view. Each
        // receives this popup to read the painted state from.
        GamePageManager.gamePageInstance.ResetSoundRandCount();

        if (UnlockManager.currentLv == 1)
            HallwayPageManager.Instance.viewController.RefreshMakeup(this);
        else
            DressupPageManager.Instance.viewController.RefreshSerenaMakeup(this);
    }
}
