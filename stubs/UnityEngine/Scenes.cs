// Stands in for UnityEngine.SceneManagement.SceneManager/Scene and UnityEngine.Resources: scenes and
// prefabs come from builders the host registers; a prefab is an inactive template made by its factory.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		readonly string m_name;
		internal Scene(string name) { m_name = name; }
		public string name { get { return m_name; } }
	}

	public static class SceneManager
	{
		static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
		static string s_active = "";
		static string s_pending;

		/// <summary>Stand-in only: the host's builder for a scene.</summary>
		public static void Register(string sceneName, Action build) { s_builders[sceneName] = build; }

		/// <summary>During a frame the load happens at its end, otherwise at once.</summary>
		public static void LoadScene(string sceneName)
		{
			if (Engine.InFrame) s_pending = sceneName; else Load(sceneName);
		}

		public static Scene GetActiveScene() { return new Scene(s_active); }

		internal static void LoadPending()
		{
			while (s_pending != null)
			{
				string name = s_pending;
				s_pending = null;
				Load(name);
			}
		}

		/// <summary>Destroys the scene's objects (not DontDestroyOnLoad roots), then builds the new scene.</summary>
		static void Load(string name)
		{
			Action build;
			if (!s_builders.TryGetValue(name, out build))
			{
				Engine.Log("error: Scene '" + name + "' couldn't be loaded because it is not registered");
				return;
			}
			foreach (GameObject go in Engine.Objects)
				if (go.transform.m_parent == null && !go.m_keepOnLoad) go.DestroyNow();
			s_active = name;
			Engine.Log("scene " + name);
			build();
		}

		internal static void Clear()
		{
			s_builders.Clear();
			s_active = "";
			s_pending = null;
		}
	}
}

namespace UnityEngine
{
	public static class Resources
	{
		static readonly List<string> s_paths = new List<string>();
		static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, Func<GameObject>> s_prefabs = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> s_templates = new Dictionary<string, GameObject>();
		static readonly Dictionary<GameObject, Func<GameObject>> s_factories = new Dictionary<GameObject, Func<GameObject>>();

		/// <summary>Stand-in only: a plain asset under a path.</summary>
		public static void Register(string path, Object asset)
		{
			if (!s_paths.Contains(path)) s_paths.Add(path);
			s_assets[path] = asset;
		}

		/// <summary>Stand-in only: a prefab; the factory returns a fresh, not yet activated root.</summary>
		public static void RegisterPrefab(string path, Func<GameObject> factory)
		{
			if (!s_paths.Contains(path)) s_paths.Add(path);
			s_prefabs[path] = factory;
		}

		/// <summary>The factory behind a prefab template's root, or null for any other object.</summary>
		internal static Func<GameObject> FactoryOf(GameObject root)
		{
			Func<GameObject> f;
			return s_factories.TryGetValue(root, out f) ? f : null;
		}

		/// <summary>Forgets everything; returns the templates so the engine can mark them gone.</summary>
		internal static List<GameObject> Clear()
		{
			List<GameObject> templates = new List<GameObject>(s_templates.Values);
			s_paths.Clear();
			s_assets.Clear();
			s_prefabs.Clear();
			s_templates.Clear();
			s_factories.Clear();
			return templates;
		}

		static GameObject Template(string path)
		{
			GameObject t;
			if (s_templates.TryGetValue(path, out t)) return t;
			Func<GameObject> factory;
			if (!s_prefabs.TryGetValue(path, out factory)) return null;
			t = factory();
			t.SetActive(false);
			Unlist(t);
			s_templates[path] = t;
			s_factories[t] = factory;
			return t;
		}

		static void Unlist(GameObject go)
		{
			Engine.Unregister(go);
			foreach (Transform child in go.transform.m_children) Unlist(child.gameObject);
		}

		static Object Find(string path, Type type)
		{
			Object o;
			if (s_prefabs.ContainsKey(path)) o = Template(path);
			else if (!s_assets.TryGetValue(path, out o)) return null;
			if (type.IsInstanceOfType(o)) return o;
			if (o is GameObject && typeof(Component).IsAssignableFrom(type)) return ((GameObject)o).GetComponent(type);
			return null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		/// <summary>What the host registered; an AudioClip path gives a clip named by the path even unregistered.</summary>
		static Object Load(string path, Type type)
		{
			Object o = Find(path, type);
			if (o == null && type == typeof(AudioClip) && !s_assets.ContainsKey(path))
			{
				o = (Object)Activator.CreateInstance(type, true);
				o.name = path;
				Register(path, o);
			}
			return o;
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest(Load<T>(path)); }

		/// <summary>The registered assets of that type at the path or under it, in registration order.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> found = new List<T>();
			foreach (string p in s_paths.ToArray())
				if (path.Length == 0 || p == path || p.StartsWith(path + "/"))
				{
					T o = (T)Find(p, typeof(T));
					if (o != null) found.Add(o);
				}
			return found.ToArray();
		}
	}
}
