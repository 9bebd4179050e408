// Stands in for UnityEngine.Object and UnityEngine.GameObject: names, destroyed objects equal to null,
// Destroy/DestroyImmediate/DontDestroyOnLoad, Instantiate of prefab templates, components, activation.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string m_name = "";
		internal bool m_destroyed;

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return m_name; }
		internal virtual void SetName(string value) { m_name = value; }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { return other == null ? IsNull(this) : ReferenceEquals(this, other); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Queued: happens at the end of the frame in which the delay has passed.</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (!IsNull(obj)) Engine.QueueDestroy(obj, t);
		}

		/// <summary>
		/// allowDestroyingAssets is ignored and anything is destroyed at once; Unity refuses to
		/// destroy an asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
		{
			if (!IsNull(obj)) obj.DestroyNow();
		}

		internal virtual void DestroyNow() { m_destroyed = true; }

		/// <summary>
		/// The flag is set even on a child object; Unity's DontDestroyOnLoad works only on root
		/// objects or their components and just warns otherwise.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go != null) go.m_keepOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		/// <summary>A prefab template (or one of its components) gives a fresh active copy made by its factory;
		/// another asset gives a shallow copy. Scene objects that are no template cannot be copied.</summary>
		public static Object Instantiate(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			if (go == null && original is Component) go = ((Component)original).gameObject;
			if (go == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			List<int> path = new List<int>();
			Transform t = go.transform;
			while (t.m_parent != null) { path.Insert(0, t.GetSiblingIndex()); t = t.m_parent; }
			Func<GameObject> factory = Resources.FactoryOf(t.gameObject);
			if (factory == null)
			{
				// Unity would copy a scene object; here it only logs an error and returns null.
				Engine.Log("error: Instantiate: '" + go.name + "' is not a registered prefab");
				return null;
			}
			GameObject root = factory();
			root.name = t.gameObject.name + "(Clone)";
			GameObject target = root;
			foreach (int i in path) target = target.transform.GetChild(i).gameObject;
			// Unity gives the copy the original's activeSelf; here the copy is always made active.
			root.SetActive(true);
			if (original is GameObject) return target;
			int nth = go.m_components.FindAll(c => c.GetType() == original.GetType()).IndexOf((Component)original);
			return target.m_components.FindAll(c => c.GetType() == original.GetType())[nth];
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_keepOnLoad;
		bool m_activeSelf = true;
		string m_tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			Engine.Register(this);
		}

		public Transform transform { get { return (Transform)m_components[0]; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get { return m_tag; } set { m_tag = value; } }
		public bool activeSelf { get { return m_activeSelf; } }
		/// <summary>
		/// Any int is kept; Unity accepts only layers 0 to 31 and logs an error otherwise.
		/// </summary>
		public int layer { get; set; }

		public bool activeInHierarchy
		{
			get
			{
				if (!m_activeSelf || m_destroyed) return false;
				Transform p = transform.m_parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (value == m_activeSelf || m_destroyed) return;
			bool before = activeInHierarchy;
			m_activeSelf = value;
			HierarchyActiveChanged(before);
		}

		/// <summary>Runs Awake/OnEnable or OnDisable over this subtree when its activeInHierarchy changed.</summary>
		internal void HierarchyActiveChanged(bool before)
		{
			bool after = activeInHierarchy;
			if (before == after) return;
			if (after) Activate(); else Deactivate();
		}

		void Activate()
		{
			foreach (Component c in m_components.ToArray())
			{
				if (!activeInHierarchy) return;
				if (c.m_destroyed) continue;
				if (!c.m_awoken) { c.m_awoken = true; c.EngineAwake(); }
				if (activeInHierarchy && !c.m_destroyed && c.IsEnabled()) c.EngineEnable();
			}
			foreach (Transform child in transform.m_children.ToArray())
				if (child.gameObject.m_activeSelf && activeInHierarchy) child.gameObject.Activate();
		}

		void Deactivate()
		{
			foreach (Component c in m_components.ToArray())
			{
				if (c.m_destroyed) continue;
				if (c.m_awoken && c.IsEnabled()) c.EngineDisable();
				if (c is MonoBehaviour) Engine.StopCoroutines((MonoBehaviour)c);
			}
			foreach (Transform child in transform.m_children.ToArray())
				if (child.gameObject.m_activeSelf) child.gameObject.Deactivate();
		}

		internal void Attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			if (type == typeof(RectTransform)) return transform is RectTransform ? transform : UseRectTransform();
			if (type == typeof(Transform)) return transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (activeInHierarchy)
			{
				c.m_awoken = true;
				c.EngineAwake();
				if (activeInHierarchy && !c.m_destroyed && c.IsEnabled()) c.EngineEnable();
			}
			return c;
		}

		RectTransform UseRectTransform()
		{
			Transform old = transform;
			RectTransform rt = new RectTransform();
			rt.m_gameObject = this;
			rt.m_localPosition = old.m_localPosition;
			rt.m_localRotation = old.m_localRotation;
			rt.m_localScale = old.m_localScale;
			rt.m_parent = old.m_parent;
			if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
			rt.m_children.AddRange(old.m_children);
			foreach (Transform child in rt.m_children) child.m_parent = rt;
			old.m_destroyed = true;
			m_components[0] = rt;
			return rt;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in m_components)
				if (!c.m_destroyed && c is T) found.Add((T)(object)c);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}

		void Collect<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_components)
				if (!c.m_destroyed && c is T) found.Add((T)(object)c);
			foreach (Transform child in transform.m_children) child.gameObject.Collect(found, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.m_parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		/// <summary>First active object with that name, in creation order.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.Objects)
				if (go.activeInHierarchy && go.name == name) return go;
			return null;
		}

		/// <summary>
		/// An undefined tag gives null here, unlike Unity, which throws a UnityException.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.Objects)
				if (go.activeInHierarchy && go.m_tag == tag) return go;
			return null;
		}

		/// <summary>
		/// A message no component handles is silently dropped; with Unity's default RequireReceiver
		/// option that logs an error.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			if (activeInHierarchy) Messages.Send(this, methodName, value);
		}

		public void SendMessageUpwards(string methodName, object value = null)
		{
			for (Transform t = transform; t != null; t = t.m_parent)
				if (t.gameObject.activeInHierarchy) Messages.Send(t.gameObject, methodName, value);
		}

		internal override void DestroyNow()
		{
			if (m_destroyed) return;
			bool active = activeInHierarchy;
			foreach (Component c in m_components.ToArray())
				if (!c.m_destroyed) c.Teardown(active);
			foreach (Transform child in transform.m_children.ToArray()) child.gameObject.DestroyNow();
			foreach (Component c in m_components.ToArray())
				if (!c.m_destroyed) { c.m_destroyed = true; if (c.m_awoken) c.EngineDestroy(); }
			m_destroyed = true;
			Transform p = transform.m_parent;
			if (p != null) p.m_children.Remove(transform);
			Engine.Unregister(this);
		}
	}

	/// <summary>Finds and calls messages (Awake, Update, SendMessage...) by name, public or not, declared by
	/// the most-derived class that has one; with a value an overload taking it is preferred.</summary>
	internal static class Messages
	{
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static MethodInfo[] Candidates(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!s_cache.TryGetValue(type, out byName)) s_cache[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found)) return found;
			found = new MethodInfo[0];
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && found.Length == 0; t = t.BaseType)
				found = Array.FindAll(t.GetMethods(Flags), m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition);
			byName[name] = found;
			return found;
		}

		internal static MethodInfo Find(Type type, string name, object value = null)
		{
			MethodInfo zero = null, one = null;
			foreach (MethodInfo m in Candidates(type, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) zero = m;
				else if (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)) one = m;
			}
			return value == null ? zero ?? one : one ?? zero;
		}

		/// <summary>Calls the message on the component if it has one; exceptions are logged, as Unity does.</summary>
		internal static object Call(Component c, string name, object value = null)
		{
			MethodInfo m = Find(c.GetType(), name, value);
			if (m == null) return null;
			try
			{
				return m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
			catch (TargetInvocationException e)
			{
				Engine.LogException(e.InnerException);
				return null;
			}
		}

		internal static void Send(GameObject go, string name, object value)
		{
			foreach (Component c in go.m_components.ToArray())
				if (!c.m_destroyed) Call(c, name, value);
		}
	}
}
