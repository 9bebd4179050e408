/*
 * Handles the drag-and-drop steps of a classroom scene. Each OnHover handler receives a
 * CollisionTriggerTool, briefly disables its drag and sends its dragger back. Most handlers then
 * hook a one-shot OnTweenOverAction callback that fires when the return ends and opens a popup or
 * finishes a step. Steps 1 to 5 are kept as STEP_ flags on ClassPagemanager, and each completion
 * path checks its flag first so a step counts once. Steps 3 and 5 finish when the tool returns,
 * while steps 1, 2 and 4 finish through the public ToolNComplete methods.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ClassViewController : BaseView {
    [Space]

    public Animator modelAnim;
    public Animator planeAnim;
    public TalkUIController talkUIController;
    public SpriteRenderer housework;
    public SpriteRenderer pen;


    public void Init() {
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }

    public void ShowModel()
    {
    }

    public void OnHoverHouseWork(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        tool.drager.BackPosition();
        // Removing the handler before adding it keeps a single subscription if the tool hovers
        // again before returning, so the popup opens once.
        tool.drager.OnTweenOverAction -= OnTool1Back;
        tool.drager.OnTweenOverAction += OnTool1Back;
        tool.SetDragEnable(true);
        housework.transform.DOScale(Vector3.one, 0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        // The particle is moved to the hit collider before it plays.
        ClassPagemanager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
        ClassPagemanager.Instance.togetherParticle.Play();
    }

    public void OnTool1Back(UGUIDrag drager)
    {
        // The handler removes itself so it runs for this return only.
        drager.OnTweenOverAction -= OnTool1Back;
        BasePopUp.Show<HouseworkPopupCtr>("HouseWorkPopup", housework.transform);
    }

    public void Tool1Complete()
    {
        // The guard makes repeat calls do nothing: no second particle, level check or sound.
        if(ClassPagemanager.Instance.STEP_1)
            return;
        ClassPagemanager.Instance.STEP_1 = true;
        ClassPagemanager.Instance.quanpingParticle.Play();
        ClassPagemanager.Instance.CheckLevelComplete(true);
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        StartCoroutine(LoadSpriteAndReplace("Level2/zuoyeben11.png", housework));
    }

    public void OnHoverPen(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        tool.drager.BackPosition();
        tool.drager.OnTweenOverAction -= OnTool2Back;
        tool.drager.OnTweenOverAction += OnTool2Back;
        tool.SetDragEnable(true);
        AudioManager.Instance.PlaySoundEffect("UI/shiny");

        ClassPagemanager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
        ClassPagemanager.Instance.togetherParticle.Play();
    }

    public void OnTool2Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool2Back;
        BasePopUp.Show<PenPopupCtr>("PenPopup", pen.transform);
    }

    public void Tool2Complete()
    {
        if (ClassPagemanager.Instance.STEP_2)
            return;
        ClassPagemanager.Instance.STEP_2 = true;
        ClassPagemanager.Instance.quanpingParticle.Play();
        ClassPagemanager.Instance.CheckLevelComplete(true);
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        // Unlike the housework, which grows on hover, the pen grows only when its step completes.
        pen.transform.DOScale(Vector3.one, 0.4f);
    }

    public void OnHoverBook(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        tool.drager.BackPosition();
        tool.drager.OnTweenOverAction -= OnTool3Back;
        tool.drager.OnTweenOverAction += OnTool3Back;
        tool.SetDragEnable(true);
        // The hit collider must have a child named "book".
        var book =  tool.currentCollider.transform.Find("book").transform;
        book.DOScale(Vector3.one, 0.4f);
        // Destroy on a component is deferred to the end of the frame, so the collider's transform
        // is still readable below.
        Destroy(tool.currentCollider);
        AudioManager.Instance.PlaySoundEffect("UI/shiny");

        ClassPagemanager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
        ClassPagemanager.Instance.togetherParticle.Play();
    }


    public void OnTool3Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool3Back;
        // Step 3 completes as soon as the tool is back, with no popup.
        if (ClassPagemanager.Instance.STEP_3)
            return;
        ClassPagemanager.Instance.STEP_3= true;
        ClassPagemanager.Instance.quanpingParticle.Play();
        ClassPagemanager.Instance.CheckLevelComplete(true);
        AudioManager.Instance.PlaySoundEffect("UI/magic");
    }

    public void OnHoverPlane(CollisionTriggerTool tool)
    {
        // No OnTweenOverAction hook is added here; the popup is timed by the ShowPlanePopup
        // coroutine instead.
        tool.SetDragEnable(false);
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        // Input stays blocked through the 4.2s "ready" animation and is released just before the
        // popup opens.
        BlockLayer.Show("BlockLayer2");
        planeAnim.gameObject.SetActive(true);
        planeAnim.Play("ready");
        StartCoroutine(ShowPlanePopup());
    }

    public IEnumerator ShowPlanePopup()
    {
        yield return new WaitForSeconds(4.2F);
        BlockLayer.Remove();
        BasePopUp.Show<PlanePopupCtr>("PlanePopup", planeAnim.transform);
    }

    public void Tool4Complete()
    {
        // The plane is hidden even when step 4 was already done.
        planeAnim.gameObject.SetActive(false);
        if(ClassPagemanager.Instance.STEP_4)
            return;
        ClassPagemanager.Instance.STEP_4 = true;
        ClassPagemanager.Instance.quanpingParticle.Play();
        ClassPagemanager.Instance.CheckLevelComplete(true);
        AudioManager.Instance.PlaySoundEffect("UI/magic");
    }

    public void OnHoverTalk(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        tool.drager.BackPosition();
        tool.drager.OnTweenOverAction -= OnTool5Back;
        tool.drager.OnTweenOverAction += OnTool5Back;
        tool.SetDragEnable(true);
        // The model animation plays on hover, and step 5 completes after the tool has returned.
        modelAnim.Play("animation2");
        AudioManager.Instance.PlaySoundEffect("effect/Teenage Girls Laughing",1F,1.8f);
        ClassPagemanager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
        ClassPagemanager.Instance.togetherParticle.Play();
    }

    public void OnTool5Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool5Back;
        if (ClassPagemanager.Instance.STEP_5)
            return;
        ClassPagemanager.Instance.STEP_5 = true;
        ClassPagemanager.Instance.quanpingParticle.Play();
        ClassPagemanager.Instance.CheckLevelComplete(true);
        AudioManager.Instance.PlaySoundEffect("UI/magic");
    }
}
