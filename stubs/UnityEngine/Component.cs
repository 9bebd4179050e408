// Stands in for UnityEngine.Component, Behaviour and MonoBehaviour: the owning object, component look-ups,
// messages, enabled with OnEnable/OnDisable, coroutines and Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_awoken;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

		internal override string GetName() { return m_gameObject == null ? base.GetName() : m_gameObject.name; }
		internal override void SetName(string value) { if (m_gameObject == null) base.SetName(value); else m_gameObject.name = value; }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName, object value = null) { m_gameObject.SendMessage(methodName, value); }
		public void SendMessageUpwards(string methodName, object value = null) { m_gameObject.SendMessageUpwards(methodName, value); }

		// Engine hooks: a stand-in component may override these to react to its lifecycle.
		internal virtual bool IsEnabled() { return true; }
		internal virtual void EngineAwake() { }
		internal virtual void EngineEnable() { }
		internal virtual void EngineDisable() { }
		internal virtual void EngineDestroy() { }

		/// <summary>OnDisable (if it was active and enabled) and stopping coroutines and invokes, before OnDestroy.</summary>
		internal void Teardown(bool objectActive)
		{
			if (objectActive && m_awoken && IsEnabled()) EngineDisable();
			if (this is MonoBehaviour) { Engine.StopCoroutines((MonoBehaviour)this); Engine.CancelInvokes((MonoBehaviour)this, null); }
		}

		internal override void DestroyNow()
		{
			if (m_destroyed) return;
			if (this is Transform) { Engine.Log("error: a Transform cannot be destroyed"); return; }
			Teardown(m_gameObject.activeInHierarchy);
			m_destroyed = true;
			if (m_awoken) EngineDestroy();
			m_gameObject.m_components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (value == m_enabled) return;
				m_enabled = value;
				if (m_destroyed || m_gameObject == null || !m_gameObject.activeInHierarchy || !m_awoken) return;
				if (value) EngineEnable(); else EngineDisable();
			}
		}

		public bool isActiveAndEnabled { get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; } }

		internal override bool IsEnabled() { return m_enabled; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_started;

		internal override void EngineAwake() { Messages.Call(this, "Awake"); }
		internal override void EngineEnable() { Messages.Call(this, "OnEnable"); }
		internal override void EngineDisable() { Messages.Call(this, "OnDisable"); }
		internal override void EngineDestroy() { Messages.Call(this, "OnDestroy"); }

		/// <summary>Start; an IEnumerator Start runs on as a coroutine.</summary>
		internal void EngineStart()
		{
			m_started = true;
			IEnumerator routine = Messages.Call(this, "Start") as IEnumerator;
			if (routine != null) StartCoroutine(routine);
		}

		/// <summary>Runs the routine at once up to its first yield; logs an error (null) on an inactive object.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Engine.Log("error: Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return Engine.StartCoroutine(this, routine);
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_owner == this) Engine.Finish(routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
		public void CancelInvoke() { Engine.CancelInvokes(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvokes(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}
}
