// Stand-in for UnityEngine.EventSystems (pointer handler interfaces, event data, ExecuteEvents, EventSystem)
// and UnityEngine.ICanvasRaycastFilter. The host delivers pointer events with ExecuteEvents.Execute.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler {}
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class BaseEventData {}

	/// <summary>Answers whether the host's pointer is pressed on a UI object that takes it.</summary>
	public class EventSystem
	{
		public static EventSystem current { get; } = new EventSystem();

		GameObject m_pressedOn;

		/// <summary>True while the pointer is pressed on an object whose graphic takes rays.</summary>
		public bool IsPointerOverGameObject()
		{
			if (m_pressedOn == null)
				return false;
			foreach (Graphic g in m_pressedOn.GetComponents<Graphic>())
				if (g.raycastTarget)
					return true;
			return false;
		}

		/// <summary>Stand-in only: the host says what its pointer is pressed on (null when released).</summary>
		public void SetPressedOn(GameObject go) { m_pressedOn = go; }
	}

	// Positions are in screen pixels.
	public class PointerEventData : BaseEventData
	{
		public Vector2 position { get; set; }
		public Vector2 pressPosition { get; set; }
		public Vector2 delta { get; set; }
		public bool dragging { get; set; }
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, d) => h.OnPointerDown((PointerEventData)d);
		public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, d) => h.OnPointerUp((PointerEventData)d);
		public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);
		public static readonly EventFunction<IBeginDragHandler> beginDragHandler = (h, d) => h.OnBeginDrag((PointerEventData)d);
		public static readonly EventFunction<IDragHandler> dragHandler = (h, d) => h.OnDrag((PointerEventData)d);
		public static readonly EventFunction<IEndDragHandler> endDragHandler = (h, d) => h.OnEndDrag((PointerEventData)d);

		// Calls f on every enabled component of target that implements T; true when one was called.
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> f) where T : IEventSystemHandler
		{
			if (target == null)
				return false;
			List<T> handlers = new List<T>();
			foreach (Component c in target.GetComponents<Component>())
			{
				Behaviour b = c as Behaviour;
				if (c is T && (b == null || b.isActiveAndEnabled))
					handlers.Add((T)(object)c);
			}
			foreach (T h in handlers)
				f(h, eventData);
			return handlers.Count > 0;
		}
	}
}
