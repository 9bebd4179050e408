/*
 * Turns horizontal drags into paging: during a drag content's x follows the pointer delta. On
 * release the offset is rounded to a page index and clamped to the children, giving 0 when there
 * are none. Content is then tweened or snapped to minus that index times the page width. A drag
 * start and every GotoPage first kill content's running tween, so two motions never compete.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

///<summary>
///分页滚动视图: content的每个子物体为一页, 页宽为本物体RectTransform的宽度.
///松手后停在最近的一页.
///</summary>
[RequireComponent(typeof(RectTransform))]
public class PageView : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public RectTransform content;       //页的容器, 横向排列.
    public float pageTime = 0.3f;       //翻页动画时间.
    private int m_currentPage;
    public int currentPage{get{return m_currentPage;}}

    private float pageWidth{
        get{return ((RectTransform)transform).sizeDelta.x;}
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        content.DOKill();
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 pos = content.anchoredPosition;
        pos.x += eventData.delta.x;
        content.anchoredPosition = pos;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Width 800 at x -1300 gives 1.625, page 2; x -400 gives 0.5, which rounds to even, page
        // 0.
        GotoPage(Mathf.RoundToInt(-content.anchoredPosition.x / pageWidth), true);
    }

    /// <summary>
    /// 翻到第page页(超出范围时取最近的一页).
    /// </summary>
    public void GotoPage(int page, bool anim)
    {
        m_currentPage = Mathf.Clamp(page, 0, Mathf.Max(content.childCount - 1, 0));
        float x = -m_currentPage * pageWidth;
        content.DOKill();
        if(anim)
        {
            content.DOAnchorPosX(x, pageTime);
        }
        else
        {
            content.anchoredPosition = new Vector2(x, content.anchoredPosition.y);
        }
    }
}
