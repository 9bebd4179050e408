using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Base of a scene's page: Start runs Init, then preloads the page's own assets; once they are in,
/// the Loading overlay (if any) is removed and OnLoadingRemoved runs. The unlock events reach
/// OnUnlockContents and OnUnlockLevels until the page is destroyed.
/// </summary>
public class BasePageManager : BaseView
{
	[Serializable]
	public class Asset
	{
		public AssetPath folder;
		public AssetType type;
		public string path;
		// Readable keeps a CPU copy of the texture, at the cost of memory.
		public bool readable;
		public WarpMode warpMode;
		public Vector2 pivot = new Vector2 (0.5f, 0.5f);
		public SpriteMeshType meshType = SpriteMeshType.FullRect;
	}

	public enum AssetPath
	{
		Resources,
		StreamingAssets
	}

	public enum AssetType
	{
		Sprite,
		Texture2D,
		// A sprite sheet: each sprite is stored as "path/name".
		Sprites
	}

	public enum WarpMode
	{
		ClampToEdge,
		Repeat
	}

	/// <summary>
	/// Values handed from one scene to the next, e.g. "UnlockedMap" for the map page.
	/// </summary>
	public static Dictionary<string, object> sharedData = new Dictionary<string, object> ();

	protected virtual void Start ()
	{
		Messenger.AddListener ("event_unlock_content", OnUnlockContents);
		Messenger.AddListener ("event_unlock_level", OnUnlockLevels);
		Init ();
		StartPreLoad ();
	}

	protected override void PreLoadComplete ()
	{
		base.PreLoadComplete ();
		Loading.Hide (OnLoadingRemoved);
	}

	protected virtual void Init ()
	{
	}

	protected virtual void OnLoadingRemoved ()
	{
	}

	protected virtual void OnUnlockContents ()
	{
	}

	protected virtual void OnUnlockLevels ()
	{
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		Messenger.RemoveListener ("event_unlock_content", OnUnlockContents);
		Messenger.RemoveListener ("event_unlock_level", OnUnlockLevels);
	}
}
