/*
 * Extends the drag tool so that, while it is dragged, it reacts to overlapping a configured set of
 * 2D colliders. Those colliders are enabled only between drag begin and drag end. UGUIDrag reports
 * overlaps through OnHover and OnHoverOut, which play a particle and raise hover events, limited
 * to one per drag when sendHoverEvtOnce is set. m_sendCount is reset at each drag begin and by
 * ResetStatus.
 */
using UnityEngine;
using UnityEngine.Events;
///<summary>
///碰撞时触发事件的工具,继承BaseTool.
///如:风扇工具.
///</summary>
public class CollisionTriggerTool : BaseTool
{

    [Header("Collision Trigger Tool")]
	public bool sendHoverEvtOnce;       //每拖拽就发送一次碰撞事件.
	public Collider2D[] colliders;		//碰撞物体容器.
	public Transform collidersContainer;		//碰撞物体容器.
	public ParticleSystem dragingParticle;		//拖拽工具时的粒子.
	public ParticleSystem hoverParticle;		//工具碰撞时的粒子.
    protected int m_sendCount;
    private Collider2D m_currentCollider;       //或许当前被碰撞的物体.
    public Collider2D currentCollider{
        get{return m_currentCollider;}
    }
    [SerializeField]
    protected UnityEvent m_onHoverCollisions = new UnityEvent();    
    public UnityEvent onHoverCollisionsEvt{
        get{return m_onHoverCollisions;}
    }
    [SerializeField]
    protected UnityEvent m_onHoverOut = new UnityEvent();          //碰撞结束时触发.
    public UnityEvent onHoverOutEvt{
        get{return m_onHoverOut;}
    }
    /// <summary>
    /// 工具的初始化.
    /// </summary>
    protected override void Start()
    {
        base.Start();
		if(m_drag)
        {
			// UGUIDrag calls OnHover and OnHoverOut on this object by method name, so renaming
			// either method breaks hover handling.
			m_drag.sendHoverEvent = true;
			m_drag.onHoverMethodName = "OnHover";
			m_drag.onHoverOutMethodName = "OnHoverOut";
		}
        if(collidersContainer != null)
        {
            // A container replaces any inspector-set colliders with every Collider2D found under
            // it.
            colliders = collidersContainer.GetComponentsInChildren<Collider2D>();
        }
        if(colliders != null)
        {
            // Colliders start disabled so nothing can be hit before the first drag.
            foreach (Collider2D cd in colliders)
            {
                if(cd)
                    cd.enabled = false;
            }
        }
    }

    /// <summary>
    /// Raises the hover event.   
    /// 当前物体与其他物体碰撞触发事件.
    /// </summary>
    /// <param name="hoverObjs">Hover objects.</param>
    protected virtual void OnHover(Collider2D [] hoverObjs)
    {
        if(sendHoverEvtOnce && m_sendCount > 0)
        {
            return;
        }
        // An empty or missing collider list means hovers never count.
        if(colliders != null && colliders.Length > 0)
        {
            bool valid = false;         
            foreach (Collider2D col in hoverObjs)
            {
                foreach (Collider2D item in colliders)
                {
                    // m_currentCollider becomes the first match in hoverObjs order; later matches
                    // only confirm validity.
                    if(col == item){
                        if(!valid){
                            m_currentCollider = col;
                        }
                        valid = true;
                    }
                }
            }

            if(valid)
            {
                //当前物体播放粒子效果.
                if(hoverParticle && !hoverParticle.isPlaying)
				{
					hoverParticle.Play();
				}
                // Counted for each valid hover; with sendHoverEvtOnce the first one per drag
                // blocks the rest until the count is reset.
                m_sendCount ++;
                //触发事件.
                m_onHoverCollisions.Invoke();
            }
        }
    }

    /// <summary>
    /// Raises the hover out event.     //碰撞事件结束.
    /// </summary>
    protected virtual void OnHoverOut()
    {
        if(hoverParticle)
		{
            hoverParticle.Stop();
		}
        m_onHoverOut.Invoke();
    }

    /// <summary>
    /// Raises the drag tool begin event.   //开始拖拽工具.
    /// </summary>
    /// <param name="drag">Drag.</param>
    protected override void OnDragToolBegin(UGUIDrag drag)
	{
	    base.OnDragToolBegin(drag);
        if(colliders != null && colliders.Length > 0)
        {
            if(colliders != null)
            {
                foreach (Collider2D cd in colliders)
                {
                    if(cd)
                        cd.enabled = true;
                }
            }
        }
        if(dragingParticle)
        {
            dragingParticle.Play();
        }
        m_OnToolStart.Invoke();
        // Reset after the start events so counting begins fresh for this drag.
        m_sendCount = 0;
    }
    /// <summary>
    /// Raises the drag tool end event.     //结束拖拽工具.
    /// </summary>
    /// <param name="drag">Drag.</param>
    protected override void OnDragToolEnd(UGUIDrag drag)
    {
        base.OnDragToolEnd(drag);
        if(colliders != null && colliders.Length > 0)
        {
            if(colliders != null)
            {
                foreach (Collider2D cd in colliders)
                {
                    if(cd)
                        cd.enabled = false;
                }
            }
        }
        if(dragingParticle)
        {
            dragingParticle.Stop();
        }
        // Stops the hover particle in case the drag ended while still over a collider.
        if(hoverParticle && hoverParticle.isPlaying)
		{
            hoverParticle.Stop();
		}
        m_OnToolEnd.Invoke();
    }

    public override void ResetStatus()
    {
        // With keepStatus the colliders keep their enabled state; the send count is reset either
        // way.
        if(!keepStatus)
        {
            foreach (Collider2D cd in colliders)
            {
                if(cd)
                    cd.enabled = false;
            }
        }
        m_sendCount = 0;
    }

    private void OnDisable(){
        // Reuses the drag-end cleanup so disabling the object mid-drag turns colliders and
        // particles off; the shown end handlers do not read the drag argument.
        OnDragToolEnd(null);
    }
    
    /// <summary>
    /// Apply initialization status.  //初始化工具状态.
    /// </summary>
    public override void InitStatus()
    {

    }
}
