/*
 * Runs the spa level's story and cleaning steps. ShowModel, StartStory and StartGame slide the
 * characters in and out, show dialogue and lead to the phone and photo popups. Each cleaning
 * callback (tears, eyes, hair, makeup, foam) tracks progress on the character. When a tool's work
 * is done, the callback attaches a handler to that tool's drag-return event, OnTweenOverAction, so
 * the matching STEP flag on SpaPageManager is set, and CheckLevelComplete is called, only once the
 * tool is dropped back. Step 5 needs the tool-5 foam first and the tool-6 wipe after it.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SpaPageViewController : BaseView
{
    //bg
    [Space]
    public SpriteRenderer bg;
    public Material idleMat;
    public Transform serena;
    public Transform model;
    public Transform phone;
    public SpriteRenderer hair;
    public SpriteRenderer backHair;
    public SpriteRenderer faceDiry;
    public Transform waterPrefab;

    /// <summary>
    /// Receives its source texture in PreLoadComplete and must be initialised there before it is
    /// used.
    /// </summary>
    public RenderTexturePainter makeupDirty;
    public TalkUIController talkUIController;

    public Animator serenaAnim;

    public FoamTool foamTool;

    public Transform handtip;

    /// <summary>
    /// Counts tears removed; step 1 is armed at 2.
    /// </summary>
    int m_TearCount;
    /// <summary>
    /// Counts eyes rinsed; step 2 is armed at 2.
    /// </summary>
    int m_EyeCount;
    /// <summary>
    /// Hover calls since the last hair change; the hair advances at 90.
    /// </summary>
    int m_hoverHairTick = 0;
    /// <summary>
    /// Number of hair sprite swaps done; the step is finished at 2.
    /// </summary>
    int m_hairStep = 0;

    /// <summary>
    /// Set by OnTool5Complete and read by CheckTool6Complete, so step 5 cannot be awarded before
    /// the foam has been applied.
    /// </summary>
    bool m_Tool5Complete = false;

    public void Init()
    {
    }

    /// <summary>
    /// Runs the base preload handling first, then takes the face-dirt sprite and the makeup texture
    /// from the loaded dictionaries and initialises the painter with that texture.
    /// </summary>
    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
        faceDiry.sprite = loadedSprite["Level5/Femal/facedirty.png"];
        makeupDirty.sourceTexture = loadedTexture2D["Level5/Femal/dirtymakeup.png"];
        makeupDirty.Init();
    }

    /// <summary>
    /// Timeline: the T2 animation starts, the voice plays at 0.7s, the model slides out at 3.7s,
    /// and Serena slides in at 4.7s. The UI entrance is then started on the UI controller.
    /// </summary>
    public IEnumerator ShowModel()
    {
        model.GetComponent<Animator>().Play("T2");
        yield return new WaitForSeconds(0.7f);
        AudioManager.Instance.PlaySoundEffect("Level5/serena", 1f);
        yield return new WaitForSeconds(3);
        model.DOLocalMoveX(7.15f, 0.4f).SetEase(Ease.OutBack);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f);
        yield return new WaitForSeconds(1);
        serena.DOLocalMoveX(0.04f, 0.4f).SetEase(Ease.OutBack);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f);
        SpaPageManager.Instance.uiController.StartCoroutine(SpaPageManager.Instance.uiController.ShowUI());
    }

    /// <summary>
    /// Swaps the characters, shows one dialogue line with a next button, and attaches an onNext
    /// handler. That handler hides the dialogue and starts the phone-call animation.
    /// </summary>
    public IEnumerator StartStory()
    {
        yield return new WaitForEndOfFrame();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f);
        serena.DOLocalMoveX(8.84f, 0.4f).SetEase(Ease.OutBack);
        model.DOLocalMoveX(-1.64f, 0.4f).SetEase(Ease.OutBack).SetDelay(1);
        model.GetComponent<Animator>().Play("jiewei");
        yield return new WaitForSeconds(3);
        talkUIController.gameObject.SetActive(true);
        talkUIController.ShowLeft("I should listen to Elaine. I should be more mindful of everyone in this school.", "Level5/tool5", false);
        talkUIController.ShowNextBtn();
        talkUIController.onNext += () =>
        {
            talkUIController.StopSound();
            talkUIController.Hide();
            talkUIController.btnNext.gameObject.SetActive(false);
            talkUIController.gameObject.SetActive(false);
            StartCoroutine(CallAnim());
        };
    }

    /// <summary>
    /// Plays the call animation and opens the call popup on the scene's Canvas 2s later.
    /// </summary>
    IEnumerator CallAnim()
    {
        model.GetComponent<Animator>().Play("dadianhua1");
        yield return new WaitForSeconds(2);
        BasePopUp.Show<CallPhonePopup>("Callphonepopup", GameObject.Find("Canvas").transform);
    }

    /// <summary>
    /// Destroys the phone tool's collider, drag component and object so that it cannot trigger
    /// again. The photo popup opens 2.5s after the T1 animation starts.
    /// </summary>
    public void OnHoverPhone(CollisionTriggerTool tool)
    {
        Destroy(tool.currentCollider);
        Destroy(tool.drager);
        Destroy(tool.gameObject);
        model.GetComponent<Animator>().Play("T1");
        var seq = DOTween.Sequence();
        seq.AppendInterval(2.5f);
        seq.AppendCallback(()=>{
            BasePopUp.Show<PhotoPopupCtr>("PhotoPopup", GameObject.Find("Canvas").transform);
        });
        seq.Play();
    }

    public void OnBeginPhone()
    {
        AudioManager.Instance.StopMusicByPath("effect/phonemsg");
    }
    /// <summary>
    /// Brings the model and phone in and starts the looping message sound, which OnBeginPhone
    /// stops. The hand tip is skipped if it is unassigned or destroyed. Otherwise it restarts from
    /// the phone every 1.2s while moving toward a fixed local point.
    /// </summary>
    public IEnumerator StartGame()
    {
        yield return new WaitForEndOfFrame();
        model.DOLocalMoveX(-1.64f, 0.4f).SetEase(Ease.OutBack);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f);
        phone.DOLocalMoveX(-85, 0.4f);
        AudioManager.Instance.PlayMusic("effect/phonemsg", 1, true);
        if (handtip)
        {
            handtip.transform.position = phone.transform.position;
            handtip.gameObject.SetActive(true);
            handtip.DOLocalMove(new Vector3(0.41f, -2.65f, 0), 1.2f).SetLoops(-1, LoopType.Restart);
        }
    }

    /// <summary>
    /// Each hover call lowers the tear's alpha by 0.01. From full opacity, about 91 calls bring it
    /// below 0.1, and at that point the tear is destroyed.
    /// </summary>
    public void OnHoverTear(CollisionTriggerTool tool)
    {
        var r = tool.currentCollider.GetComponent<SpriteRenderer>();
        var color = r.color;
        color.a -= 0.01f;
        r.color = color;

        if (color.a < 0.1f)
        {
            SpaPageManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
            SpaPageManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");

            m_TearCount++;
            Destroy(r.gameObject);

            if (m_TearCount == 2)
            {
                // Removing before adding keeps a single subscription even if this runs more than
                // once.
                tool.drager.OnTweenOverAction -= Tool1Back;
                tool.drager.OnTweenOverAction += Tool1Back;
            }
        }
    }

    /// <summary>
    /// Unsubscribes itself so it runs once per attachment, and the STEP_1 check keeps the reward
    /// from repeating.
    /// </summary>
    void Tool1Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= Tool1Back;

        if (!SpaPageManager.Instance.STEP_1)
        {
            SpaPageManager.Instance.quanpingParticle.Play();
            SpaPageManager.Instance.STEP_1 = true;
            SpaPageManager.Instance.CheckLevelComplete(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
    }

    public void OnHoverHair(CollisionTriggerTool tool)
    {
        m_hoverHairTick++;
        // Every 90 hover calls advance the hair one step and load sprites numbered step+1. The
        // first swap loads hair2 and hair2_1, and the second loads hair3 and hair3_1.
        if (m_hoverHairTick == 90)
        {
            m_hoverHairTick = 0;
            m_hairStep++;

            StartCoroutine(LoadSpriteAndReplace($"Level5/hair/hair{m_hairStep + 1}.png", hair, null));
            StartCoroutine(LoadSpriteAndReplace($"Level5/hair/hair{m_hairStep + 1}_1.png", backHair, null));
            SpaPageManager.Instance.quanpingsmallParticle.transform.position = new Vector3(0.69f, 2.82f, 0);
            SpaPageManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");

            if (tool.draggingTip)
            {
                Destroy(tool.draggingTip);
            }

            // After the second swap, the hair collider is destroyed so hovering stops, and step 3
            // waits for the tool to return.
            if (m_hairStep == 2)
            {
                //finish tool3
                tool.drager.OnTweenOverAction -= OnTool3Back;
                tool.drager.OnTweenOverAction += OnTool3Back;
                Destroy(tool.currentCollider);
            }
        }
    }

    void OnTool3Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool3Back;

        if (!SpaPageManager.Instance.STEP_3)
        {
            SpaPageManager.Instance.quanpingParticle.Play();
            SpaPageManager.Instance.STEP_3 = true;
            SpaPageManager.Instance.CheckLevelComplete(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic");
            AudioManager.Instance.PlaySoundEffect("lv6/just_go_to_bed");
        }
    }

    /// <summary>
    /// Blocks input and disables the tool while a drop runs. The tool moves 0.5 units above the eye
    /// in 0.3s, a water drop fades in and falls onto the eye for 1s, and the eye overlay and its
    /// EyeRed child fade out. The eye is then destroyed, the tool is sent back, and input is
    /// unblocked.
    /// </summary>
    public void OnHoverEye(CollisionTriggerTool tool)
    {
        serenaAnim.Play("stay");
        BlockLayer.Show("BlockLayer2");
        tool.HideDraggingTip();
        tool.SetDragEnable(false);
        tool.enabled = false;
        var tf = tool.drager.dragTarget;
        var offset = tool.drager.orginToTriggerOffset;
        tf.DOMove(tool.currentCollider.transform.position + offset + Vector3.up * 0.5f, 0.3f).OnComplete(() =>
            {
                Transform child = Instantiate(waterPrefab);
                child.SetParent(this.transform);
                child.localScale = Vector3.one;
                child.position = tool.drager.triggerPos.position;
                var childR = child.GetComponent<SpriteRenderer>();
                childR.color = new Color(1, 1, 1, 0);
                var seq = DOTween.Sequence();
                seq.Append(childR.DOFade(1f, 0.2f));
                seq.AppendInterval(0.6f);
                seq.Append(childR.DOFade(0, 0.2f));
                seq.Play();
                AudioManager.Instance.PlaySoundEffect("effect/waterDrop");
                child.DOMove(tool.currentCollider.transform.position, 1f).OnComplete(() =>
                {
                    var r = tool.currentCollider.GetComponent<SpriteRenderer>();
                    var eyeSeq = DOTween.Sequence();
                    eyeSeq.Append(r.DOFade(0.5f, 0.2f));
                    eyeSeq.AppendInterval(0.6f);
                    eyeSeq.Append(r.DOFade(0f, 0.2f));
                    eyeSeq.Play();
                    tool.currentCollider.transform.Find("EyeRed").GetComponent<SpriteRenderer>().DOFade(0f, 0.6f).SetDelay(0.2f);
                    eyeSeq.OnComplete(()=> {
                        SpaPageManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
                        SpaPageManager.Instance.togetherParticle.Play();
                        AudioManager.Instance.PlaySoundEffect("UI/shiny");
                        Destroy(tool.currentCollider.gameObject);
                        serenaAnim.Play("animation");

                        // The second rinsed eye arms step 2. The handler is attached before
                        // BackPosition is called.
                        m_EyeCount++;
                        if (m_EyeCount == 2)
                        {
                            //finish tool2
                            tool.drager.OnTweenOverAction -= OnTool2Back;
                            tool.drager.OnTweenOverAction += OnTool2Back;
                        }

                        tool.drager.BackPosition();
                        tool.SetDragEnable(true);
                        tool.enabled = true;
                        BlockLayer.Remove(0f);
                    });
                });
                // The drop is removed 1.2s after it appears: 0.2s fade-in, 0.6s hold and 0.2s
                // fade-out.
                Destroy(child.gameObject, 1.2f);
            });
    }

    void OnTool2Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool2Back;

        if (!SpaPageManager.Instance.STEP_2)
        {
            SpaPageManager.Instance.quanpingParticle.Play();
            SpaPageManager.Instance.STEP_2 = true;
            SpaPageManager.Instance.CheckLevelComplete(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
    }

    /// <summary>
    /// Disables the scrub tool and removes the dirty-makeup painter. The return handler added here
    /// is never removed, so the STEP_4 check is what keeps its reward from repeating.
    /// </summary>
    public void OnTool4Complete(ScribbleCleanTool tool)
    {
        tool.enabled = false;
        SpaPageManager.Instance.togetherParticle.transform.position = faceDiry.transform.position;
        SpaPageManager.Instance.togetherParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        tool.drager.OnTweenOverAction += (obj) =>
        {
            if (!SpaPageManager.Instance.STEP_4)
            {
                SpaPageManager.Instance.quanpingParticle.Play();
                SpaPageManager.Instance.STEP_4 = true;
                SpaPageManager.Instance.CheckLevelComplete(true);
                AudioManager.Instance.PlaySoundEffect("UI/magic");
            }
        };

        Destroy(makeupDirty.gameObject);
    }

    /// <summary>
    /// Tool 5 only sets m_Tool5Complete; step 5 is awarded later when tool 6 returns, via
    /// CheckTool6Complete.
    /// </summary>
    public void OnTool5Complete(FoamTool tool)
    {
        tool.drager.OnTweenOverAction -= OnTool5Back;
        tool.drager.OnTweenOverAction += OnTool5Back;

        m_Tool5Complete = true;
        // The face-dirt renderer is faded only if it still exists.
        if (faceDiry)
        {
            faceDiry.DOFade(0, 0.5f);
        }

        SpaPageManager.Instance.quanpingsmallParticle.transform.position = new Vector3(0.71f, 1.7f, 0);
        SpaPageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
    }

    /// <summary>
    /// On return, the foam tool is hidden and its sibling Tool6 under the same parent is shown. A
    /// hand tip then points at Tool6.
    /// </summary>
    void OnTool5Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool5Back;
        var tool6Go = drager.transform.parent.Find("Tool6").gameObject;
        tool6Go.SetActive(true);
        drager.gameObject.SetActive(false);
        SpaPageManager.Instance.uiController.ShowHandTip(tool6Go.transform.position, new Vector3(0.68f, 0.89f, 0), 2f);
    }

    /// <summary>
    /// Awards step 5 only after the foam has been applied and only once. The foam tool is reset on
    /// every call either way.
    /// </summary>
    public void CheckTool6Complete()
    {
        if (m_Tool5Complete && !SpaPageManager.Instance.STEP_5)
        {
            SpaPageManager.Instance.quanpingParticle.Play();
            SpaPageManager.Instance.STEP_5 = true;
            SpaPageManager.Instance.CheckLevelComplete(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }

        foamTool.ResetStatus();
    }


    /// <summary>
    /// Plays the small burst and arms OnTool6Back, which calls CheckTool6Complete when the tool
    /// returns.
    /// </summary>
    public void OnTool6Complete(FoamCleanTool tool)
    {
        SpaPageManager.Instance.quanpingsmallParticle.transform.position = new Vector3(0.71f, 1.7f, 0);
        SpaPageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        tool.drager.OnTweenOverAction -= OnTool6Back;
        tool.drager.OnTweenOverAction += OnTool6Back;
    }

    void OnTool6Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool6Back;
        CheckTool6Complete();
    }

    public void ChangeModelAnim()
    {
    }
}
