/*
 * On each enable, subscribes to the save callbacks on Android and iOS and starts Anim. Anim
 * renders a copy of the main camera into a temporary RenderTexture, shows it in image sized from
 * the screen height, then at end of frame reads the pixels back and stores them as JPEG bytes in
 * m_bytes. OnDownload requests permission and saves those bytes through the share plugin if it is
 * granted. OnCloseUp reports tool 5 complete to the dressup or coffee view, and OnDisable
 * unsubscribes and releases the texture.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShotPopupCtr : BasePopUp {

    [Space]
    public RawImage image;
	private int m_photoIndex;
    /// <summary>
    /// Null until Anim has finished encoding; OnDownload saves whatever this holds.
    /// </summary>
    private byte[] m_bytes;
    private RenderTexture _rt;
    public int photoIndex
    {
        get
        {
            return m_photoIndex;
        }
        set
        {
            m_photoIndex = value;
        }
    }
    protected override void OnStart()
    {
        base.OnStart();
    }
    private System.Collections.IEnumerator Anim()
    {
        // Screen-sized, with a 16-bit depth buffer and RGB565 colour, so the capture has no alpha
        // channel.
        _rt = RenderTexture.GetTemporary(Screen.width, Screen.height, 16, RenderTextureFormat.RGB565);
        _rt.autoGenerateMips = false;
        // The helper camera copies the main camera's clear settings, projection, size and
        // position, but not its rotation. It renders once into _rt and is then destroyed.
        var go = new GameObject();
        var camera = go.AddComponent<Camera>();
        camera.clearFlags = Camera.main.clearFlags;
        camera.backgroundColor = Camera.main.backgroundColor;
        camera.orthographic = Camera.main.orthographic;
        camera.orthographicSize = Camera.main.orthographicSize;
        camera.transform.position = Camera.main.transform.position;
        camera.targetTexture = _rt;
        camera.Render();
        camera.targetTexture = null;
        Destroy(go);
        image.texture = _rt;
        // SetNativeSize makes the image match _rt's pixel size before it is rescaled below.
        image.SetNativeSize();

        var imgX = image.rectTransform.sizeDelta.x;
        var imgY = image.rectTransform.sizeDelta.y;
        var screenY = Native2dScreenUtil.GetScreenHeight();

        // The height becomes screenY × 110 and the width keeps the aspect ratio. Example: a
        // 1920×1080 texture with screenY = 10 gives a height of 1100 and a width of 1100 / 1080 ×
        // 1920 ≈ 1955.6.
        image.rectTransform.sizeDelta = new Vector2(screenY * 110f / imgY * imgX, screenY * 110f);
        yield return new WaitForEndOfFrame();
        Texture2D capture = new Texture2D(_rt.width, _rt.height, TextureFormat.ARGB32, false);        
        // ReadPixels reads from RenderTexture.active, so _rt is made active only for the read and
        // then cleared.
        RenderTexture.active = _rt;
        capture.ReadPixels(new Rect(0, 0, _rt.width, _rt.height), 0, 0);
        RenderTexture.active = null;

        // Encodes at quality 90; the CPU texture is destroyed right after, since only the bytes
        // are kept.
        m_bytes = capture.EncodeToJPG(90);
        Destroy(capture);
    }
    protected override void OnShow()
    {
        base.OnShow();
    }
    public void OnCloseUp()
    {
        onCloseEvent.AddListener(() =>
        {

            var level = UnlockManager.currentLv;

            // Level 3 reports to the dressup page and every other level to the coffee page, when
            // the popup closes.
            switch (level)
            {
                case 3:
                    DressupPageManager.Instance.viewController.Tool5Complete();
                    break;
                default:
                    CoffeePageManager.Instance.viewController.Tool5Complete();
                    break;
            }

        });
        Close();
    }

    public void OnDownload()
    {
        // The callback is set before RequestPermission. When permission is granted it saves
        // m_bytes; when it is refused, only Android shows the failure dialog here.
        PluginManager.Instance.OnPermissionAction = (value) =>
        {
            if (value){
                PluginManager.Instance.sharePlugin.SaveImage("Gossip Girl 4", m_bytes, m_bytes.Length);
            }else{
                if(Application.platform == RuntimePlatform.Android){
                    OnImageSaveFailed();
                }
                    
            }
        };
        PluginManager.Instance.RequestPermission();
    }
    void OnEnable () {
        // The same platform check is used in OnDisable, so every subscription here is matched by
        // an unsubscription.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            PluginManager.Instance.OnImageSaveFailed += OnImageSaveFailed; 
            PluginManager.Instance.OnImageSaveSuccessed += OnImageSaveSuccessed; 
        }
		StartCoroutine(Anim());
	}
    void OnDisable()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            PluginManager.Instance.OnImageSaveFailed -= OnImageSaveFailed; 
            PluginManager.Instance.OnImageSaveSuccessed -= OnImageSaveSuccessed; 
        }

        // Anim is started again on each enable, so each enable takes a new temporary texture that
        // this releases.
        if (_rt != null)
        {
            RenderTexture.ReleaseTemporary(_rt);
        }
    }
    //保存图片失败
    void OnImageSaveFailed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Fail to save. This app does not have the access to your photos or videos.");
    }
    //保存图片成功
    void OnImageSaveSuccessed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Saved succesfully.");
    }
}
