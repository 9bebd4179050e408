using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// What Unity reads from scene and prefab files, made in code: objects, components and the fields the
/// inspector sets. Builders make everything under an inactive root, set fields, then activate the root.
/// </summary>
public static class Build
{
	/// <summary>A new inactive root object.</summary>
	public static GameObject Root(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	/// <summary>A child object at local x, y (world units).</summary>
	public static GameObject Child(Transform parent, string name, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>A child object that carries T.</summary>
	public static T Add<T>(Transform parent, string name, float x = 0, float y = 0) where T : Component
	{
		return Child(parent, name, x, y).AddComponent<T>();
	}

	/// <summary>A UI button: an image whose touch (UITouchScale) runs the handler on release.</summary>
	public static UITouchScale Button(Transform parent, string name, UnityAction onUp, float x = 0, float y = 0)
	{
		UITouchScale b = Add<Image>(parent, name, x, y).gameObject.AddComponent<UITouchScale>();
		b.onTouchUp.AddListener(onUp);
		return b;
	}

	/// <summary>The anchors at the left, top and right screen edges under a level's UI, where ShowUI slides things in.</summary>
	public static void Edges(Transform ui, out Transform left, out Transform top, out Transform right)
	{
		left = Child(ui, "left", -Screen.width / 2f).transform;
		top = Child(ui, "top", 0, Screen.height / 2f).transform;
		right = Child(ui, "right", Screen.width / 2f).transform;
	}

	/// <summary>A level's hidden second bar: the ScrollBar/Viewport/Content its icons go in, and its close button.</summary>
	public static void SecondBar(RectTransform bar, UnityAction hide, float closeY)
	{
		Add<RectTransform>(Child(Child(bar, "ScrollBar").transform, "Viewport").transform, "Content");
		Button(bar, "btnCloseBar", hide, 0, closeY);
		bar.gameObject.SetActive(false);
	}

	/// <summary>Moves c under parent, at (x, y) there.</summary>
	public static void Place(Transform parent, Component c, float x, float y)
	{
		c.transform.SetParent(parent, false);
		c.transform.localPosition = new Vector3(x, y, 0);
	}

	/// <summary>t made a tool's target at x, y under parent: a sprite (its renderer added if missing) with a w x h box collider.</summary>
	public static BoxCollider2D Target(Transform t, Transform parent, float x, float y, float w, float h)
	{
		Place(parent, t, x, y);
		if (t.GetComponent<SpriteRenderer>() == null)
		{
			t.gameObject.AddComponent<SpriteRenderer>();
		}
		BoxCollider2D b = t.gameObject.AddComponent<BoxCollider2D>();
		b.size = new Vector2(w, h);
		return b;
	}

	/// <summary>go made a drag tool: its image (added if missing), the drag (UGUIDrag) and the tool T.</summary>
	public static T Tool<T>(GameObject go) where T : BaseTool
	{
		if (go.GetComponent<Image>() == null)
		{
			go.AddComponent<Image>();
		}
		go.AddComponent<UGUIDrag>();
		return go.AddComponent<T>();
	}

	/// <summary>go made a drag tool (see Tool) whose hover over one of the colliders calls onHover.</summary>
	public static CollisionTriggerTool Tool(GameObject go, UnityAction<CollisionTriggerTool> onHover, params Collider2D[] colliders)
	{
		CollisionTriggerTool tool = Tool<CollisionTriggerTool>(go);
		tool.colliders = colliders;
		tool.onHoverCollisionsEvt.AddListener(() => onHover(tool));
		return tool;
	}

	/// <summary>An existing RectTransform made a button (image and UITouchScale).</summary>
	public static void Tap(RectTransform rt, UnityAction onUp)
	{
		rt.gameObject.AddComponent<Image>();
		rt.gameObject.AddComponent<UITouchScale>().onTouchUp.AddListener(onUp);
	}

	/// <summary>A hidden bar of three icons, name_0 … name_2 from the top; a click on one hands it to change.</summary>
	public static void Icons(RectTransform bar, string name, UnityAction<GameObject> change)
	{
		bar.sizeDelta = new Vector2(150, 600);
		for (int i = 0; i < 3; i++)
		{
			ToolIconButton icon = Add<Image>(bar, name + "_" + i, 0, 200 - 200 * i).gameObject.AddComponent<ToolIconButton>();
			icon.onClick.AddListener(() => change(icon.gameObject));
		}
		bar.gameObject.SetActive(false);
	}

	/// <summary>A root object carrying T, made inactive and filled (see Fill).</summary>
	public static T Make<T>(string name, params string[] spec) where T : Component
	{
		return Fill(Root(name).AddComponent<T>(), spec);
	}

	/// <summary>
	/// The camera tagged "MainCamera" and the canvas tagged and named "Canvas" every scene has. The canvas
	/// (screen space, camera) is made inactive, for the builder to activate, and scaled so that its children's local units are screen pixels.
	/// </summary>
	public static Transform Scene()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);
		cam.AddComponent<Camera>();
		GameObject canvas = new GameObject("Canvas");
		canvas.tag = "Canvas";
		canvas.SetActive(false);
		canvas.AddComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
		canvas.transform.localScale = new Vector3(0.01f, 0.01f, 1);
		return canvas.transform;
	}

