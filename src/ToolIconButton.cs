using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// An item icon in a second bar. A click raises onClick (the page's ChangeX handler, with this
/// icon's GameObject); while its lock shows, a click offers the unlock pop-up instead.
/// </summary>
public class ToolIconButton : MonoBehaviour, IPointerClickHandler
{
	[Space]
	public GameObject lockImg;
	public UnityEvent onClick = new UnityEvent ();
	private bool m_unlocked;

	bool IsLocked ()
	{
		return !m_unlocked && lockImg != null && lockImg.activeSelf;
	}

	/// <summary>
	/// Hides the lock; with anim the lock shrinks away with the unlock sound.
	/// </summary>
	public void Unlock (bool anim)
	{
		if (!IsLocked ()) {
			return;
		}
		m_unlocked = true;
		if (anim) {
			AudioManager.Instance.PlaySoundEffect ("UI/KeyUnlock");
			lockImg.transform.DOScale (0f, 0.3f).SetEase (Ease.InBack).OnComplete (delegate {
				lockImg.SetActive (false);
			});
		} else {
			lockImg.SetActive (false);
		}
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		if (IsLocked ()) {
			IapPopUp pop = BasePopUp.Show<IapPopUp> ("MiniIapPopup", transform);
			pop.SetVideoUnlockCallback (name, delegate {
				Unlock (true);
			});
			return;
		}
		onClick.Invoke ();
	}
}
