/*
 * Runs a makeup popup with four tool bars: eyeshadow, lipstick, eyelash and blusher. ShowSecondBar
 * shows one bar at a time inside secondContent and parks the previous bar. Picking eyeshadow or
 * lipstick turns off the eye colliders and starts a hand hint; picking another bar turns the
 * colliders back on and hides the hint. While the eyeshadow or lipstick bar is showing and no
 * IapPopUp exists, Update paints with the pointer through a main RenderTexturePainter and a temp
 * one. The Change methods turn the number at the end of the clicked object's name into an asset
 * path. On close the popup is handed to the dressup view controller.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MakeupKatieEyePopupController : BasePopUp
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
    /// All four bars start hidden; OnShow then opens the eyeshadow bar first.
    /// </summary>
    private void Awake()
    {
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
        // Each painter is initialised before its brushScale is set.
        eyeshadowPaint.Init();
        tempeyeshadowPaint.Init();
        lisptickPaint.Init();
        templisptickPaint.Init();
        // The main brush is 90% of the temp brush; e.g. a temp scale of 1.0 gives the main painter
        // 0.9.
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
        // ZoomHeadOut grows the model to 1.8x at (-17, -145) and ZoomIn returns it to 1x at (17,
        // -46), both over 0.4 s.
        model.DOScale(1.8f, 0.4f).SetEase(Ease.OutQuart);
        model.DOLocalMove(new Vector3(-17, -145, 0), .4f).SetEase(Ease.OutQuart);
    }

    public void ZoomIn()
    {
        model.DOScale(1, 0.4f).SetEase(Ease.OutQuart);
        model.DOLocalMove(new Vector3(17, -46, 0), .4f).SetEase(Ease.OutQuart);
    }

    //一级菜单选中
    public void ShowSecondBar(RectTransform bar)
    {
        // Any previous bar is parked first, so secondContent holds at most the one bar added here.
        ClearSecondBarContent();
        bar.gameObject.SetActive(true);
        bar.SetParent(secondContent);
        bar.localScale = Vector3.one;

        // The bar starts 30% of its width to the right (e.g. width 600 gives x = 180). It then
        // slides to 0 over 1 s after a 0.1 s delay with an overshoot; secondContent is resized to
        // the bar's width.
        bar.anchoredPosition = new Vector2(bar.sizeDelta.x * 0.3f, 0);
        secondContent.sizeDelta = new Vector2(bar.sizeDelta.x, secondContent.sizeDelta.y);
        secondContent.anchoredPosition = Vector2.zero;
        // Stops a slide still running from an earlier pick of the same bar, so the tweens don't
        // pile up.
        bar.DOKill();
        bar.DOAnchorPosX(0, 1f).SetDelay(.1f).SetEase(Ease.OutBack);

        if (bar == eyeShadowIcon || bar == lipstickIcons)
        {
            //Disable eyes collider
            foreach (var item in eyeContainer.GetComponentsInChildren<Collider2D>(true))
            {
                item.enabled = false;
            }

            if (handTip)
            {
                // Killing the old loop first stops it from continuing to move the hint from its
                // previous spot.
                handTip.DOKill();
                handTip.gameObject.SetActive(true);
                if(bar == eyeShadowIcon)
                {
                    // The hint's start point differs per tool: (-9.6, 186) for eyeshadow and (-9,
                    // 102) for lipstick. Each then moves 50 units up-right over 0.85 s and
                    // restarts forever.
                    handTip.localPosition = new Vector3(-9.6f, 186, 0);
                    //移动手指
                    handTip.DOAnchorPos(handTip.anchoredPosition + new Vector2(50, 50), 0.85f).SetLoops(-1, LoopType.Restart);
                }
                else
                {
                    handTip.localPosition = new Vector3(-9f, 102, 0);
                    //移动手指
                    handTip.DOAnchorPos(handTip.anchoredPosition+new Vector2(50,50), 0.85f).SetLoops(-1, LoopType.Restart);
                }
            }
        }
        else
        {
            //Enable eyes collider
            foreach (var item in eyeContainer.GetComponentsInChildren<Collider2D>(true))
            {
                item.enabled = true;
            }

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
            // Only the first child is moved. It goes under the popup itself at (2000, 2000) and is
            // hidden, so a later ShowSecondBar can take it back.
            var child = secondContent.GetChild(0) as RectTransform;
            child.SetParent(transform);
            child.anchoredPosition = new Vector2(2000, 2000);
            child.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        // Painting runs only while no IapPopUp is open and the eyeshadow bar is the bar in
        // secondContent.
        if (IapPopUp.Instance == null && secondContent.childCount > 0 && secondContent.GetChild(0) == eyeShadowIcon)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // On press both pen materials get a _Cutoff of 0.99 and the hand hint is hidden.
                eyeshadowPaint.penMat.SetFloat("_Cutoff", 0.99f);
                tempeyeshadowPaint.penMat.SetFloat("_Cutoff", 0.99f);

                if (handTip && handTip.gameObject.activeSelf)
                {
                    handTip.gameObject.SetActive(false);
                }
            }

            if (Input.GetMouseButton(0))
            {
                // Order per held frame: the main painter draws at the pointer with isErase on, and
                // the temp painter draws with SrcAlpha/OneMinusSrcAlpha blending. The temp blend
                // is then set back to One/Zero, and the main painter, erase off, stamps the temp
                // canvasMat onto its renderTexture at the temp painter's screen position. Last,
                // the temp canvas is cleared for the next frame.
                eyeshadowPaint.isErase = true;
                tempeyeshadowPaint.canvasMat.SetFloat("_BlendSrc", (float)UnityEngine.Rendering.BlendMode.SrcAlpha);
                tempeyeshadowPaint.canvasMat.SetFloat("_BlendDst", (float)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                eyeshadowPaint.Drawing(Input.mousePosition, null);
                tempeyeshadowPaint.Drawing(Input.mousePosition, null);
                tempeyeshadowPaint.canvasMat.SetFloat("_BlendSrc", (float)UnityEngine.Rendering.BlendMode.One);
                tempeyeshadowPaint.canvasMat.SetFloat("_BlendDst", (float)UnityEngine.Rendering.BlendMode.Zero);
                eyeshadowPaint.isErase = false;
                eyeshadowPaint.ClickDraw(Camera.main.WorldToScreenPoint(tempeyeshadowPaint.transform.position),
                   Camera.main, eyeshadowPaint.renderTexture, 1, tempeyeshadowPaint.canvasMat);
                tempeyeshadowPaint.ClearCanvas();
            }
            else if (Input.GetMouseButtonUp(0))
            {
                eyeshadowPaint.EndDraw();
                tempeyeshadowPaint.EndDraw();
            }
        }
        if (IapPopUp.Instance == null && secondContent.childCount > 0 && secondContent.GetChild(0) == lipstickIcons)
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
            // Same per-frame sequence as the eyeshadow branch, using the lipstick painter pair.
            if (Input.GetMouseButton(0))
            {
                lisptickPaint.isErase = true;
                templisptickPaint.canvasMat.SetFloat("_BlendSrc", (float)UnityEngine.Rendering.BlendMode.SrcAlpha);
                templisptickPaint.canvasMat.SetFloat("_BlendDst", (float)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                lisptickPaint.Drawing(Input.mousePosition, null);
                templisptickPaint.Drawing(Input.mousePosition, null);
                templisptickPaint.canvasMat.SetFloat("_BlendSrc", (float)UnityEngine.Rendering.BlendMode.One);
                templisptickPaint.canvasMat.SetFloat("_BlendDst", (float)UnityEngine.Rendering.BlendMode.Zero);
                lisptickPaint.isErase = false;
                lisptickPaint.ClickDraw(Camera.main.WorldToScreenPoint(templisptickPaint.transform.position)
                    , Camera.main, lisptickPaint.renderTexture, 1, templisptickPaint.canvasMat);
                templisptickPaint.ClearCanvas();

            }
            if (Input.GetMouseButtonUp(0))
            {
                lisptickPaint.EndDraw();
                templisptickPaint.EndDraw();
            }
        }
    }

    public void ChangeEyeshadowColor(GameObject go)
    {
        // Example: a name such as "color_2" gives "2", plus 1 = 3, which loads eyeshadow/3.png. A
        // name with no underscore makes LastIndexOf return -1, so the whole name is parsed, and a
        // non-numeric name makes int.Parse throw.
        int index = int.Parse(go.name.Substring(go.name.LastIndexOf("_") + 1)) + 1;
        StartCoroutine(LoadTexture($"Level3/katie/eyeshadow/{index}.png", (obj) =>
        {
            // The loaded texture becomes the source of both painters in the pair, so the main and
            // temp canvases paint the same pattern.
            eyeshadowPaint.sourceTexture = obj;
            tempeyeshadowPaint.sourceTexture = obj;
        }));
        //授权语音播报
        GamePageManager.gamePageInstance.SetSounds("lv1/good_job", "lv1/perfect", "lv1/great", "lv1/sparkling");
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void ChangeLipStickColor(GameObject go)
    {
        int index = int.Parse(go.name.Substring(go.name.LastIndexOf("_") + 1)) + 1;
        StartCoroutine(LoadTexture($"Level3/katie/lipstick/{index}.png", (obj) =>
        {
            // Same pairing as eyeshadow: both lipstick painters get one source texture.
            lisptickPaint.sourceTexture = obj;
            templisptickPaint.sourceTexture = obj;
        }));
        
        //授权语音
        GamePageManager.gamePageInstance.SetSounds("lv1/good_job", "lv1/perfect", "lv1/great", "lv1/sparkling");
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void ChangeBlusherColor(GameObject go)
    {
        int index = int.Parse(go.name.Substring(go.name.LastIndexOf("_") + 1)) + 1;
        // The blusher and eyelash changes swap the sprite on a SpriteRenderer instead of
        // repainting a canvas.
        StartCoroutine(LoadSpriteAndReplace($"Level3/katie/blusher/{index}.png", blusher));

        //授权语音
        GamePageManager.gamePageInstance.SetSounds("lv1/good_job", "lv1/perfect", "lv1/great", "lv1/sparkling");
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void ChangeEyelash(GameObject go)
    {
        int index = int.Parse(go.name.Substring(go.name.LastIndexOf("_") + 1)) + 1;
        StartCoroutine(LoadSpriteAndReplace($"Level3/katie/eyelash/{index}.png", eyelash));

        //授权语音
        GamePageManager.gamePageInstance.SetSounds("lv1/good_job", "lv1/perfect", "lv1/great", "lv1/sparkling");
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void ResetMakeupEye()
    {
        // Only the main eyeshadow canvas is reset; the temp painter and both lipstick painters are
        // left as they are.
        eyeshadowPaint.ResetCanvas();
    }

    protected override void OnClose()
    {
        // After the base close, the random sound count is reset and this popup is passed to
        // RefreshKatieMakeup.
        base.OnClose();
        GamePageManager.gamePageInstance.ResetSoundRandCount();
        DressupPageManager.Instance.viewController.RefreshKatieMakeup(this);
    }
}
