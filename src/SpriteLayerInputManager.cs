using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Taps on sprites: a press and release close together on the same 2D collider send "OnClick" with
/// a TouchEvent upwards from that collider's object, so a controller above the sprites (the map's)
/// handles the taps on its markers. A press that a UI object takes is no tap.
/// </summary>
public class SpriteLayerInputManager : MonoBehaviour
{
	public class TouchEvent
	{
		public GameObject pointerOnObject;
	}

	[Space]
	public float maxTapMove = 20f;
	private Vector3 m_downPos;
	private GameObject m_downObject;

	void Update ()
	{
		if (Input.GetMouseButtonDown (0)) {
			m_downPos = Input.mousePosition;
			m_downObject = EventSystem.current.IsPointerOverGameObject () ? null : ObjectAt (m_downPos);
		}
		if (Input.GetMouseButtonUp (0)) {
			GameObject target = m_downObject;
			m_downObject = null;
			// A release far from the press is a swipe, not a tap.
			if (target != null && Vector3.Distance (m_downPos, Input.mousePosition) <= maxTapMove && ObjectAt (Input.mousePosition) == target) {
				TouchEvent evt = new TouchEvent ();
				evt.pointerOnObject = target;
				target.SendMessageUpwards ("OnClick", evt);
			}
		}
	}

	GameObject ObjectAt (Vector3 screenPos)
	{
		Collider2D col = Physics2D.OverlapPoint (Camera.main.ScreenToWorldPoint (screenPos));
		return col != null ? col.gameObject : null;
	}
}