	/// <summary>
	/// Fills c's null public fields as a scene file would: an object field (a GameObject or a component) gets
	/// a new child named after the field; an array of them gets N children (named field0...) when the spec
	/// says "field:N", else none; events, lists, strings and serializable records get empty ones.
	/// "-field" in the spec leaves that field unset; [HideInInspector] object fields stay unset.
	/// </summary>
	public static T Fill<T>(T c, params string[] spec) where T : Component
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.GetValue(c) != null || Array.IndexOf(spec, "-" + f.Name) >= 0)
			{
				continue;
			}
			bool hidden = f.IsDefined(typeof(HideInInspector), true);
			Type t = f.FieldType;
			if (t.IsArray)
			{
				Type e = t.GetElementType();
				int n = hidden || Kind(e) == null ? 0 : Count(spec, f.Name);
				Array arr = Array.CreateInstance(e, n);
				for (int i = 0; i < n; i++)
				{
					arr.SetValue(Make(c.transform, e, f.Name + i), i);
				}
				f.SetValue(c, arr);
			}
			else if (Kind(t) != null)
			{
				if (!hidden)
				{
					f.SetValue(c, Make(c.transform, t, f.Name));
				}
			}
			else if (t == typeof(string))
			{
				f.SetValue(c, "");
			}
			else if (!t.IsValueType && !t.IsAbstract && !typeof(UnityEngine.Object).IsAssignableFrom(t)
				&& t.GetConstructor(Type.EmptyTypes) != null && (t.IsDefined(typeof(SerializableAttribute), false) || IsEvent(t) || typeof(IList).IsAssignableFrom(t)))
			{
				f.SetValue(c, Activator.CreateInstance(t));
			}
		}
		return c;
	}

	/// <summary>The component type a field of type t gets (abstract UI and collider types get the usual one).</summary>
	static Type Kind(Type t)
	{
		if (t == typeof(Graphic) || t == typeof(MaskableGraphic))
		{
			return typeof(Image);
		}
		if (t == typeof(Collider2D))
		{
			return typeof(BoxCollider2D);
		}
		bool ok = t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
		return ok ? t : null;
	}

	static object Make(Transform parent, Type t, string name)
	{
		GameObject go = Child(parent, name);
		if (t == typeof(GameObject))
		{
			return go;
		}
		return t == typeof(Transform) ? go.transform : go.AddComponent(Kind(t));
	}

	static int Count(string[] spec, string field)
	{
		foreach (string s in spec)
		{
			if (s.StartsWith(field + ":"))
			{
				return int.Parse(s.Substring(field.Length + 1));
			}
		}
		return 0;
	}

	static bool IsEvent(Type t)
	{
		for (; t != null; t = t.BaseType)
		{
			if (t.Namespace == "UnityEngine.Events")
			{
				return true;
			}
		}
		return false;
	}
}
