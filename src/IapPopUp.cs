using System;
using UnityEngine;

/// <summary>
/// Offer to unlock locked items, by purchase or by watching a video. Billing answers unpaid and no
/// video is shown here, so the pop-up grants nothing itself: when an unlock arrives from elsewhere
/// (the Messenger unlock events) it runs the asking item's callback and closes. Instance is set
/// while one is open, so painting pauses under it.
/// </summary>
public class IapPopUp : BasePopUp
{
	public enum IapShopType
	{
		Full_Level
	}
	public static IapPopUp Instance;
	[Space]
	public IapShopType shopType;
	private Action m_unlockCallback;
	private bool m_unlocked;

	void Awake ()
	{
		Instance = this;
	}

	/// <summary>
	/// callback is the unlock of the item with this id (its effect plays when the unlock arrives).
	/// </summary>
	public void SetVideoUnlockCallback (string id, Action callback)
	{
		m_unlockCallback = callback;
	}

	protected override void OnUnlockContents ()
	{
		OnUnlocked ();
	}

	protected override void OnUnlockLevels ()
	{
		OnUnlocked ();
	}

	void OnUnlocked ()
	{
		if (m_unlocked) {
			return;
		}
		m_unlocked = true;
		if (m_unlockCallback != null) {
			m_unlockCallback ();
		}
		Close ();
	}

	protected override void OnDestroy ()
	{
		if (Instance == this) {
			Instance = null;
		}
		base.OnDestroy ();
	}
}
