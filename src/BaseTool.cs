/*
 * Drives a UI tool icon that can be clicked, dragged through a UGUIDrag on the same object, locked
 * behind a video or purchase popup, and animated. Start caches the image's resting pose and
 * subscribes to UGUIDrag's begin, drag, end and tween callbacks. Those handlers swap sprites, show
 * and hide tips, play sounds and raise the serialized UnityEvents in the order pre-start, start,
 * end. The pointer handlers share m_isDown and m_isDragTool with those callbacks to decide whether
 * a gesture moves the tool or is passed to a parent PageView. IsRaycastLocationValid uses
 * m_isDragTool to make the tool ignore raycasts while it is being dragged. Tools sharing a groupId
 * under the same parent are locked and unlocked together.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;

///<summary>
///工具基类.
///</summary>
public class BaseTool : MonoBehaviour,IPointerClickHandler,IDragHandler, IEndDragHandler
    ,IBeginDragHandler,ICanvasRaycastFilter,IEventSystemHandler
{
    public static BaseTool currentTool;
    /// <summary>
    /// Read by subclasses such as CollisionTriggerTool.ResetStatus; when true, a reset leaves the
    /// tool's collider state in place.
    /// </summary>
    public bool keepStatus;     
    public string id;       //每个工具的id号.
    /// <summary>
    /// Tools under the same parent with an equal non-empty groupId share one lock image and have
    /// their dragging enabled or disabled together.
    /// </summary>
    public string groupId;  //工具id号分组.
    [Header("Unlock Settting")]
    public IapPopUp.IapShopType iapShopType = IapPopUp.IapShopType.Full_Level;
    /// <summary>
    /// Chooses which popup a click on the lock image opens; None makes clicks on a locked tool fall
    /// through to normal click handling.
    /// </summary>
    public enum LockType{       //:解锁类型
        None,
        Iap,
        Video,
    }
    public LockType lockType;

    /// <summary>
    /// A lock image built by SetLocked always shows adUnlockSprite, and OnPointerClick compares the
    /// lock image's sprite against these two sprites to pick the popup.
    /// </summary>
    public Sprite iapUnlockSprite;
	public Sprite adUnlockSprite;
    public Material unlockMat;
    /// <summary>
    /// Local offset of the lock image, multiplied by lockImgScale in SetLocked; e.g. (40,30) with
    /// scale 0.5 places it at (20,15).
    /// </summary>
    public Vector2 lockImgPos;
    public float lockImgScale = 1f;

    [Header("Images")]
    public Image tool_default_Image;                
    public Image tool_bottom_img;
    public Sprite tool_used_sprite;
    /// <summary>
    /// Captured in Start and put back by OnDragToolTweenOver after tool_used_sprite was shown
    /// during a drag.
    /// </summary>
    protected Sprite m_tool_default_sprite;

	[Header("Anim")]
	public bool enableClickAnim;
	/// <summary>
	/// Pixels added to the cached y for the first hop of PlayJumpAnim (the second hop uses half)
	/// and for the lift in PlayRotateAnim.
	/// </summary>
	public float jumpHeight = 25;
	public float rotateAngle = 15;

    [Header("Edge Flip")]
    public bool canEdgeFlip;
    /// <summary>
    /// Screen-space pixel margin from the left and right edges used by FlipTool.
    /// </summary>
    public float edgeDistance = 20f;
    [Header("Sound AudioClip")]
    public AudioClip clickToolSound;                     //method3:点击工具发出的声音.
    public AudioClip startDragSound;                    //method3:开始拖拽工具时候发出的声音.
    public AudioClip startDragVoice;                    //method3:开始拖拽工具时候发出的声音.
    public AudioClip dragingToolSound;                   //method3:拖拽工具过程中(如:喷漆)发出的声音.
    public AudioClip endDragSound;                      //method3:结束拖拽工具发出的声音.
    public string clickToolSoundPath;                     //method3:点击工具发出的声音.
    public string startDragSoundPath;                    //method3:开始拖拽工具时候发出的声音.
    public string startDragVoicePath;                    //method3:开始拖拽工具时候发出的声音.
    public string dragingToolSoundPath;                   //method3:拖拽工具过程中(如:喷漆)发出的声音.
    public string endDragSoundPath;                      //method3:结束拖拽工具发出的声音.

    [Header("Call Functions")]
    [SerializeField]
    protected UnityEvent m_OnToolPreStart = new UnityEvent(); 
    [SerializeField]
    protected UnityEvent m_OnToolStart = new UnityEvent(); 
    [SerializeField]
    protected UnityEvent m_OnToolEnd = new UnityEvent(); 
    [SerializeField]
    protected UnityEvent m_OnToolClick = new UnityEvent(); 
    public UnityEvent onToolPreStart{get{return m_OnToolPreStart;}}
    public UnityEvent onToolStart{get{return m_OnToolStart;}}
    public UnityEvent onToolEnd{get{return m_OnToolEnd;}}
    public UnityEvent onToolClick{get{return m_OnToolClick;}}

	[Header("Tips")]
    public GameObject dragDestroyTip;
    public float hideDragginTipsTime = 3f;
    public GameObject dragHideTip;
    public GameObject draggingTip;
    public Transform[] draggingTips;

    protected UGUIDrag m_drag;						    //工具拖拽的脚本.
    public UGUIDrag drager{get{return m_drag;}}
    /// <summary>
    /// Parent page scroller; gestures that do not move the tool are forwarded to it, and it is
    /// snapped back to its current page after a tool drag.
    /// </summary>
    protected PageView m_pageView;
    /// <summary>
    /// Resting scale, anchored position and rotation captured in Start; FlipTool, PlayJumpAnim,
    /// PlayRotateAnim and ResetAnim return to or build on them.
    /// </summary>
    protected Vector3 m_cacheToolScale;
    protected Vector3 m_cacheDefaultPos;
    protected Vector3 m_cacheDefaultRotate;
    /// <summary>
    /// GUID returned by PlayMusic for the looping drag sound; StopSounds uses it and then clears it
    /// so the loop is stopped only once.
    /// </summary>
    protected string m_dragingToolSoundId;
    protected Image m_lockImg;
    public Image lockImg{
        get{return m_lockImg;}
        set{m_lockImg = value;}
    }
    /// <summary>
    /// Set on each other group member by the locking tool in SetLocked; not read in this class.
    /// </summary>
    private BaseTool m_groupTool;
    public BaseTool groupTool{set{m_groupTool = value;}}
    /// <summary>
    /// True while a drag on the tool is active or its return has not finished.
    /// IsRaycastLocationValid returns its negation, so the tool stops receiving raycasts meanwhile,
    /// and OnEndDrag uses it to choose between snapping the page and ending a page swipe.
    /// </summary>
    protected bool m_isDragTool;
    /// <summary>
    /// Counts drag begins so the start-drag voice can be limited to the first two drags.
    /// </summary>
    private int m_VoiceTime;

	/// <summary>
	/// Caches the image's resting position, scale, rotation and sprite so later animations and
	/// flips can return to them. Runs before UGUIDrag callbacks can fire, since they are only
	/// attached here.
	/// </summary>
	protected virtual void Start()
	{
        // Falls back to a name-based id, e.g. an object named Brush gets tool_Brush; the id is
        // handed to the video unlock popup.
        if(string.IsNullOrEmpty(id))
        {
            id = "tool_" + base.gameObject.name;
        }
        // Caching is skipped when no image is assigned, leaving the cached pose at zero.
        if(tool_default_Image)
        {
		    m_cacheDefaultPos = tool_default_Image.rectTransform.anchoredPosition;
		    m_cacheToolScale = tool_default_Image.transform.localScale;
		    m_cacheDefaultRotate = tool_default_Image.transform.localEulerAngles;
            m_tool_default_sprite = tool_default_Image.sprite;
        }
		
        m_pageView = GetComponentInParent<PageView>();
		// Drag callbacks are subscribed only when a UGUIDrag sits on this same object; OnDestroy
		// removes the same five.
		m_drag = GetComponent<UGUIDrag>();
		if(m_drag)
        {
			m_drag.OnBeginDragAction += OnDragToolBegin;
			m_drag.OnEndDragAction += OnDragToolEnd;
			m_drag.OnDragAction += OnDragTool;
			m_drag.OnTweenStartAction += OnDragToolTweenStart;
			m_drag.OnTweenOverAction += OnDragToolTweenOver;
		}
	}

    /// <summary>    //判断是否是看广告解锁类型.
    /// 判断工具是否为看广告解锁类型.
    /// </summary>
    /// <returns><c>true</c>, if ads unlock type was ised, <c>false</c> otherwise.</returns>
    public bool IsAdsUnlockType()
    {
        // With its own lock image, the answer depends only on whether adUnlockSprite is set.
        if(m_lockImg){
            if(adUnlockSprite != null)
            {
                return true;
            }
        }else
        {
            // Without one, a grouped tool reports true when any other tool under the same parent
            // with the same groupId holds a lock image and an ad sprite, because SetLocked creates
            // the lock image on just one member.
            if(!string.IsNullOrEmpty(groupId))
            {
                // GetComponentsInChildren on the parent also returns this tool and nested
                // children, hence the tool != this check.
                BaseTool [] tools = transform.parent.GetComponentsInChildren<BaseTool>();
                foreach (BaseTool tool in tools)
                {
                    if(tool != this && tool.groupId == groupId && tool.lockImg != null && tool.adUnlockSprite != null)
                    {
                        return true;
                    }                    
                }
            }
        }

        return false;
    }

    /// <summary>       //看广告解锁
    /// 显示看视频解锁提示框.
    /// </summary>
    private void ShowVideoAlert()
    {
		IapPopUp popUp = BasePopUp.Show<IapPopUp>("MiniIapPopup",null);
        popUp.shopType = iapShopType;
		// OnUnlock is registered as the callback for this tool's id.
		popUp.SetVideoUnlockCallback(id,OnUnlock);
    }
    
    /// <summary>       //用钱解锁.
    /// 显示IAP解锁提示框.
    /// </summary>
    private void ShowIapPopUp()
    {
        Transform popUpTrans = Instantiate(Resources.Load<Transform>("IapPopUp"));
        // The popup is placed under the object tagged Canvas at unit scale and that canvas's local
        // origin.
        popUpTrans.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        popUpTrans.localScale = Vector3.one;
        popUpTrans.localPosition = Vector3.zero;
    }

    /// <summary>
    /// 工具解锁之后,跳动一下变大效果.
    /// </summary>
	private void OnUnlock()
	{
        // 自动解锁物体
        this.Unlock();
        AudioManager.Instance.PlaySoundEffect("UI/KeyUnlock");
        //effect particle
        Transform keys = Instantiate(Resources.Load<Transform>("IconParticle"));
        keys.transform.SetParent(transform);
        keys.transform.localScale = Vector3.one;
        keys.transform.localPosition = Vector3.zero;
        Destroy(keys.gameObject,3f);

        Sequence seq = DOTween.Sequence();
        // Bounces the uniform scale up by 0.2 and back over 0.4 s; e.g. from 1 it goes to 1.2 then
        // 1. Both targets use only the x component, so the result is uniform on all axes.
        seq.Append(transform.DOScale(transform.localScale.x+0.2f, 0.2f));
        seq.Append(transform.DOScale(transform.localScale.x, 0.2f));
        seq.Play();
	}
    
    /// <summary>
    /// 解锁Sprite工具.
    /// </summary>
    public void Unlock()
    {
        SetUnlocked();
    }

    /// <summary>
    /// Sprite加载Sprite工具解锁之后的状况.
    /// </summary>
    public void SetUnlocked()
    {
        // The lock image is removed only when adUnlockSprite is set, matching SetLocked, which
        // creates it only in that case.
        if(adUnlockSprite != null && m_lockImg)
        {
            Destroy(m_lockImg.gameObject);
            m_lockImg = null;
        }
        if(m_drag)
        {
            m_drag.enabled = true;
        }

        // Re-enables dragging on the other group members that SetLocked disabled.
        if(!string.IsNullOrEmpty(groupId))
        {
            BaseTool [] tools = transform.parent.GetComponentsInChildren<BaseTool>();
            foreach (BaseTool tool in tools)
            {
                if(tool != this && tool.groupId == groupId)
                {
                    UGUIDrag drag = tool.GetComponent<UGUIDrag>();
                    if(drag)
                    {
                        drag.enabled = true;
                    }
                }                    
            }
        }
	}

    /// <summary>
    /// 给锁定的工具添加上锁的图.
    /// </summary>
    public void SetLocked()
    {
        // Creates at most one lock image; a second call keeps the existing one.
        if(adUnlockSprite != null && !m_lockImg){
            GameObject imgGo = new GameObject("lockImg");
            m_lockImg = imgGo.AddComponent<Image>();
            m_lockImg.raycastTarget = false;
            m_lockImg.sprite = adUnlockSprite;
            // An ungrouped tool carries the lock image as its own child; a grouped one places it
            // under the shared parent, where IsAdsUnlockType and SetUnlocked still reach it
            // through m_lockImg.
            if(string.IsNullOrEmpty(groupId))
            {
                m_lockImg.rectTransform.SetParent(transform);
            }else
            {
                m_lockImg.rectTransform.SetParent(transform.parent);
            }
            m_lockImg.transform.localPosition = lockImgPos*lockImgScale;
            m_lockImg.transform.localScale = Vector3.one*lockImgScale;
            // SetNativeSize sets the size to the sprite's pixel size; the local scale set above
            // applies on top of it.
            m_lockImg.SetNativeSize();
        }

        // Other members lose dragging and point their groupTool at this tool; this tool's own drag
        // is disabled last.
        if(!string.IsNullOrEmpty(groupId))
        {
            BaseTool [] tools = transform.parent.GetComponentsInChildren<BaseTool>();
            foreach (BaseTool tool in tools)
            {
                if(tool != this && tool.groupId == groupId)
                {
                    UGUIDrag drag = tool.GetComponent<UGUIDrag>();
                    if(drag)
                    {
                        drag.enabled = false;
                    }
                    tool.groupTool = this;
                }                    
            }
        }

        if(m_drag)
        {
            m_drag.enabled = false;
        }
    }
    /// <summary>     //拖拽工具 数值检查-方向.
    /// 拖拽工具的数值检查.
    /// </summary>
    /// <returns><c>true</c>, if drag valid check was dosed, <c>false</c> otherwise.</returns>
    /// <param name="eventData">Event data.</param>
    protected virtual bool DragValidCheck(PointerEventData eventData)
    {
        bool valid = false;
        // Angle of the pointer's travel from the press point in degrees, with up positive.
        // Straight up gives atan2(-d,0) = -90, negated to 90, valid; up-right at 45° gives 135,
        // valid; straight right gives -180, invalid. Only drags within 60° of vertical that are
        // still moving up pass.
        float angle = -Mathf.Atan2(eventData.pressPosition.y - eventData.position.y,eventData.pressPosition.x - eventData.position.x) * 180 / Mathf.PI;
        if(eventData.delta.y > 0 && angle > 30f && angle < 150f)
        {
            valid = true;
        }
        return valid;
    }

    /// <summary>
    /// Resets the status.(提供设置方法)
    /// </summary>
    public virtual void ResetStatus()
    {

    }

    /// <summary>(提供此方法)
    /// Apply initialization status. 
    /// </summary>
    public virtual void InitStatus()
    {

    }

    /// <summary>//开始拖拽工具
    /// Raises the drag tool begin event.
    /// </summary>
    /// <param name="drag">Drag.</param>
	protected virtual void OnDragToolBegin(UGUIDrag drag)
	{
        m_OnToolPreStart.Invoke();
        //移除第一次使用工具的tips.
        if(dragDestroyTip)
        {
            Destroy(dragDestroyTip);
        }
        //显示拖拽工具的tips.
        if(draggingTip)
        {
            draggingTip.SetActive(true);
        }
        if(dragHideTip){
            dragHideTip.SetActive(false);            
        }
        if(draggingTips != null)
        {
            foreach (Transform item in draggingTips)
            {
                if(item)
                item.gameObject.SetActive(true);
            }
        }
        // The used sprite replaces the image only when set; OnDragToolTweenOver restores the
        // cached default under the same condition.
        if(tool_used_sprite){
            tool_default_Image.sprite = tool_used_sprite;
            tool_default_Image.SetNativeSize();
        }
        if(tool_bottom_img){
            // DOKill stops a fade-in still running from an earlier drag so it does not override
            // this fade-out.
            tool_bottom_img.DOKill();
            tool_bottom_img.DOFade(0,0.5f);
        }
        m_isDragTool = true;

        // Each sound prefers the assigned clip and falls back to its resource path; with neither
        // set nothing plays.
        if(startDragSound){
            AudioManager.Instance.PlaySoundEffect(startDragSound);
        }
        else if(!string.IsNullOrEmpty(startDragSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(startDragSoundPath);
        }
        if(dragingToolSound)
        {
            // Played as looping music so StopSounds can stop it by GUID when the drag ends.
            m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSound,1,true);
        }
        else if(!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSoundPath,1,true);
        }
        if(startDragVoice){
            AudioManager.Instance.PlayMusic(startDragVoice);
        }
        else if(!string.IsNullOrEmpty(startDragVoicePath))
        {
            AudioManager.Instance.PlayMusic(startDragVoicePath);
        }
        // First drag: count 1, voice played; second: played, count 2, voice cleared; from the
        // third drag on nothing plays.
        m_VoiceTime++;
        if(m_VoiceTime>=2){
            startDragVoice=null;
            startDragVoicePath=null;
        }

        m_OnToolStart.Invoke();
        if(hideDragginTipsTime>0){
            // Cancelling first keeps a single pending HideTips, so each drag begin restarts the
            // full delay, e.g. 3 s after the latest one.
            CancelInvoke("HideTips");
            Invoke("HideTips",hideDragginTipsTime);
        }
	}

    private void HideTips(){
        if(draggingTip)
        {
            draggingTip.SetActive(false);
        }
        if(draggingTips != null)
        {
            foreach (Transform item in draggingTips)
            {
                if(item)
                item.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Raises the drag tool event.
    /// </summary>
    /// <param name="drag">Drag.</param>
	protected virtual void OnDragTool(UGUIDrag drag)
	{
        FlipTool();
	}

    /// <summary>
    /// Flips the tool when drag the tool to edge of screen (left side).
    /// </summary>
    protected virtual void FlipTool(){
        // Mirrors the image on x when the pointer is within edgeDistance of the left edge and
        // restores it near the right edge; in between it keeps its current facing. With 20 px on a
        // 1080 px screen, x < 20 flips and x > 1060 restores.
        if(canEdgeFlip){
            if(Input.mousePosition.x < edgeDistance)
            {
                //向左翻转
				tool_default_Image.transform.localScale = new Vector3(-m_cacheToolScale.x,m_cacheToolScale.y,m_cacheToolScale.z);
            }else if(Input.mousePosition.x > (Screen.width - edgeDistance))
            {
				tool_default_Image.transform.localScale = m_cacheToolScale;
            }
        }
    }

    /// <summary>
    /// Raises the drag tool end event.
    /// </summary>
    /// <param name="drag">Drag.</param>
	protected virtual void OnDragToolEnd(UGUIDrag drag)
	{
        HideDraggingTip();
        // With a PageView, m_isDragTool stays true so raycasts stay blocked until
        // OnDragToolTweenOver clears it, and the page is snapped back to its current page; without
        // one it is cleared at once.
        m_isDragTool = true;
        if(m_pageView)
        {
		    m_pageView.GotoPage(m_pageView.currentPage,true);
        }else
        {
            m_isDragTool = false;
        }
		m_OnToolEnd.Invoke();
        // Stops the looping drag sound started in OnDragToolBegin.
        StopSounds();
	}

    //拖拽完成.
    public void HideDraggingTip()
    {
       if(draggingTip)
        {
            draggingTip.SetActive(false);
        }
        if(draggingTips != null)
        {
            foreach (Transform item in draggingTips)
            {
                if(item)
                item.gameObject.SetActive(false);
            }
        } 
    }

    public void StopSounds()
    {
        //remove or stop drag sound
        if(!string.IsNullOrEmpty(m_dragingToolSoundId))
        {
            AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
            m_dragingToolSoundId = null;
        }
    }

    /// <summary>
    /// Plays the end-drag sound when UGUIDrag starts its tween rather than when the drag itself
    /// ends.
    /// </summary>
    protected virtual void OnDragToolTweenStart(UGUIDrag drag)
    {
        if(endDragSound){
            AudioManager.Instance.PlaySoundEffect(endDragSound);
        }
        else if(!string.IsNullOrEmpty(endDragSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(endDragSoundPath);
        }

    }

    /// <summary>
    /// Restores the default sprite and bottom image and clears m_isDragTool, letting the tool
    /// receive raycasts again.
    /// </summary>
    protected virtual void OnDragToolTweenOver(UGUIDrag drag)
    {
        if(tool_used_sprite){
            tool_default_Image.sprite = m_tool_default_sprite;
            tool_default_Image.SetNativeSize();            
        }
        if(tool_bottom_img){
            tool_bottom_img.DOFade(1,0.5f);
        }
        m_isDragTool = false;
    }
    /// <summary>
    /// Raises the pointer click event.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public virtual void OnPointerClick(PointerEventData eventData)
    {
        //锁定的工具,点击锁,直接触发视频或Iap事件
        if(m_lockImg != null && lockType != LockType.None){
            // A locked tool only plays the button sound and, if the pointer was not dragging and
            // the lock sprite matches the lock type, opens the popup; the early return skips click
            // animation, click sound and events.
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            if(lockType == LockType.Video && m_lockImg.sprite == adUnlockSprite){
                if(!eventData.dragging)
                ShowVideoAlert();
            }else if(lockType == LockType.Iap && m_lockImg.sprite == iapUnlockSprite){
                if(!eventData.dragging)
                ShowIapPopUp();
            }
            return;
        }

        // Counts as a click when no drag happened, or when a drag barely moved: last delta under
        // 1.1 px and under 12 px from the press point. E.g. press (100,100) and release (108,105)
        // is about 9.4 px away and still counts.
        if(!eventData.dragging || (eventData.delta.magnitude<1.1f && Vector2.Distance(eventData.pressPosition,eventData.position)<12))
        {
            // The jump plays only while dragging is enabled, so a tool locked by SetLocked does
            // not bounce.
            if(m_drag && m_drag.enabled && enableClickAnim)
            {
                PlayJumpAnim ();
            }

            if(clickToolSound){
                AudioManager.Instance.PlayMusic(clickToolSound);
            }
            else if(!string.IsNullOrEmpty(clickToolSoundPath))
            {
                AudioManager.Instance.PlayMusic(clickToolSoundPath);
            }
            OnClickTool();
        }
        // Ends any page swipe that the same press may have begun.
        if(m_pageView)
        {
			m_pageView.OnEndDrag(eventData);
        }
    }

    /// <summary>
    /// 拖拽
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public virtual void OnDrag(PointerEventData eventData)
    {
        // Drag events are ignored until OnBeginDrag sets m_isDown, and again after OnEndDrag or
        // SetDragEnable(false) clears it.
        if(!m_isDown)
        {
            return;
        }
        m_isDragTool = false;
        // Without a UGUIDrag the whole gesture scrolls the page.
        if(!m_drag)
        {
            if(m_pageView)
            {
                m_pageView.OnDrag(eventData);
            }
            return;
        }
        // While UGUIDrag has not picked up the tool, the movement goes to the page instead.
        if(!m_drag.isDragging)
        {
            if(m_pageView)
            {
                m_pageView.OnDrag(eventData);
            }
        }
        // Records whether this gesture actually moves the tool; OnEndDrag reads it.
        m_isDragTool = m_drag.isDragging;
    }

    protected bool m_isDown;
    /// <summary>
    /// Raises the begin drag event.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        // Ignores a second begin until OnEndDrag resets m_isDown.
        if(m_isDown)
        {
            return;
        }
        m_isDown = true;
        if(m_pageView)
        {
            m_pageView.OnBeginDrag(eventData);
        }
    }

    /// <summary>
    /// Raises the end drag event.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public virtual void OnEndDrag(PointerEventData eventData)
    {
        if(m_pageView)
        {
            // A drag that moved the tool snaps the page back instead of finishing a swipe.
            if(m_isDragTool)
            {
                m_pageView.GotoPage(m_pageView.currentPage,true);
            }
            else
            {
                m_pageView.OnEndDrag(eventData);            
            }
        }
        m_isDown = false;
    }

    /// <summary>
    /// Raises the click tool event.  //点击工具触发事件.
    /// </summary>
    protected virtual void OnClickTool()
    {
        m_OnToolClick.Invoke();
    }

    /// <summary>
    /// Plaies the jump animation.   //播放 跳动动画.
    /// </summary>
	public virtual void PlayJumpAnim()
	{
        // Dragging and this component are turned off for the 0.4 s sequence and turned back on in
        // its OnComplete.
        if(m_drag)
        {
            m_drag.enabled = false;
        }
        this.enabled = false;
        Sequence s = DOTween.Sequence();
        var defaultPosY = m_cacheDefaultPos.y;
		// Hops from the cached y, 0.1 s per step: +jumpHeight, back, +jumpHeight/2, back; with 25
		// that is y+25, y, y+12.5, y.
		s.Append(tool_default_Image.rectTransform.DOLocalMoveY(defaultPosY + jumpHeight, 0.1f));
		s.Append(tool_default_Image.rectTransform.DOLocalMoveY(defaultPosY, 0.1f));
		s.Append(tool_default_Image.rectTransform.DOLocalMoveY(defaultPosY + jumpHeight / 2, 0.1f));
		s.Append(tool_default_Image.rectTransform.DOLocalMoveY(defaultPosY, 0.1f)).OnComplete(()=>{
            if(m_drag)
            {
                m_drag.enabled = true;
            }
            this.enabled = true;

        });
        s.Play();
        if(tool_bottom_img){
            Sequence s1 = DOTween.Sequence();
            // The bottom image blinks in step with the hops, fading to 0.2 and back twice.
            s1.Append(tool_bottom_img.DOFade(0.2f,0.1f));
            s1.Append(tool_bottom_img.DOFade(1.0f,0.1f));
            s1.Append(tool_bottom_img.DOFade(0.2f,0.1f));
            s1.Append(tool_bottom_img.DOFade(1.0f,0.1f));
            s1.Play();
        }
	}

    public virtual void PlayRotateAnim()
    {
        // Kills running tweens first so an earlier jump or reset does not fight the lift.
        tool_default_Image.rectTransform.DOKill();
        tool_default_Image.rectTransform.DOAnchorPosY(m_cacheDefaultPos.y + jumpHeight,0.5f);        
        // Tilts to +rotateAngle in 0.25 s, then swings between +rotateAngle and -rotateAngle
        // endlessly, 0.5 s each way; only a DOKill, such as the one in ResetAnim, stops it.
        tool_default_Image.rectTransform.DOLocalRotate(new Vector3(0,0,rotateAngle),0.25f).OnComplete(()=>{
            tool_default_Image.rectTransform.DOLocalRotate(new Vector3(0,0,-rotateAngle),0.5f).SetEase(Ease.Linear).SetLoops(-1,LoopType.Yoyo);        
        });
        if(tool_bottom_img)
        {
            tool_bottom_img.DOKill();
            tool_bottom_img.DOFade(0,0.5f);
        }
    }

    public virtual void ResetAnim()
    {
        // Kills running loops such as the swing from PlayRotateAnim, then tweens back to the pose
        // cached in Start.
        if(tool_default_Image)
        {
            tool_default_Image.rectTransform.DOKill();
            tool_default_Image.rectTransform.DOAnchorPos(m_cacheDefaultPos,0.5f);        
            tool_default_Image.rectTransform.DOLocalRotate(m_cacheDefaultRotate,0.25f);        
            tool_default_Image.rectTransform.DOScale(m_cacheToolScale,0.5f);        
        }
        if(tool_bottom_img)
        {
            tool_bottom_img.DOKill();
            tool_bottom_img.DOFade(1,0.5f);
        }
    }

    /// <summary>
    /// Sets the touch enable.       //设置工具是否可点击交互.
    /// </summary>
    /// <param name="value">If set to <c>true</c> value.</param>
    public virtual void SetTouchEnable(bool value)
    {
        // Requires a Graphic component on this object.
        GetComponent<Graphic>().raycastTarget = value;
    }

    /// <summary>
    /// Gets the touch enable.            //检测工具是否可点击交互.
    /// </summary>
    /// <returns><c>true</c>, if touch enable was gotten, <c>false</c> otherwise.</returns>
    public bool GetTouchEnable()
    {
        return GetComponent<Graphic>().raycastTarget;
    }
    
    /// <summary>
    /// Sets the drag enable.             //设置工具是否可拖拽交互.
    /// </summary>
    /// <param name="value">If set to <c>true</c> value.</param>
    public virtual void SetDragEnable(bool value)
    {
        // Disabling also clears m_isDown so the rest of the current gesture's OnDrag calls are
        // ignored.
        if(!value)
        {
            if(m_drag)
            {
                m_drag.canDrag = false;
            }
            m_isDown = false;
        }
        else
        {
            if(m_drag)
            {
                // Enabling resets m_isDragTool so raycasts reach the tool again, and turns
                // raycasting back on for the drag object's Graphic.
                m_isDragTool = false;
                m_drag.canDrag = true;
                m_drag.GetComponent<Graphic>().raycastTarget = true;
            }
        }
    }

    /// <summary>
    /// Determines whether this instance is raycast location valid the specified sp eventCamera.
    /// </summary>
    /// <returns><c>true</c> if this instance is raycast location valid the specified sp eventCamera; otherwise, <c>false</c>.</returns>
    /// <param name="sp">Sp.</param>
    /// <param name="eventCamera">Event camera.</param>
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera){
        // Returning false while m_isDragTool is set makes this graphic not count as hit, so
        // raycasts go past it while it is dragged.
        return !m_isDragTool;
    }

    public void CancelDrag()
    {
        // Assumes a UGUIDrag component is present.
        if(m_drag.isDragging){
            // Drag input is turned off and m_isDown cleared before the tool is sent back.
            SetDragEnable(false);
            m_drag.BackPosition();
        }
    }
    protected virtual void OnDestroy()
    {
		// Unsubscribes the five handlers added in Start so UGUIDrag keeps no callbacks into a
		// destroyed tool.
		if(m_drag)
		{
			m_drag.OnBeginDragAction -= OnDragToolBegin;
			m_drag.OnEndDragAction -= OnDragToolEnd;
			m_drag.OnDragAction -= OnDragTool;
			m_drag.OnTweenStartAction -= OnDragToolTweenStart;
			m_drag.OnTweenOverAction -= OnDragToolTweenOver;
		}
    }
}
