/*
 * Plays a two-second intro and then runs a drag-and-drop assembly puzzle. After a frame and 0.3 s
 * it moves each child of topParts to the same-named point under bottomPartsPoints while its drag
 * is off, and records the children in order in m_Childs. Once the shaden fade and the wait finish,
 * drags are turned back on and a looping hand hint appears. OnPartHover snaps a dropped part onto
 * its collider, animates it, parents it back under topParts and reapplies the recorded layering
 * through Sort. When placements reach bottomPartsPoints.childCount, Complete plays effects,
 * registers a close listener and closes the popup.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CakePopup : BasePopUp
{
    [Space]
    public Transform topParts;
    [Space]
    public Transform bottomPartsPoints;
    public RectTransform handTip;
    public UITouchScale closeBtn;
    public Image shaden;
    /// <summary>
    /// Filled once in Init in the original child order of topParts; Sort uses each part's position
    /// in this list as its sibling index, so this order decides which part draws on top.
    /// </summary>
    private List<Transform> m_Childs = new List<Transform>();

    /// <summary>
    /// Incremented only when a part's final rotation tween completes; reaching
    /// bottomPartsPoints.childCount starts Complete.
    /// </summary>
    private int m_placedCount;
    /// <summary>
    /// Incremented at once on every drop, before any animation has run.
    /// </summary>
    private int m_droppedCount;
    protected override void OnStart()
    {
        base.OnStart();
    }

    protected override void OnShow()
    {
        base.OnShow();
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(0.3f);
        AudioManager.Instance.PlaySoundEffect("effect/cracking", 1);
        for (int i = 0; i < topParts.childCount; i++)
        {
            Transform tmp = topParts.GetChild(i);
            // Each top part needs a child of bottomPartsPoints with exactly the same name, or
            // target is null here.
            Transform target = bottomPartsPoints.Find(tmp.name);
            tmp.DOLocalMove(target.localPosition, 2f).SetEase(Ease.InOutQuart);
            // The first two children shrink to 0.55 and every other child to 0.75 while they fly
            // to their points.
            if (i == 0 || i == 1)
            {
                tmp.DOScale(0.55f, 2f);
            }
            else
            {
                tmp.DOScale(0.75f, 2f);
            }
            tmp.DOLocalRotate(target.localEulerAngles, 2, RotateMode.FastBeyond360);
            tmp.GetComponent<UGUIDrag>().enabled = false;
            m_Childs.Add(tmp);
        }

        shaden.CrossFadeAlpha(1f, 2, false);
        yield return new WaitForSeconds(2);

        for (int i = 0; i < topParts.childCount; i++)
        {
            Transform tmp = topParts.GetChild(i);
            tmp.GetComponent<UGUIDrag>().enabled = true;
        }
        handTip.gameObject.SetActive(true);
        // The hint moves to y = -17 over 2 s, jumps back and repeats forever.
        handTip.DOAnchorPosY(-17, 2).SetLoops(-1, LoopType.Restart);
    }

    /// <summary>
    /// m_droppedCount counts drops at once. m_placedCount counts finished animations, and only
    /// m_placedCount triggers completion.
    /// </summary>
    public void OnPartHover(CollisionTriggerTool tool)
    {
        m_droppedCount++;
        // On the last drop closeBtn is disabled while that part's animation is still running.
        if (m_droppedCount == bottomPartsPoints.childCount)
        {
            closeBtn.enabled = false;
        }
        Transform part = tool.transform;
        Transform dest = tool.currentCollider.transform;

        // Timeline from the drop: 0–0.5 s move onto the collider, 0.5–1 s grow to 1.5x, then 1–2.5
        // s shrink back to 1x while spinning two extra turns (720°) into the collider's angle.
        part.DOMove(dest.position, .5f);

        part.DOScale(Vector3.one * 1.5f, .5f).SetDelay(.5f);
        AudioManager.Instance.PlaySoundEffect("UI/Click", 1);
        part.DOScale(Vector3.one, 1.5f).SetDelay(1).SetEase(Ease.InBack);

        part.DOLocalRotate(dest.localEulerAngles + new Vector3(0, 0, 360 * 2), 1.5f, RotateMode.FastBeyond360)
            .SetEase(Ease.InOutQuart).SetDelay(1).OnComplete(delegate ()
            {
                // Parenting back under topParts puts the part last among its siblings, so Sort
                // runs right after to restore the recorded order.
                part.SetParent(topParts);

                Sort();
                CoffeePageManager.Instance.togetherParticle.transform.position = dest.position;
                CoffeePageManager.Instance.togetherParticle.Play();

                AudioManager.Instance.PlaySoundEffect("UI/shiny", 1);
                m_placedCount++;
                if (m_placedCount == bottomPartsPoints.childCount)
                {
                    BlockLayer.Show("BlockLayer2");
                    StartCoroutine(Complete());
                }
            });
        // The collider, the drag component and the tool are destroyed straight away, while the
        // tweens keep running on the part's Transform.
        Destroy(tool.currentCollider);
        Destroy(tool.drager);
        Destroy(tool);
    }

    IEnumerator Complete()
    {
        yield return new WaitForSeconds(0.5f);
        CoffeePageManager.Instance.quanpingsmallParticle.transform.position = Vector3.up;
        CoffeePageManager.Instance.quanpingsmallParticle.Play();

        AudioManager.Instance.PlaySoundEffect("UI/theStarsFlash", 1);
        yield return new WaitForSeconds(2);
        BlockLayer.Remove();

        // The listener is added before Close so Tool3Complete runs when the popup closes.
        onCloseEvent.AddListener(() =>
        {
            CoffeePageManager.Instance.viewController.Tool3Complete();
        });

        Close();
    }
    /// <summary>
    /// 调整3-3层级
    /// </summary>
    void Sort()
    {
        // Example: with m_Childs [A, B, C], any of them now under topParts is moved to sibling
        // index 0, 1 or 2 respectively.
        for (int i = 0; i < m_Childs.Count; i++)
        {
            if (m_Childs[i].parent == topParts)
            {
                m_Childs[i].SetSiblingIndex(i);
            }
        }
    }
}
