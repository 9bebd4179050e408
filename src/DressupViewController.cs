/*
 * Runs a dress-up scene in which dragged tools change two characters, one handled by fields
 * prefixed s_ and one by k_, whose assets load from the Level3/serena and Level3/katie folders.
 * Each hover handler gets the CollisionTriggerTool that hit a collider, updates sprites, paint
 * canvases or counters, and usually hooks a one-shot callback onto the tool's drag tween so the
 * step reacts once the tool has gone back. Steps finish by setting a STEP flag on
 * DressupPageManager once and calling CheckLevelComplete. Fields carry state from a hover to its
 * callback, so each hover must run before its callback, and cloth hovers must run before
 * ChangeCloth.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The hover handlers take the tool whose currentCollider is the object it touched, and the back
/// callbacks take the UGUIDrag that raised OnTweenOverAction.
/// </summary>
public class DressupViewController : BaseView
{
    [Space] public Animator modelAnim;
    public Transform glassLight;

    public Transform container;

    public SpriteRenderer s_Bhair;
    public SpriteRenderer s_Fhair;

    public SpriteRenderer k_hair;

    public SpriteRenderer k_necklace;
    public SpriteRenderer s_nacklace;


    public Transform combomTool41;
    public Transform combomTool42;

    [Header("makeup部分")] public RenderTexturePainter s_eyeShadow;
    [Header("makeup部分")] public RenderTexturePainter k_eyeShadow;
    public RenderTexturePainter s_lipstickCanvas;
    public RenderTexturePainter k_lipstickCanvas;

    public SpriteRenderer s_eyelash;
    public SpriteRenderer s_blusher;

    public SpriteRenderer k_eyelash;
    public SpriteRenderer k_blusher;

    public LayerMask masklayer;

    public Transform phoneArraw;
    public Transform shaden;

    /// <summary>
    /// Set while the makeup tool walks its path, which makes ZoomIn do nothing until the walk ends;
    /// ZoomOutHead also clears it.
    /// </summary>
    bool m_doAnimation = false;


    #region hair

    /// <summary>
    /// Hover counts per side; each time one reaches 70 it resets and that side's hair index moves
    /// up by one.
    /// </summary>
    int m_S_hoverHairTick = 0;
    int m_K_hoverHairTick = 0;
    int m_S_hairShowIndex = 0;
    int m_K_hairShowIndex = 0;

    #endregion

    #region makeup

    /// <summary>
    /// Collider name from the last makeup hover; OnTool2Back picks the popup from it.
    /// </summary>
    string m_curMakeupname = null;

    /// <summary>
    /// Each face's refresh sets its own flag, and STEP_2 is set only once both are true.
    /// </summary>
    bool m_serenaMakeup = false;
    bool m_katieMakeup = false;

    #endregion

    #region 衣服

    /// <summary>
    /// Both arrays are indexed by m_clothStep, which reaches 3, so each needs at least four
    /// entries.
    /// </summary>
    public BoxCollider2D[] clothColliders;
    public Transform[] clothArraws;

    string m_curColliderName = null;
    SpriteRenderer m_curSp;

    string m_curDir;

    /// <summary>
    /// Counts cloth hovers from 0 up to 3; past 3 the tool gets no next collider.
    /// </summary>
    int m_clothStep = 0;

    #endregion

    #region necklace

    /// <summary>
    /// Counts necklace hovers; the first swaps the combo tools and the second finishes step 4.
    /// </summary>
    int m_necklaceIndex = 0;

    #endregion


    public void Init()
    {
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }

    public void ShowModel()
    {
    }

    public DressupViewController()
    {
    }


    /// <summary>
    /// Tweens the container to scale 1.5 and a fixed offset over 0.4 s, and clears m_doAnimation so
    /// a later ZoomIn is not blocked.
    /// </summary>
    public void ZoomOutHead()
    {
        m_doAnimation = false;
        container.DOScale(1.5f, 0.4f).SetEase(Ease.OutBack);
        container.DOLocalMove(new Vector3(-0.31f, -2.64f, 0), 0.4f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Restores scale 1 and the origin, but is skipped while a makeup path is still running.
    /// </summary>
    public void ZoomIn()
    {
        if (!m_doAnimation)
        {
            container.DOScale(1f, 0.4f).SetEase(Ease.OutBack);
            container.DOLocalMove(Vector3.zero, 0.4f).SetEase(Ease.OutBack);
        }
    }

    /// <summary>
    /// A collider named s_collider counts toward the s side and any other name toward the k side,
    /// so only the side that was just incremented can reach 70.
    /// </summary>
    public void OnHoverHair(CollisionTriggerTool tool)
    {
        string colliderName = tool.currentCollider.name;
        if (colliderName == "s_collider")
        {
            m_S_hoverHairTick++;
        }
        else
        {
            m_K_hoverHairTick++;
        }


        // Example: on the 70th s hover the tick resets, the index goes from 0 to 1, and the front
        // and back hair load from 2_1.png and 2.png.
        if (m_S_hoverHairTick == 70)
        {
            m_S_hoverHairTick = 0;
            m_S_hairShowIndex++;
            if (m_S_hairShowIndex < 5)
            {
                DressupPageManager.Instance.quanpingsmallParticle.transform.position =
                    tool.currentCollider.transform.position;
                DressupPageManager.Instance.quanpingsmallParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
                string path = "Level3/serena/hair/" + (m_S_hairShowIndex + 1) + "_1.png";
                StartCoroutine(LoadSpriteAndReplace(path, s_Fhair));

                string path2 = "Level3/serena/hair/" + (m_S_hairShowIndex + 1) + ".png";
                StartCoroutine(LoadSpriteAndReplace(path2, s_Bhair));
            }

            // At index 4 the last style (5_1.png and 5.png) is loaded and the collider is
            // destroyed, so that side gets no more hovers.
            if (m_S_hairShowIndex == 4)
            {
                Destroy(tool.currentCollider.gameObject);
            }
        }

        if (m_K_hoverHairTick == 70)
        {
            m_K_hoverHairTick = 0;
            m_K_hairShowIndex++;
            if (m_K_hairShowIndex < 5)
            {
                DressupPageManager.Instance.quanpingsmallParticle.transform.position =
                    tool.currentCollider.transform.position;
                DressupPageManager.Instance.quanpingsmallParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
                string path = "Level3/katie/hair/" + (m_K_hairShowIndex + 1) + ".png";
                StartCoroutine(LoadSpriteAndReplace(path, k_hair));
            }

            if (m_K_hairShowIndex == 4)
            {
                Destroy(tool.currentCollider.gameObject);
            }
        }

        // Removing before adding keeps a single subscription even if this branch runs on several
        // later hovers.
        if (m_K_hairShowIndex == 4 && m_S_hairShowIndex == 4)
        {
            tool.drager.OnTweenOverAction -= OnTool1Back;
            tool.drager.OnTweenOverAction += OnTool1Back;
            tool.startDragVoicePath = null;
        }
    }

    /// <summary>
    /// Unsubscribes itself so it fires once, and the STEP_1 check keeps the completion effects from
    /// repeating.
    /// </summary>
    public void OnTool1Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool1Back;

        if (!DressupPageManager.Instance.STEP_1)
        {
            DressupPageManager.Instance.quanpingParticle.Play();
            DressupPageManager.Instance.STEP_1 = true;
            DressupPageManager.Instance.CheckLevelComplete();
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
    }


    /// <summary>
    /// Takes control from the player and moves the drag target through the positions of the
    /// collider's first four children, 0.4 s each (1.6 s in all), so the collider needs at least
    /// four children. BlockLayer2 stays up until OnTool2Back removes it.
    /// </summary>
    public void OnHoverMakeUp(CollisionTriggerTool tool)
    {
        m_curMakeupname = tool.currentCollider.name;
        m_doAnimation = true;
        tool.enabled = false;
        tool.SetDragEnable(false);
        Sequence sequence = DOTween.Sequence();
        Transform parentT = tool.currentCollider.transform;
        sequence.Append(tool.drager.dragTarget.DOMove(parentT.GetChild(0).position, 0.4f));
        sequence.Append(tool.drager.dragTarget.DOMove(parentT.GetChild(1).position, 0.4f));
        sequence.Append(tool.drager.dragTarget.DOMove(parentT.GetChild(2).position, 0.4f));
        sequence.Append(tool.drager.dragTarget.DOMove(parentT.GetChild(3).position, 0.4f));
        sequence.Play();
        BlockLayer.Show("BlockLayer2");

        // The callback is subscribed before the tool is sent back, and dragging and the tool are
        // re-enabled only after the whole path is done.
        sequence.OnComplete(() =>
        {
            tool.drager.OnTweenOverAction -= OnTool2Back;
            tool.drager.OnTweenOverAction += OnTool2Back;
            tool.drager.BackPosition();

            tool.SetDragEnable(true);
            tool.enabled = true;
            m_doAnimation = false;
            ZoomIn();
        });
    }

    /// <summary>
    /// The name "serenaFace" opens MakeupEyePopup2; any other recorded name opens the katie popup.
    /// </summary>
    public void OnTool2Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool2Back;
        BlockLayer.Remove(0f);
        if (m_curMakeupname == "serenaFace")
        {
            BasePopUp.Show<MakeupEyePopupController>("MakeupEyePopup2", drager.transform);
        }
        else
        {
            BasePopUp.Show<MakeupKatieEyePopupController>("MakeupKatieEyePopup", drager.transform);
        }
    }

    /// <summary>
    /// Copies the popup's painted lipstick and eyeshadow textures, masks, eyelash and blusher onto
    /// the s face. Each canvas is initialised on first use, and its previous main texture is
    /// destroyed before the popup's texture is assigned by reference.
    /// </summary>
    public void RefreshSerenaMakeup(MakeupEyePopupController ctr)
    {
        if (!s_eyeShadow.isInited)
        {
            s_eyeShadow.Init();
        }

        if (s_eyeShadow.canvasMat.mainTexture != null)
        {
            Destroy(s_eyeShadow.canvasMat.mainTexture);
        }

        if (!s_lipstickCanvas.isInited)
        {
            s_lipstickCanvas.Init();
        }

        if (s_lipstickCanvas.canvasMat.mainTexture != null)
        {
            Destroy(s_lipstickCanvas.canvasMat.mainTexture);
        }

        //口红
        s_lipstickCanvas.canvasMat.mainTexture = ctr.lisptickPaint.canvasMat.mainTexture;
        s_lipstickCanvas.canvasMat.SetFloat("_BlendSrc", (float)UnityEngine.Rendering.BlendMode.SrcAlpha);
        s_lipstickCanvas.maskTexture = ctr.lisptickPaint.maskTexture;
        //眼影
        s_eyeShadow.canvasMat.mainTexture = ctr.eyeshadowPaint.canvasMat.mainTexture;
        s_eyeShadow.canvasMat.SetFloat("_BlendSrc", (float)UnityEngine.Rendering.BlendMode.SrcAlpha);
        s_eyeShadow.maskTexture = ctr.eyeshadowPaint.maskTexture;

        s_eyelash.sprite = ctr.eyelash.sprite;
        s_blusher.sprite = ctr.blusher.sprite;
        m_serenaMakeup = true;
        // After STEP_2 is set, later refreshes of either face take the else branch and play only
        // the shiny sound.
        if (!DressupPageManager.Instance.STEP_2 && m_serenaMakeup && m_katieMakeup)
        {
            //所有彩妆完成
            DressupPageManager.Instance.quanpingParticle.Play();
            DressupPageManager.Instance.STEP_2 = true;
            DressupPageManager.Instance.CheckLevelComplete();
            AudioManager.Instance.PlaySoundEffect("UI/magic");
            
        }else
        {
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
        }
        // A fixed world position for this face; the katie refresh uses (1.53, 1.43).
        DressupPageManager.Instance.togetherParticle.transform.position =
            new Vector3(-0.34f, 1.43f, 0);
        DressupPageManager.Instance.togetherParticle.Play();
    }

    /// <summary>
    /// Does the same as RefreshSerenaMakeup for the k face, with the same rule that STEP_2 needs
    /// both flags.
    /// </summary>
    public void RefreshKatieMakeup(MakeupKatieEyePopupController ctr)
    {
        if (!k_eyeShadow.isInited)
        {
            k_eyeShadow.Init();
        }

        if (k_eyeShadow.canvasMat.mainTexture != null)
        {
            Destroy(k_eyeShadow.canvasMat.mainTexture);
        }

        if (!k_lipstickCanvas.isInited)
        {
            k_lipstickCanvas.Init();
        }

        if (k_lipstickCanvas.canvasMat.mainTexture != null)
        {
            Destroy(k_lipstickCanvas.canvasMat.mainTexture);
        }

        //口红
        k_lipstickCanvas.canvasMat.mainTexture = ctr.lisptickPaint.canvasMat.mainTexture;
        k_lipstickCanvas.canvasMat.SetFloat("_BlendSrc", (float)UnityEngine.Rendering.BlendMode.SrcAlpha);
        k_lipstickCanvas.maskTexture = ctr.lisptickPaint.maskTexture;
        //眼影
        k_eyeShadow.canvasMat.mainTexture = ctr.eyeshadowPaint.canvasMat.mainTexture;
        k_eyeShadow.canvasMat.SetFloat("_BlendSrc", (float)UnityEngine.Rendering.BlendMode.SrcAlpha);
        k_eyeShadow.maskTexture = ctr.eyeshadowPaint.maskTexture;

        k_eyelash.sprite = ctr.eyelash.sprite;
        k_blusher.sprite = ctr.blusher.sprite;
        m_katieMakeup = true;
        if (!DressupPageManager.Instance.STEP_2 && m_katieMakeup && m_serenaMakeup)
        {
            DressupPageManager.Instance.quanpingParticle.Play();
            DressupPageManager.Instance.STEP_2 = true;
            DressupPageManager.Instance.CheckLevelComplete();
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
        }
        DressupPageManager.Instance.togetherParticle.transform.position =
            new Vector3(1.53f, 1.43f, 0);
        DressupPageManager.Instance.togetherParticle.Play();
    }

    /// <summary>
    /// Records the touched collider's name and SpriteRenderer for OnTool3Back and ChangeCloth,
    /// sends the tool back with OnTool3Back hooked, and moves the tool on to the next garment.
    /// </summary>
    public void OnHoverCloth(CollisionTriggerTool tool)
    {
        m_curColliderName = tool.currentCollider.name;
        m_curSp = tool.currentCollider.GetComponent<SpriteRenderer>();
        tool.SetDragEnable(false);
        tool.drager.BackPosition();
        tool.drager.OnTweenOverAction -= OnTool3Back;
        tool.drager.OnTweenOverAction += OnTool3Back;
        tool.SetDragEnable(true);

        // The current arrow is destroyed first, then replaced by the next one. Example: with
        // m_clothStep at 0, the first hover sets it to 1 and targets clothColliders[1]; the fourth
        // hover sets both the target and the tip to null.
        Destroy(tool.draggingTip.gameObject);
        if (m_clothStep < 3)
        {
            m_clothStep++;
            tool.colliders[0] = clothColliders[m_clothStep];
            tool.draggingTip = clothArraws[m_clothStep].gameObject;
        }
        else
        {
            tool.colliders[0] = null;
            tool.draggingTip = null;
        }
    }

    /// <summary>
    /// Unhooks itself, then opens the second icon bar for the garment that was touched.
    /// </summary>
    public void OnTool3Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool3Back;
        // m_curDir picks the folder that ChangeCloth loads from; an unknown collider name leaves
        // the previous folder and bar in place.
        switch (m_curColliderName)
        {
            case "k_bottom":
                DressupPageManager.Instance.uiController.ShowSecondBar(DressupPageManager.Instance.uiController.kBottomIcons);
                m_curDir = "katie/bottom";
                break;
            case "k_top":
                DressupPageManager.Instance.uiController.ShowSecondBar(DressupPageManager.Instance.uiController.kTopIcons);
                m_curDir = "katie/top";
                break;
            case "s_bottom":
                DressupPageManager.Instance.uiController
                    .ShowSecondBar(DressupPageManager.Instance.uiController.sBottomIcons);
                m_curDir = "serena/bottom";
                break;
            case "s_top":
                DressupPageManager.Instance.uiController.ShowSecondBar(DressupPageManager.Instance.uiController.sTopIcons);
                m_curDir = "serena/top";
                break;
        }
    }

    /// <summary>
    /// The index is the number after the last underscore plus one. For example, "icon_2" gives 3,
    /// which loads Level3/katie/top/3.png when m_curDir is "katie/top". A name with no underscore
    /// is parsed whole, and a suffix that is not a number throws FormatException.
    /// </summary>
    public void ChangeCloth(GameObject go)
    {
        int index = int.Parse(go.name.Substring(go.name.LastIndexOf("_") + 1)) + 1;
        // m_curSp and m_curDir come from the last cloth hover, so this must run after OnHoverCloth
        // and OnTool3Back.
        StartCoroutine(LoadSpriteAndReplace(string.Format("Level3/" + m_curDir + "/{0}.png", index),
            m_curSp));
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        DressupPageManager.Instance.togetherParticle.transform.position =
            m_curSp.transform.position;
        DressupPageManager.Instance.togetherParticle.Play();
    }

    /// <summary>
    /// "k_collider" tints the k necklace white, and any other name tints the s one. Each collider
    /// is destroyed after its first hover, so it counts only once.
    /// </summary>
    public void OnHoverNecklace(CollisionTriggerTool tool)
    {
        string colliderName = tool.currentCollider.name;
        if (colliderName == "k_collider")
        {
            k_necklace.color = Color.white;
        }
        else
        {
            s_nacklace.color = Color.white;
        }

        m_necklaceIndex++;
        DressupPageManager.Instance.quanpingsmallParticle.transform.position =
            tool.currentCollider.transform.position;
        DressupPageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");

        tool.SetDragEnable(false);
        tool.drager.BackPosition();
        tool.SetDragEnable(true);

        Destroy(tool.currentCollider.gameObject);
        // Only the second hover hooks OnTool4Back; any other count takes the OnTool41Back branch.
        if (m_necklaceIndex == 2)
        {
            tool.drager.OnTweenOverAction -= OnTool4Back;
            tool.drager.OnTweenOverAction += OnTool4Back;
            tool.startDragVoicePath = null;
        }
        else
        {
            tool.drager.OnTweenOverAction -= OnTool41Back;
            tool.drager.OnTweenOverAction += OnTool41Back;
            tool.startDragVoicePath = null;
        }
    }

    /// <summary>
    /// After the first necklace, hides combomTool41 and shows combomTool42.
    /// </summary>
    public void OnTool41Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool41Back;
        combomTool41.gameObject.SetActive(false);
        combomTool42.gameObject.SetActive(true);
    }

    /// <summary>
    /// Unsubscribes itself, and the STEP_4 check keeps completion from repeating.
    /// </summary>
    public void OnTool4Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool4Back;
        if (!DressupPageManager.Instance.STEP_4)
        {
            DressupPageManager.Instance.quanpingParticle.Play();
            DressupPageManager.Instance.STEP_4 = true;
            DressupPageManager.Instance.CheckLevelComplete();
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
    }
    #region 第五步骤

    /// <summary>
    /// Both shaden tween pairs are created at once. The first runs from 0.1 s to 0.6 s (scale X
    /// 1.3, local X 2.08), and the delayed pair returns it to 1 and 2.39 from 2 s to 2.5 s.
    /// </summary>
    public void OnHoverPhone(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        StartCoroutine(TakePhoto());
        shaden.DOScaleX(1.3f, 0.5f).SetDelay(0.1f);
        shaden.DOLocalMoveX(2.08f, 0.5f).SetDelay(0.1f);

        shaden.DOScaleX(1f, 0.5f).SetDelay(2f);
        shaden.DOLocalMoveX(2.39f, 0.5f).SetDelay(2);
    }

    /// <summary>
    /// Hides the arrow and plays animator state "1". After 1.5 s it opens ShotPopup and grows
    /// glassLight toward scale 20000 over 0.5 s. After 0.2 s it starts a 1 s tween down to 100
    /// while the first tween still has 0.3 s to run, and it hides the light once that second tween
    /// completes.
    /// </summary>
    public IEnumerator TakePhoto()
    {
        phoneArraw.gameObject.SetActive(false);
        modelAnim.Play("1");
        yield return new WaitForSeconds(1.5f);
        BasePopUp.Show<ShotPopupCtr>("ShotPopup", glassLight.transform);
        glassLight.gameObject.SetActive(true);
        glassLight.DOScale(20000, 0.5f);
        AudioManager.Instance.PlaySoundEffect("UI/button_camera");
        yield return new WaitForSeconds(0.2f);
        yield return glassLight.DOScale(100, 1f).WaitForCompletion();
        glassLight.gameObject.SetActive(false);
        
    }

    /// <summary>
    /// Sets STEP_5 once and plays the completion effects; later calls do nothing.
    /// </summary>
    public void Tool5Complete()
    {
        if (!DressupPageManager.Instance.STEP_5)
        {
            DressupPageManager.Instance.STEP_5 = true;
            DressupPageManager.Instance.quanpingParticle.Play();
            DressupPageManager.Instance.CheckLevelComplete();
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
    }

    #endregion
}
