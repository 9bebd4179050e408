using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Base of the pages and their views: preloads preLoadTextures as BasePopUp does (every entry is
/// counted once, duplicates and failed downloads included), then PreLoadComplete sets isPreloaded
/// and raises OnPreloaded. The loaded sprites and textures go with DestroyLoaded or the view.
/// </summary>
public class BaseView : MonoBehaviour
{
	[Header("预加载的资源")]
	public BasePageManager.Asset[] preLoadTextures;
	public Dictionary<string, Sprite> loadedSprite = new Dictionary<string, Sprite> ();
	public Dictionary<string, Texture2D> loadedTexture2D = new Dictionary<string, Texture2D> ();
	[HideInInspector]
	public bool isPreloaded;
	public event Action OnPreloaded;
	private int m_loadIndex;

	//预加载资源
	public void StartPreLoad ()
	{
		isPreloaded = false;
		m_loadIndex = 0;
		if (preLoadTextures == null || preLoadTextures.Length == 0) {
			PreLoadComplete ();
			return;
		}
		foreach (var item in preLoadTextures) {
			StartCoroutine (LoadAndCount (item));
		}
	}

	IEnumerator LoadAndCount (BasePageManager.Asset asset)
	{
		yield return StartCoroutine (LoadAsset (asset, loadedSprite, loadedTexture2D));
		m_loadIndex += 1;
		if (m_loadIndex == preLoadTextures.Length) {
			yield return new WaitForSeconds (0.1f);
			PreLoadComplete ();
		}
	}

	/// <summary>
	/// Loads one asset into the maps unless its key is already there. Resources assets load by
	/// kind (a sprite sheet stores each sprite as "path/name" and its texture under the path);
	/// any other folder is read from StreamingAssets with WWW, and a failed download is printed.
	/// </summary>
	static IEnumerator LoadAsset (BasePageManager.Asset asset, Dictionary<string, Sprite> sprites, Dictionary<string, Texture2D> textures)
	{
		bool isSprite = asset.type == BasePageManager.AssetType.Sprite;
		if (isSprite ? sprites.ContainsKey (asset.path) : textures.ContainsKey (asset.path)) {
			yield break;
		}
		if (asset.folder == BasePageManager.AssetPath.Resources) {
			if (asset.type == BasePageManager.AssetType.Sprites) {
				Sprite[] sheet = Resources.LoadAll<Sprite> (asset.path);
				foreach (var item in sheet) {
					sprites [asset.path + "/" + item.name] = item;
				}
				if (sheet.Length > 0) {
					textures [asset.path] = sheet [0].texture;
				}
			} else {
				ResourceRequest rr = isSprite ? Resources.LoadAsync<Sprite> (asset.path) : Resources.LoadAsync<Texture2D> (asset.path);
				yield return rr;
				if (isSprite) {
					sprites [asset.path] = rr.asset as Sprite;
				} else {
					textures [asset.path] = rr.asset as Texture2D;
				}
			}
			yield break;
		}
		WWW www = new WWW (FileUtil.streamingAssetPath + asset.path);
		yield return www;
		if (!string.IsNullOrEmpty (www.error)) {
			print (www.error);
		} else if (asset.type != BasePageManager.AssetType.Sprites) {
			Texture2D texture = asset.readable ? www.texture : www.textureNonReadable;
			texture.wrapMode = asset.warpMode == BasePageManager.WarpMode.ClampToEdge ? TextureWrapMode.Clamp : TextureWrapMode.Repeat;
			texture.filterMode = FilterMode.Bilinear;
			textures [asset.path] = texture;
			if (isSprite) {
				sprites [asset.path] = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), asset.pivot, 100, 0, asset.meshType);
			}
		}
		www.Dispose ();
	}

	protected virtual void PreLoadComplete ()
	{
		isPreloaded = true;
		if (OnPreloaded != null) {
			OnPreloaded ();
		}
	}

	/// <summary>
	/// Replaces sr's sprite with the StreamingAssets image at url; callBack gets the texture, or
	/// null when the download failed (the old sprite is gone either way).
	/// </summary>
	protected IEnumerator LoadSpriteAndReplace (string url, SpriteRenderer sr, Action<Texture2D> callBack = null)
	{
		WWW www = new WWW (FileUtil.streamingAssetPath + url);
		yield return www;
		if (sr) {
			// Packed sprites share an atlas, so only an unpacked sprite's texture is destroyed.
			if (sr.sprite && !sr.sprite.packed && sr.sprite.texture) {
				DestroyImmediate (sr.sprite.texture, false);
				DestroyImmediate (sr.sprite, false);
			}
			sr.sprite = null;
		}
		Texture2D texture = null;
		if (string.IsNullOrEmpty (www.error)) {
			texture = www.textureNonReadable;
			texture.wrapMode = TextureWrapMode.Clamp;
			texture.name = url;
			if (sr) {
				sr.sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100, 0, SpriteMeshType.FullRect);
			}
		}
		if (callBack != null) {
			callBack (texture);
		}
		www.Dispose ();
	}

	/// <summary>
	/// Like BasePopUp's clean-up: sprites that cover their whole texture and every texture are
	/// destroyed (a sheet's sub-sprites go with their shared texture), then the maps are cleared.
	/// </summary>
	protected void DestroyLoaded ()
	{
		foreach (var item in loadedSprite.Values) {
			if (item != null && item.textureRect.width == item.texture.width && item.textureRect.height == item.texture.height) {
				DestroyImmediate (item);
			}
		}
		foreach (var item in loadedTexture2D.Values) {
			if (item != null) {
				DestroyImmediate (item);
			}
		}
		loadedSprite.Clear ();
		loadedTexture2D.Clear ();
	}

	protected virtual void OnDestroy ()
	{
		DestroyLoaded ();
	}
}
