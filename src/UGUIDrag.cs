/*
 * Moves dragTarget with the pointer, keeping the offset they had when the drag began, and on
 * release tweens it back in local space to where it began. Listeners follow along through the
 * events. With sendHoverEvent, a per-frame 2D overlap test at the trigger point sends the named
 * method to this object's scripts, and one out-message follows when contact ends. With canDrag
 * false, movement and hover stop, and release only ends the drag, leaving the return to a later
 * BackPosition call.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

///<summary>
///工具的拖拽脚本: 拖拽时dragTarget跟随手指, 松手后缓动回原位.
///拖拽中可按方法名向本物体发送碰撞(hover)消息.
///</summary>
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public event Action<UGUIDrag> OnBeginDragAction;
    public event Action<UGUIDrag> OnDragAction;
    public event Action<UGUIDrag> OnEndDragAction;
    public event Action<UGUIDrag> OnTweenStartAction;      //开始缓动回原位.
    public event Action<UGUIDrag> OnTweenOverAction;       //缓动回到原位.

    public bool canDrag = true;
    public Transform dragTarget;        //跟随手指移动的物体, 默认为自己.
    public Transform triggerPos;        //触发点, 为空时即dragTarget的位置.
    public float backTime = 0.3f;       //回到原位的时间.

    [Header("Hover")]
    public bool sendHoverEvent;         //拖拽时触发点碰到物体, 每帧发送onHoverMethodName(Collider2D[]).
    public string onHoverMethodName;
    public string onHoverOutMethodName; //离开碰撞物体时发送一次.

    private bool m_isDragging;
    public bool isDragging{get{return m_isDragging;}}
    private bool m_isBacking;
    private bool m_isHovering;
    private Tween m_backTween;
    private Vector3 m_originPos;        //原位(dragTarget的localPosition).
    /// <summary>
    /// Keeps the target from jumping to the finger. A target at (2, 0) grabbed at (1.5, 0) gives
    /// (0.5, 0), so a pointer at (3, 0) puts it at (3.5, 0).
    /// </summary>
    private Vector3 m_pointerOffset;    //手指到dragTarget的偏移.

    /// <summary>
    /// 触发点的世界坐标.
    /// </summary>
    public Vector3 triggerPoint{
        get{return triggerPos ? triggerPos.position : dragTarget.position;}
    }
    /// <summary>
    /// dragTarget相对触发点的偏移: 触发点位于P时, dragTarget位于P + orginToTriggerOffset.
    /// </summary>
    public Vector3 orginToTriggerOffset{
        get{return dragTarget.position - triggerPoint;}
    }

    void Awake()
    {
        if(!dragTarget)
        {
            dragTarget = transform;
        }
        m_originPos = dragTarget.localPosition;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // A begin while a drag is already running is ignored.
        if(!canDrag || m_isDragging)
        {
            return;
        }
        // A drag that interrupts the way back keeps the old home.
        if(m_isBacking)
        {
            // Killed without completing, so the target stays where it is and that return never
            // raises OnTweenOverAction.
            m_backTween.Kill();
            m_isBacking = false;
        }
        else
        {
            m_originPos = dragTarget.localPosition;
        }
        m_isDragging = true;
        m_pointerOffset = dragTarget.position - ScreenToWorld(eventData.position);
        OnBeginDragAction?.Invoke(this);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if(!m_isDragging || !canDrag)
        {
            return;
        }
        dragTarget.position = ScreenToWorld(eventData.position) + m_pointerOffset;
        OnDragAction?.Invoke(this);
    }

    /// <summary>
    /// 松手: 可拖拽时回到原位; 不可拖拽时(工具正在播放动画)由调用者决定何时BackPosition.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if(!m_isDragging)
        {
            return;
        }
        if(canDrag)
        {
            BackPosition();
        }
        else
        {
            StopDragging();
        }
    }

    /// <summary>
    /// 结束拖拽(如还在拖拽), 并缓动回原位, 完成后触发OnTweenOverAction.
    /// </summary>
    public void BackPosition()
    {
        if(m_isDragging)
        {
            StopDragging();
        }
        // Calling this again mid-return restarts the tween from the current spot with a full
        // backTime.
        if(m_isBacking)
        {
            m_backTween.Kill();
        }
        m_isBacking = true;
        OnTweenStartAction?.Invoke(this);
        m_backTween = dragTarget.DOLocalMove(m_originPos, backTime).OnComplete(() => {
            m_isBacking = false;
            OnTweenOverAction?.Invoke(this);
        });
    }

    void StopDragging()
    {
        m_isDragging = false;
        // Hover-out is sent before OnEndDragAction listeners run.
        HoverOut();
        OnEndDragAction?.Invoke(this);
    }

    void Update()
    {
        if(!m_isDragging || !canDrag || !sendHoverEvent)
        {
            return;
        }
        Collider2D[] hovers = Physics2D.OverlapPointAll(triggerPoint);
        if(hovers.Length > 0)
        {
            m_isHovering = true;
            // Sent every frame the overlap lasts, with all colliders at the point, not only on
            // entering.
            SendMessage(onHoverMethodName, hovers);
        }
        else
        {
            HoverOut();
        }
    }

    void HoverOut()
    {
        if(m_isHovering)
        {
            m_isHovering = false;
            SendMessage(onHoverOutMethodName);
        }
    }

    Vector3 ScreenToWorld(Vector2 screenPos)
    {
        Vector3 pos = Camera.main.ScreenToWorldPoint(screenPos);
        // The screen point goes in with z 0; taking the target's z keeps its depth fixed while
        // dragged.
        pos.z = dragTarget.position.z;
        return pos;
    }
}
