/*
 * Runs the hallway scene of the first level. Dragging a tool onto a hotspot sends the dragged item
 * back to where it started. When that return tween ends, a popup opens for the locker, timetable,
 * makeup, bag or watch. Each first completion of a step sets a flag on HallwayPageManager and asks
 * it to check for level completion. A ringing phone then leads into two scripted dialogues. Both
 * use m_index and the m_ talk fields as shared cursors, and the second ends by showing the
 * level-complete screen.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

/// <summary>
/// 走廊的ViewController
/// </summary>
public class HallwayPageViewController : BaseView
{
    [Space]
    public Transform container;
    public SpriteRenderer locker;
    public Transform watch;
    /// <summary>
    /// Bag objects that Tool4Complete switches on each time the bag popup is finished.
    /// </summary>
    public Transform[] bags;

    [Header("makeup部分")]
    public RenderTexturePainter eyeShadow;
    public RenderTexturePainter lipstickCanvas;
    public SpriteRenderer eyelash;
    public SpriteRenderer blusher;

    [Header(" ")]
    public Transform phone;
    [Header(" ")]
    public Transform timetable;

    /// <summary>
    /// Optional pointer hint; ShowPhone checks it with Unity's implicit bool, so an unassigned
    /// field is skipped.
    /// </summary>
    public Transform handTip;

    public Animator serenaAnim, katieAnim;
    public TalkUIController talkUIController;

    /// <summary>
    /// Set to true while the makeup path animation runs, so ZoomIn will not shrink the head
    /// mid-sequence; ZoomOutHead and the sequence's completion clear it.
    /// </summary>
    private bool m_doAnimation;


    /// <summary>
    /// Current dialogue line: animation names for Serena (A) and Katie (B), subtitle text and voice
    /// path, filled by the switch in StartStory or Story2.
    /// </summary>
    private string m_AmodelAnim, m_BmodelAnim, m_talkText, m_talkVoPath;
    /// <summary>
    /// Cursor into the current dialogue; it counts 0 to 2 in StartStory, is reset to 0 by KatieOut,
    /// then counts 0 to 4 in Story2.
    /// </summary>
    private int m_index;
    /// <summary>
    /// True when Serena speaks, which puts the line in the left panel; false puts it in the right
    /// panel.
    /// </summary>
    private bool m_Atalk;

    /// <summary>
    /// Endless ring wobble created by ShowPhone and killed by OnBeginPhone.
    /// </summary>
    private Sequence m_phoneSeq;

    /// <summary>
    /// 初始化数据
    /// </summary>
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

    /// <summary>
    /// 放大主角头部
    /// </summary>
    public void ZoomOutHead()
    {
        m_doAnimation = false;
        // Scale and move use the same 0.4 s OutSine ease so the head zooms and slides into view
        // together.
        container.DOScale(1.5f, 0.4f).SetEase(Ease.OutSine);
        container.DOLocalMove(new Vector3(1.22f, 0, 0), 0.4f).SetEase(Ease.OutSine);
    }

    /// <summary>
    /// 缩小主角头部
    /// </summary>
    public void ZoomIn()
    {
        // Skipped while the makeup animation owns the container; OnHoverMakeUp clears the flag
        // before it calls this.
        if (!m_doAnimation)
        {
            container.DOScale(1f, 0.4f).SetEase(Ease.OutSine);
            container.DOLocalMove(Vector3.zero, 0.4f).SetEase(Ease.OutSine);
        }
    }

    public void OnHoverLocker(CollisionTriggerTool tool)
    {
        // Dragging is turned off while the item returns home. The handler is removed before it is
        // added so the return tween never fires OnTool1Back twice. The same pattern is used for
        // tools 2, 4 and 5.
        tool.SetDragEnable(false);
        tool.drager.BackPosition();
        tool.drager.OnTweenOverAction -= OnTool1Back;
        tool.drager.OnTweenOverAction += OnTool1Back;
        tool.SetDragEnable(true);
    }

    public void OnTool1Back(UGUIDrag drager)
    {
        // The handler removes itself, so the locker bar opens only once per drop.
        drager.OnTweenOverAction -= OnTool1Back;
        HallwayPageManager.Instance.uiController.ShowSecondBar(HallwayPageManager.Instance.uiController.lockerIcons);
    }

    public void ChangeLocker(GameObject go)
    {
        // The locker number comes from the text after the last underscore plus one. For example,
        // "locker_2" gives 2 + 1 = 3 and loads "Level1/locker/3.png". A name with no underscore
        // parses the whole name, and int.Parse throws if that is not a number.
        int index = int.Parse(go.name.Substring(go.name.LastIndexOf("_") + 1)) + 1;
        StartCoroutine(LoadSpriteAndReplace(string.Format("Level1/locker/{0}.png", index), locker));

        // Sets the praise voice pool first so PlayRandomSound picks from these three clips.
        GamePageManager.gamePageInstance.SetSounds("lv1/perfect", "lv1/amazing", "lv1/stunning");
        GamePageManager.gamePageInstance.PlayRandomSound();

        AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f, 0);
        HallwayPageManager.Instance.togetherParticle.transform.position = new Vector3(0.69f, 2.48f, 0f);
        HallwayPageManager.Instance.togetherParticle.Play();
    }

    public void OnHoverTimeTable(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        tool.drager.BackPosition();
        tool.drager.OnTweenOverAction -= OnTool2Back;
        tool.drager.OnTweenOverAction += OnTool2Back;
        tool.SetDragEnable(true);
    }

    public void OnTool2Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool2Back;
        BasePopUp.Show<TimetablePopupCtr>("TimetablePopup", drager.transform);
    }

    public void Tool2Complete()
    {
        // Only the first completion sets STEP_2, plays the full-screen particle and runs the level
        // check. Later calls do nothing at all.
        if (!HallwayPageManager.Instance.STEP_2)
        {
            HallwayPageManager.Instance.STEP_2 = true;
            HallwayPageManager.Instance.quanpingParticle.Play();
            HallwayPageManager.Instance.CheckLevelComplete(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic", 1f, 0f);
            HallwayPageManager.Instance.togetherParticle.transform.position = timetable.position;
            HallwayPageManager.Instance.togetherParticle.Play();
            // Shrinks the timetable to 15% of unit scale once it has been filled in.
            timetable.localScale = Vector3.one * 0.15f;
            AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f, 0f);
        }
    }

    public void OnHoverMakeUp(CollisionTriggerTool tool)
    {
        // Blocks ZoomIn and both the tool component and its dragging for the whole four-leg
        // motion.
        m_doAnimation = true;
        tool.enabled = false;
        tool.SetDragEnable(false);
        Sequence seq = DOTween.Sequence();
        Transform t = tool.currentCollider.transform;
        // The drag target moves in turn to the first four children of the hit collider, each leg
        // taking 0.4 s, so the collider object needs at least four children as path points.
        seq.Append(tool.drager.dragTarget.DOMove(t.GetChild(0).position, 0.4f));
        seq.Append(tool.drager.dragTarget.DOMove(t.GetChild(1).position, 0.4f));
        seq.Append(tool.drager.dragTarget.DOMove(t.GetChild(2).position, 0.4f));
        seq.Append(tool.drager.dragTarget.DOMove(t.GetChild(3).position, 0.4f));
        seq.Play();
        // The block layer stays up through the animation, the return tween and OnTool3Back, which
        // removes it as the makeup popup opens.
        BlockLayer.Show("BlockLayer2");
        seq.OnComplete(() =>
        {
            tool.drager.OnTweenOverAction -= OnTool3Back;
            tool.drager.OnTweenOverAction += OnTool3Back;
            tool.drager.BackPosition();
            tool.SetDragEnable(true);
            tool.enabled = true;
            m_doAnimation = false;
            // ZoomIn runs only now, after m_doAnimation is back to false, so the head shrinks once
            // the makeup pass ends.
            ZoomIn();
        });
    }

    public void OnTool3Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool3Back;
        BlockLayer.Remove(0f);
        BasePopUp.Show<MakeupEyePopupController>("MakeupEyePopup", drager.transform);
    }

    public void RefreshMakeup(MakeupEyePopupController ctr)
    {
        // Each painter is initialised on demand so that canvasMat exists before its texture is
        // read or replaced.
        if (!eyeShadow.isInited)
        {
            eyeShadow.Init();
        }
        if (eyeShadow.canvasMat.mainTexture!=null)
        {
            // The texture currently on the face is destroyed before the popup's texture is put in
            // its place.
            Destroy(eyeShadow.canvasMat.mainTexture);
        }
        if (!lipstickCanvas.isInited)
        {
            lipstickCanvas.Init();
        }
        if (lipstickCanvas.canvasMat.mainTexture != null)
        {
            Destroy(lipstickCanvas.canvasMat.mainTexture);
        }


        // The face materials take the popup's own texture and mask references, and the blend
        // source is set to SrcAlpha.
        lipstickCanvas.canvasMat.mainTexture = ctr.lisptickPaint.canvasMat.mainTexture;
        lipstickCanvas.canvasMat.SetFloat("_BlendSrc", (float)UnityEngine.Rendering.BlendMode.SrcAlpha);
        lipstickCanvas.maskTexture = ctr.lisptickPaint.maskTexture;

        eyeShadow.canvasMat.mainTexture = ctr.eyeshadowPaint.canvasMat.mainTexture;
        eyeShadow.canvasMat.SetFloat("_BlendSrc", (float)UnityEngine.Rendering.BlendMode.SrcAlpha);
        eyeShadow.maskTexture = ctr.eyeshadowPaint.maskTexture;

        blusher.sprite = ctr.blusher.sprite;
        eyelash.sprite = ctr.eyelash.sprite;

        // The first makeup result completes STEP_3 with the magic sound. Any later redo plays only
        // the shiny sound, but the face still updates and the sparkle still plays.
        if (!HallwayPageManager.Instance.STEP_3)
        {
            HallwayPageManager.Instance.quanpingParticle.Play();
            HallwayPageManager.Instance.STEP_3 = true;
            HallwayPageManager.Instance.CheckLevelComplete(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic", 1f,0);
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f, 0);
        }

        HallwayPageManager.Instance.togetherParticle.transform.position = new Vector3(0.27f,2.91f,0f);
        HallwayPageManager.Instance.togetherParticle.Play();
    }

    public void Tool3Complete()
    {
    }

    public void OnHoverBag(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        tool.drager.BackPosition();
        tool.drager.OnTweenOverAction -= OnTool4Back;
        tool.drager.OnTweenOverAction += OnTool4Back;
        tool.SetDragEnable(true);
    }

    public void OnTool4Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool4Back;
        BasePopUp.Show<BagPopupCtr>("BagPopup",drager.transform);
    }

    public void Tool4Complete()
    {
        // Only the first call sets STEP_4 and runs the level check, but the bags are shown on
        // every call.
        if (!HallwayPageManager.Instance.STEP_4)
        {
            HallwayPageManager.Instance.STEP_4 = true;
            HallwayPageManager.Instance.quanpingParticle.Play();
            HallwayPageManager.Instance.CheckLevelComplete(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic", 1f, 0);
        }
        foreach(Transform b in bags)
        {
            b.gameObject.SetActive(true);
        }
    }

    public void OnHoverWatch(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        tool.drager.BackPosition();
        tool.drager.OnTweenOverAction -= OnTool5Back;
        tool.drager.OnTweenOverAction += OnTool5Back;
        tool.SetDragEnable(true);
    }

    public void OnTool5Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool5Back;
        BasePopUp.Show<WatchPopupCtr>("WatchPopup", drager.transform);
    }

    public void Tool5Complete()
    {
        // Same one-time completion as the bag; the watch is shown on every call.
        if (!HallwayPageManager.Instance.STEP_5)
        {
            HallwayPageManager.Instance.STEP_5 = true;
            HallwayPageManager.Instance.quanpingParticle.Play();
            HallwayPageManager.Instance.CheckLevelComplete(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic", 1f, 0);
        }
        watch.gameObject.SetActive(true);
    }

    public IEnumerator ShowPhone()
    {
        // Snaps the phone out to x = 80 before the delayed slide in.
        phone.DOLocalMoveX(80, 0.4f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.2f);
        // The phone is first sent to x = 80, then over the next 0.4 s to x = -85; the ring starts
        // once it is there.
        yield return phone.DOLocalMoveX(-85, 0.4f).SetDelay(0.4f).WaitForCompletion();

        m_phoneSeq = DOTween.Sequence();
        // One ring cycle tilts to +20°, to -20° and back to 0° over 0.4 s, then waits 1 s.
        // SetLoops(-1) repeats it until OnBeginPhone kills it.
        m_phoneSeq.Append(phone.DOLocalRotate(new Vector3(0, 0, 20), 0.1f).OnPlay(()=> {
            AudioManager.Instance.PlayMusic("effect/phonemsg",1,true,false);
        }));
        m_phoneSeq.Append(phone.DOLocalRotate(new Vector3(0, 0, -20), 0.2f));
        m_phoneSeq.Append(phone.DOLocalRotate(new Vector3(0, 0, 0), 0.1f));
        m_phoneSeq.AppendInterval(1f);
        m_phoneSeq.SetLoops(-1);
        m_phoneSeq.Play();

        if (handTip)
        {
            // Earlier tweens on the hint are killed without completing them before the loop
            // restarts from (2.49, -0.31).
            handTip.DOKill(false);
            handTip.gameObject.SetActive(true);
            handTip.position = new Vector3(2.49f, -0.31f, 0);
            handTip.DOMove(new Vector3(-0.21f, 0.46f, 0), 1.2f).SetLoops(-1, LoopType.Restart);
        }
    }

    public void OnBeginPhone()
    {
        // Stops the looping ring sound and levels the phone, then kills the wobble so it cannot
        // tilt the phone again.
        AudioManager.Instance.StopMusicByPath("effect/phonemsg");
        phone.eulerAngles = Vector3.zero;
        m_phoneSeq.Kill();
    }

    public void OnHoverPhone(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        serenaAnim.Play("3");

        // The dropped tool is destroyed, so this hotspot can start the dialogue only once.
        Destroy(tool.gameObject);
        StartCoroutine(StartStory());

        lipstickCanvas.gameObject.SetActive(false);
    }

    private IEnumerator StartStory()
    {
        // Waits for the end of the frame before setting up the next line.
        yield return new WaitForEndOfFrame();
        switch (m_index)
        {
            case 0:
                m_AmodelAnim = "3";
                m_BmodelAnim = string.Empty;
                m_talkText = "Hi, Serena, I don't think Katie really wants to be your friend. ";
                m_talkVoPath = "Level1/elaine1-1";
                m_Atalk = false;
                break;
            case 1:
                m_AmodelAnim = "3";
                m_BmodelAnim = string.Empty;
                m_talkText = "You should keep some distance from her and try not to get too attached. Have you heard the rumors about her?";
                m_talkVoPath = "Level1/elaine1-2";
                m_Atalk = false;
                break;
            case 2:
                m_AmodelAnim = "serena1-1";
                m_BmodelAnim = string.Empty;
                m_talkText = "Okay. Thanks, Elaine, but I feel like she is not as terrible as everyone makes her out to be. Don't worry.";
                m_talkVoPath = "Level1/serena1-1";
                m_Atalk = true;
                break;
               
        }

        talkUIController.gameObject.SetActive(true);
        if (m_Atalk)
        {
            talkUIController.ShowLeft(m_talkText, m_talkVoPath,false);
        }
        else
        {
            // Right-side lines pass true as the third argument and left-side lines pass false; in
            // Story2 every line passes false.
            talkUIController.ShowRight(m_talkText, m_talkVoPath, true);
        }
        serenaAnim.Play(m_AmodelAnim);
        talkUIController.ShowNextBtn();
        talkUIController.onNext += () =>
        {
            talkUIController.StopSound();
            talkUIController.Hide();
            talkUIController.btnNext.gameObject.SetActive(false);
            m_index++;
            // After the third line (index 3) the dialogue box closes and Katie enters; otherwise
            // the next line is set up.
            if (m_index == 3)
            {
                talkUIController.gameObject.SetActive(false);
                StartCoroutine(KatieOut());
            }
            else
            {
                StartCoroutine(StartStory());
            }
        };
    }

    private IEnumerator KatieOut()
    {
        // Katie's portrait goes into the image behind the left text for the second dialogue,
        // looked up under the key "Level1/katie.png".
        talkUIController.leftTxt.GetComponent<Image>().sprite = loadedSprite["Level1/katie.png"];
        katieAnim.Play("0");
        // Waits 3.2 s for Katie's entry animation "0" before her dialogue starts.
        yield return new WaitForSeconds(3.2f);
        // Resets the shared cursor so Story2 begins with its first line.
        m_index = 0;
        StartCoroutine(Story2());
    }


    private IEnumerator Story2()
    {
        yield return new WaitForEndOfFrame();
        switch (m_index)
        {
            // Five lines that alternate between Katie (even index, right panel) and Serena (odd
            // index, left panel). Each case sets both characters' animations.
            case 0:
                m_AmodelAnim = "3";
                m_BmodelAnim = "katie1-1";
                m_talkText = "Hey, what are you doing here? ";
                m_talkVoPath = "Level1/katie1-1";
                m_Atalk=false;
                break;
            case 1:
                m_AmodelAnim = "serena1-2";
                m_BmodelAnim = "5";
                m_talkText = "Nothing. I am on my way to Professor William’s math class. What about you?";
                m_talkVoPath = "Level1/serena1-2";
                m_Atalk = true;
                break;
            case 2:
                m_AmodelAnim = "1-4";
                m_BmodelAnim = "katie1-2";
                m_talkText = "Oh! Really? That’s where I am headed too.";
                m_talkVoPath = "Level1/katie1-2";
                m_Atalk = false;
                break;
            case 3:
                m_AmodelAnim = "serena1-3";
                m_BmodelAnim = "5";
                m_talkText = "It's almost time for class. Let's go.";
                m_talkVoPath = "Level1/serena1-3";
                m_Atalk = true;
                break;
            case 4:
                m_AmodelAnim = "1-4";
                m_BmodelAnim = "katie1-2";
                m_talkText = "Okay, let’s go.";
                m_talkVoPath = "Level1/katie1-3";
                m_Atalk = false;
                break;
        }

        talkUIController.gameObject.SetActive(true);
        if (m_Atalk)
        {
            talkUIController.ShowLeft(m_talkText, m_talkVoPath,false);
        }
        else
        {
            talkUIController.ShowRight(m_talkText, m_talkVoPath,false);
        }
        serenaAnim.Play(m_AmodelAnim);
        katieAnim.Play(m_BmodelAnim);
        talkUIController.ShowNextBtn();
        talkUIController.onNext += () =>
        {
            talkUIController.StopSound();
            talkUIController.Hide();
            talkUIController.btnNext.gameObject.SetActive(false);
            m_index++;
            // After the fifth line (index 5) the dialogue closes and the manager's level-complete
            // coroutine runs.
            if (m_index == 5)
            {
                talkUIController.gameObject.SetActive(false);
                StartCoroutine(HallwayPageManager.Instance.ShowLevelComplete());
            }
            else
            {
                StartCoroutine(Story2());
            }
        };
    }

}
