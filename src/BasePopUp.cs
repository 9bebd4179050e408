/*
 * Base behaviour for a pop-up panel with a fixed lifecycle. Start fades in a dark mask while the
 * container stays hidden, and waits for an optional view to finish preloading. It then loads
 * assets and, once loading reports completion, animates the container into place and re-enables
 * input. Assets come either from Resources or StreamingAssets entries, loaded by concurrent
 * coroutines into the shared loadedSprite and loadedTexture2D caches, or from DynamicAsset.Init
 * when that list is empty. Close plays the entrance in reverse under a BlockLayer and destroys the
 * object, and OnDestroy frees the cached assets and drops the message listeners.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using System;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;

public class BasePopUp : MonoBehaviour
{
	/// <summary>
	/// Entrance and exit style: TopToCenter slides the container between anchored y 1200 and 0, and
	/// Scale grows it from zero to one and back.
	/// </summary>
	public enum AnimType
	{
		TopToCenter,
		Scale
	}
	[Header("预加载的资源")]
	public DynamicAsset[] dynamicAssets;
	/// <summary>
	/// When set, Start polls this view's isPreloaded at the end of each frame and does not begin
	/// preloading until it is true.
	/// </summary>
	public BaseView checkViewLoaded;
	public BasePageManager.Asset[] preLoadTextures;
	/// <summary>
	/// Count of finished LoadAsset coroutines. Every asset adds one whether it was cached, loaded
	/// or failed, so the count can reach m_loadTotal.
	/// </summary>
	private int m_loadIndex;
	private int m_loadTotal;
	/// <summary>
	/// Keyed by asset path. A sheet loaded with the Sprites type adds one entry per sprite as path
	/// + "/" + sprite name, e.g. "UI/icons" holding "star" gives "UI/icons/star".
	/// </summary>
	public Dictionary<string, Sprite> loadedSprite = new Dictionary<string, Sprite> ();
	public Dictionary<string, Texture2D> loadedTexture2D = new Dictionary<string, Texture2D> ();
	public AnimType animType = AnimType.Scale;
	public Graphic mask;
	public RectTransform container;
	public Graphic[] animDisables;
	public UnityEvent onStartEvent;
	public UnityEvent onShowEvent;
	public UnityEvent onCloseEvent;  
    [HideInInspector]
    public Transform scaleCenter;  
    private Vector3 m_ContainerPos;

	protected virtual IEnumerator Start ()
	{
        m_ContainerPos = container.position;
		// Listed graphics ignore raycasts until the entrance animation ends, so they cannot be
		// pressed mid-animation.
		foreach (var item in animDisables) {
			if (item != null) {
				item.raycastTarget = false;
			}
		}
		mask.color = new Color (0, 0, 0, 0);
		if (animType == AnimType.TopToCenter) {
			container.anchoredPosition = new Vector2 (container.anchoredPosition.x, 1200);
		} else {
			container.localScale = Vector3.zero;
		}
		yield return mask.DOFade (0.5f, 0.4f).WaitForCompletion ();
		if (animType == AnimType.TopToCenter) {
			yield return new WaitForSeconds (0.1f);
		} else {
			yield return new WaitForSeconds (0.4f);
		}
		if (checkViewLoaded) {
			while (!checkViewLoaded.isPreloaded) {
				yield return new WaitForEndOfFrame ();
			}
		}
		// Unlock listeners are added only once Start reaches this point, so a pop-up destroyed
		// earlier never receives them.
		StartPreLoad ();
        Messenger.AddListener("event_unlock_content", OnUnlockContents);
        Messenger.AddListener("event_unlock_level", OnUnlockLevels);   
    }
    protected virtual void OnUnlockContents() { }
    protected virtual void OnUnlockLevels() { }

    /// <summary>
    /// Unlocks every ToolIconButton under icons, including inactive ones, passing false to Unlock;
    /// a null transform does nothing.
    /// </summary>
    protected void UnlockToolIcons(Transform icons)
    { 
        if(icons)
        {
			var list = icons.GetComponentsInChildren<ToolIconButton>(true);   
            foreach(var p in list)
            {
                p.Unlock(false);   
            }
        }
    }

	//预加载资源
	public virtual void StartPreLoad ()
	{
		// dynamicAssets are used only when preLoadTextures is null or empty. Otherwise one
		// LoadAsset coroutine per entry runs concurrently, and completion is detected through the
		// shared counter.
		if (preLoadTextures != null && preLoadTextures.Length > 0) {
			m_loadTotal = preLoadTextures.Length;
			foreach (var item in preLoadTextures) {
				StartCoroutine (LoadAsset (item));
			}
		} else {
			DynamicAsset.Init (dynamicAssets, null, delegate (float progress) {
				if (progress == 1) {
					StartCoroutine (PreLoadComplete ());
				}
			});
		}
	}

	IEnumerator LoadAsset (BasePageManager.Asset asset)
	{
		// Resources entries skip loading when already cached. The Sprites type loads synchronously
		// with LoadAll and is checked against loadedTexture2D, where it stores its first sprite's
		// texture.
		if (asset.folder == BasePageManager.AssetPath.Resources) {
			switch (asset.type) {
			case BasePageManager.AssetType.Sprite:
				if (!loadedSprite.ContainsKey (asset.path)) {
					ResourceRequest rr = Resources.LoadAsync<Sprite> (asset.path);
					yield return rr;
					if (rr.isDone) {
						loadedSprite [asset.path] = rr.asset as Sprite;
					}
				}
				break;
			case BasePageManager.AssetType.Texture2D:
				if (!loadedTexture2D.ContainsKey (asset.path)) {
					ResourceRequest rr = Resources.LoadAsync<Texture2D> (asset.path);
					yield return rr;
					if (rr.isDone) {
						loadedTexture2D [asset.path] = rr.asset as Texture2D;
					}
				}
				break;
			case BasePageManager.AssetType.Sprites:
				if (!loadedTexture2D.ContainsKey (asset.path)) {
					Sprite[] sprites = Resources.LoadAll<Sprite> (asset.path);
					for (int i = 0; i < sprites.Length; i++) {
						loadedSprite [asset.path + "/" + sprites [i].name] = sprites [i];
					}
					if (sprites.Length > 0) {
						loadedTexture2D [asset.path] = sprites [0].texture; 
					}
				}
				break;
			}
			m_loadIndex += 1;
		} else {
			bool needLoad = true;
			if (asset.type == BasePageManager.AssetType.Texture2D) {
				if (loadedTexture2D.ContainsKey (asset.path)) {
					needLoad = false;
				}
			} else if (asset.type == BasePageManager.AssetType.Sprite) {
				if (loadedSprite.ContainsKey (asset.path)) {
					needLoad = false;
				}
			}
			if (needLoad) {
				WWW www = new WWW (FileUtil.streamingAssetPath + asset.path);
				yield return www;
				if (www.error == null || www.error.Length == 0) {
					switch (asset.type) {
					case BasePageManager.AssetType.Texture2D:
					case BasePageManager.AssetType.Sprite:
						Texture2D texture = null;
						if (asset.readable) {
							texture = www.texture;
						} else {
							texture = www.textureNonReadable;
						}
						texture.wrapMode = asset.warpMode == BasePageManager.WarpMode.ClampToEdge ? TextureWrapMode.Clamp : TextureWrapMode.Repeat;  
                        texture.filterMode = FilterMode.Bilinear;                                         
                        // Sprite entries also keep their texture in loadedTexture2D, so OnDestroy
                        // frees the texture as well as the full-size sprite.
                        loadedTexture2D [asset.path] = texture;
						if (asset.type == BasePageManager.AssetType.Sprite) {
							loadedSprite [asset.path] = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), asset.pivot, 100, 0, asset.meshType);
						}
						break;
					}
				} else {
					// A failed download is logged and still counted, so the pop-up is shown
					// without that asset.
					print (www.error);
				}
				www.Dispose ();
			}
			m_loadIndex += 1;
		}
		// Only the coroutine whose increment makes the count equal m_loadTotal starts
		// PreLoadComplete; with three entries, the third to finish does it after a 0.1 s pause.
		if (m_loadIndex == m_loadTotal) {
			yield return new WaitForSeconds (0.1f);
			StartCoroutine (PreLoadComplete ());
		} else {
			yield return new WaitForEndOfFrame ();
		}
	}

	IEnumerator PreLoadComplete ()
	{
		// OnStart runs while the container is still hidden; OnShow runs after the animation and
		// after raycasts are restored.
		OnStart ();
		yield return new WaitForSeconds (0.05F);
		AudioManager.Instance.PlaySoundEffect ("UI/pop_up_open");
		if (animType == AnimType.TopToCenter) {
			yield return container.DOAnchorPosY (0f, 0.6f).SetEase (Ease.OutBack).WaitForCompletion ();
		} else {
            if(scaleCenter)
            {
                // The container jumps to scaleCenter and tweens back to its Start position
                // alongside the 0.8 s scale, so it grows out of that point; only the scale tween
                // is awaited.
                container.position = scaleCenter.position;
                container.DOMove(m_ContainerPos, 0.8f).SetEase(Ease.OutQuart); 
            }
			yield return container.DOScale (1f, 0.8f).SetEase (Ease.OutQuart).WaitForCompletion ();
		}
		foreach (var item in animDisables) {
			if (item != null) {
				item.raycastTarget = true;
			}
		}
		OnShow ();
	}

	/// <summary>
	/// An unpacked sprite and its texture are destroyed before replacement, while a packed sprite,
	/// whose texture is an atlas, is only unassigned. The new sprite is centred at 100 pixels per
	/// unit, and the callback gets the texture, or null on a download error.
	/// </summary>
	protected IEnumerator LoadSpriteAndReplace (string url, SpriteRenderer sr, Action<Texture2D> callBack = null)
	{
		WWW www = new WWW (FileUtil.streamingAssetPath + url);
		yield return www;
		if (www.isDone) {
			if (sr) {
				if (sr.sprite && !sr.sprite.packed && sr.sprite.texture) {
					DestroyImmediate (sr.sprite.texture, false);
					DestroyImmediate (sr.sprite, false);
				} else {
					sr.sprite = null;
				}
			}
			if (www.error == null || www.error.Length == 0) {
				Texture2D texture = www.textureNonReadable;
				texture.wrapMode = TextureWrapMode.Clamp;
				if (sr) {
					sr.sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100, 0, SpriteMeshType.FullRect);
				}
				texture.name = url;
				if (callBack != null) {
					callBack (texture);
				}
			} else {
				if (callBack != null) {
					callBack (null);
				}
			}
		}
		www.Dispose ();
	}

	protected IEnumerator LoadSpriteAndReplace (string url, Image image, Action<Texture2D> callBack = null)
	{
		WWW www = new WWW (FileUtil.streamingAssetPath + url);
		yield return www;
		if (www.isDone) {
			if (image) {
				if (image.sprite && !image.sprite.packed && image.sprite.texture) {
					DestroyImmediate (image.sprite.texture, false);
					DestroyImmediate (image.sprite, false);
				} else {
					image.sprite = null;
				}
			}
			if (www.error == null || www.error.Length == 0) {
				Texture2D texture = www.textureNonReadable;
				texture.wrapMode = TextureWrapMode.Clamp;
				if (image) {
					image.sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100, 0, SpriteMeshType.FullRect);
					image.SetNativeSize ();
				}
				texture.name = url;
				if (callBack != null) {
					callBack (texture);
				}
			} else {
				if (callBack != null) {
					callBack (null);
				}
			}
		}
		www.Dispose ();
	}

	/// <summary>
	/// Destroys the RawImage's current texture before assigning the downloaded one, whatever that
	/// old texture's origin.
	/// </summary>
	protected IEnumerator LoadSpriteAndReplace (string url, RawImage rawImage, Action<Texture2D> callBack = null)
	{
		WWW www = new WWW (FileUtil.streamingAssetPath + url);
		yield return www;
		if (www.isDone) {
			if (rawImage && rawImage.texture) {
				DestroyImmediate (rawImage.texture, false);
			} 
			if (www.error == null || www.error.Length == 0) {
				Texture2D texture = www.textureNonReadable;
				texture.wrapMode = TextureWrapMode.Clamp;
				rawImage.texture = texture;
				texture.name = url;
				if (callBack != null) {
					callBack (texture);
				}
			} else {
				if (callBack != null) {
					callBack (null);
				}
			}
		}
		www.Dispose ();
	}

	/// <summary>
	/// Downloads without assigning anywhere; the callback gets the clamped, non-readable texture
	/// named after url, or null on error.
	/// </summary>
	protected IEnumerator LoadTexture (string url, Action<Texture2D> callBack = null)
	{
		WWW www = new WWW (FileUtil.streamingAssetPath + url);
		yield return www;
		if (www.isDone) {
			if (www.error == null || www.error.Length == 0) {
				Texture2D texture = www.textureNonReadable;
				texture.wrapMode = TextureWrapMode.Clamp;
				texture.name = url;
				if (callBack != null) {
					callBack (texture);
				}
			} else {
				if (callBack != null) {
					callBack (null);
				}
			}
		}
		www.Dispose ();
	}

	protected virtual void OnStart ()
	{
		onStartEvent.Invoke ();
	}

	protected virtual void OnShow ()
	{
		onShowEvent.Invoke ();
	}

	public virtual void Close ()
	{
		StartCoroutine (_Close ());
	}

	/// <summary>
	/// BlockLayer.Show blocks input for the whole exit: a 0.5 s pause, the reverse animation, then
	/// a 0.35 s mask fade, before Remove, OnClose and destruction.
	/// </summary>
	IEnumerator _Close ()
	{
		BlockLayer.Show ();
		yield return new WaitForSeconds (0.5F);
		AudioManager.Instance.PlaySoundEffect ("UI/pop_up_close");
		if (animType == AnimType.TopToCenter) {
			yield return container.DOAnchorPosY (1200f, 0.6f).SetEase (Ease.InBack).WaitForCompletion ();
		} else {
            if (scaleCenter)
            {                
                container.DOMove(scaleCenter.position, 0.6f).SetEase(Ease.OutQuart);
            }
            yield return container.DOScale (0f, 0.6f).SetEase (Ease.OutQuart).WaitForCompletion ();
		}
		yield return mask.DOFade (0f, 0.35f).WaitForCompletion ();
		BlockLayer.Remove ();
		OnClose ();
		Destroy (gameObject);
	}

	protected virtual void OnClose ()
	{
		onCloseEvent.Invoke ();
	}

	/// <summary>
	/// Sprites are destroyed only when they cover their whole texture, as those from Sprite.Create
	/// in LoadAsset do. Sheet sub-sprites are skipped, and the sheet's stored texture is freed with
	/// the other cached textures.
	/// </summary>
	protected virtual void OnDestroy ()
	{
		foreach (var item in loadedSprite.Values) {
			if (item != null) {
				if (item.textureRect.width == item.texture.width && item.textureRect.height == item.texture.height) {
					DestroyImmediate (item);   
                }
			}
		}
		foreach (var item in loadedTexture2D.Values) {
			if (item != null) {
				DestroyImmediate (item);
			}
		}
		loadedSprite.Clear ();
        loadedTexture2D.Clear();
        Messenger.RemoveListener("event_unlock_content", OnUnlockContents);
        Messenger.RemoveListener("event_unlock_level", OnUnlockLevels);
    }

	/// <summary>
	/// Instantiates the named Resources prefab under the object tagged "Canvas" and resets its
	/// local scale and position. It passes scaleCenter to its BasePopUp if it has one, and returns
	/// its T component, null if absent.
	/// </summary>
	public static T Show<T> (string name,Transform scaleCenter = null)
	{
		Transform t = Instantiate (Resources.Load<Transform> (name));
		GameObject c = GameObject.FindGameObjectWithTag ("Canvas");
		t.SetParent (c.transform);
		t.transform.localScale = Vector3.one;
		t.transform.localPosition = Vector3.zero;
        var pop = t.GetComponent<BasePopUp>();                   
        if(pop)
        {
            pop.scaleCenter = scaleCenter;
        }
		return t.GetComponent<T> ();
	}
}
