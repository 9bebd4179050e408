/*
 * Paints the painter at the drag's trigger point on each drag event. The first time progress
 * reaches completeRate, it fires onComplete with the tool. Start initialises the painter if
 * nothing has yet, and ending a drag ends the stroke, so the next drag starts a new one.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A non-generic subclass lets Unity serialise the event and show it in the Inspector.
/// </summary>
[Serializable]
public class ScribbleCleanEvent : UnityEvent<ScribbleCleanTool> {}

///<summary>
///涂抹工具, 继承BaseTool: 拖到画布(painter)上时在触发点涂抹,
///完成度达到completeRate时触发onComplete(传入工具本身). 如: 擦掉脸上的脏妆.
///</summary>
public class ScribbleCleanTool : BaseTool
{
    [Header("Scribble Tool")]
    public RenderTexturePainter painter;        //涂抹的画布.
    public float completeRate = 0.8f;           //完成所需的完成度.
    [SerializeField]
    protected ScribbleCleanEvent m_onComplete = new ScribbleCleanEvent();
    public ScribbleCleanEvent onComplete{
        get{return m_onComplete;}
    }
    protected bool m_isComplete;

    /// <summary>
    /// 完成度: 画布上涂抹过的比例.
    /// </summary>
    protected virtual float progress{
        get{return painter.coverage;}
    }

    protected override void Start()
    {
        base.Start();
        if(!painter.isInited)
        {
            painter.Init();
        }
    }

    /// <summary>
    /// 拖拽中: 在触发点涂抹并检查是否完成.
    /// </summary>
    protected override void OnDragTool(UGUIDrag drag)
    {
        base.OnDragTool(drag);
        // Completes once; the painter may be gone after that.
        if(m_isComplete)
        {
            return;
        }
        // Drawing gets no camera, so both conversions use Camera.main.
        painter.Drawing(Camera.main.WorldToScreenPoint(drag.triggerPoint));
        if(progress >= completeRate)
        {
            m_isComplete = true;
            m_onComplete.Invoke(this);
        }
    }

    protected override void OnDragToolEnd(UGUIDrag drag)
    {
        base.OnDragToolEnd(drag);
        if(painter)
        {
            painter.EndDraw();
        }
    }
}
