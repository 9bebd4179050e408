using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Button behaviour: shrinks while pressed and raises onTouchDown on the press and onTouchUp on the
/// release. Turning the component off makes the button ignore presses, so a button that is
/// animating away cannot be pressed again.
/// </summary>
public class UITouchScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	[Space]
	public float pressScale = 0.9f;
	public UnityEvent onTouchDown = new UnityEvent ();
	public UnityEvent onTouchUp = new UnityEvent ();
	private Vector3 m_scale;
	private bool m_pressed;

	public void OnPointerDown (PointerEventData eventData)
	{
		if (!enabled) {
			return;
		}
		m_pressed = true;
		m_scale = transform.localScale;
		transform.localScale = m_scale * pressScale;
		onTouchDown.Invoke ();
	}

	public void OnPointerUp (PointerEventData eventData)
	{
		if (!m_pressed) {
			return;
		}
		m_pressed = false;
		transform.localScale = m_scale;
		onTouchUp.Invoke ();
	}

	/// <summary>
	/// Turned off while pressed, the button gets its size back and raises no release.
	/// </summary>
	void OnDisable ()
	{
		if (m_pressed) {
			m_pressed = false;
			transform.localScale = m_scale;
		}
	}
}
