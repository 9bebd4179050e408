using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The player's typed commands (the README's command table), played against the engine stand-in:
/// frames run through Engine, touches through Input.SetMouse and ExecuteEvents. Shared by the host and the tests.
/// </summary>
public static class Driver
{
	/// <summary>Block layers the host made; while one is up, UI clicks and drags land on it instead.</summary>
	public static readonly List<GameObject> Blockers = new List<GameObject>();

	/// <summary>Runs one command line; false once it is "quit".</summary>
	public static bool Run(string line)
	{
		string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0 || a[0].StartsWith("#"))
		{
			return true;
		}
		switch (a[0])
		{
			case "quit": return false;
			case "wait": Engine.Run(Seconds(a, 1, 0f)); break;
			case "shake": Shake((int)Seconds(a, 1, 1f)); break;
			case "tap": Tap(Find(a, 1)); break;
			case "click": Click(Find(a, 1)); break;
			case "drag": Drag(Find(a, 1), Find(a, 2), Seconds(a, 3, 0f)); break;
			case "paint": Paint(Find(a, 1), Seconds(a, 2, 1f)); break;
			case "show": Show(a.Length > 1 ? a[1] : ""); break;
			default: Engine.Log("unknown command: " + line.Trim()); break;
		}
		return true;
	}

	/// <summary>KEY=VALUE into PlayerPrefs: an int when it parses, else a string.</summary>
	public static void SetPref(string pair)
	{
		int eq = pair.IndexOf('=');
		string key = eq < 0 ? pair : pair.Substring(0, eq);
		string value = eq < 0 ? "" : pair.Substring(eq + 1);
		int n;
		if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
		{
			PlayerPrefs.SetInt(key, n);
		}
		else
		{
			PlayerPrefs.SetString(key, value);
		}
	}

	/// <summary>The first active object of that name, or PARENT/CHILD: the active child under the first active PARENT.</summary>
	static GameObject Lookup(string name)
	{
		int slash = name.IndexOf('/');
		GameObject go = GameObject.Find(slash < 0 ? name : name.Substring(0, slash));
		if (go != null && slash >= 0)
		{
			Transform t = go.transform.Find(name.Substring(slash + 1));
			go = t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
		}
		return go;
	}

	/// <summary>The object the name gives (see Lookup; null, and a line saying so, when there is none).</summary>
	static GameObject Find(string[] a, int i)
	{
		string name = a.Length > i ? a[i] : "";
		GameObject go = Lookup(name);
		if (go == null)
		{
			Engine.Log(a[0] + ": no active object named '" + name + "'");
		}
		return go;
	}

	static float Seconds(string[] a, int i, float dflt)
	{
		float s;
		return a.Length > i && float.TryParse(a[i], NumberStyles.Float, CultureInfo.InvariantCulture, out s) ? s : dflt;
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
		{
			Engine.Frame();
		}
	}

	/// <summary>The object's screen point under the main camera.</summary>
	public static Vector2 ScreenPoint(GameObject go)
	{
		Camera cam = Camera.main;
		Vector3 p = go.transform.position;
		if (cam == null)
		{
			return new Vector2(Screen.width / 2f, Screen.height / 2f);
		}
		return cam.WorldToScreenPoint(p);
	}

	/// <summary>Input's pointer, and what the press is on for the event system.</summary>
	static void Mouse(Vector2 p, bool pressed, GameObject on)
	{
		Input.SetMouse(new Vector3(p.x, p.y, 0), pressed);
		EventSystem.current.SetPressedOn(pressed ? on : null);
	}

	/// <summary>A sprite touch, where a finger reaches (see Reaches): press and release on the point over a few frames.</summary>
	static void Tap(GameObject go)
	{
		if (go == null || !Reaches("tap", go))
		{
			return;
		}
		Vector2 p = ScreenPoint(go);
		Mouse(p, false, go);
		Frames(1);
		Mouse(p, true, go);
		Frames(2);
		Mouse(p, false, go);
		Frames(2);
	}

	/// <summary>The open pop-up drawn last on the canvas, whose mask takes every touch outside it (null when none).</summary>
	static BasePopUp TopPopup()
	{
		GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
		for (int i = canvas == null ? -1 : canvas.transform.childCount - 1; i >= 0; i--)
		{
			BasePopUp p = canvas.transform.GetChild(i).GetComponent<BasePopUp>();
			if (p != null && p.gameObject.activeInHierarchy && p.mask != null && p.mask.raycastTarget)
			{
				return p;
			}
		}
		return null;
	}

	/// <summary>
	/// Whether a UI pointer reaches the object, as the canvas raycast decides: it is on the screen and not
	/// scaled to nothing, no block layer covers it, it is under the topmost open pop-up if one is up, its
	/// raycast filters pass and one of its graphics (if it has any) takes rays.
	/// </summary>
	static bool Reaches(string cmd, GameObject go)
	{
		Vector2 p = ScreenPoint(go);
		Vector3 s = go.transform.lossyScale;
		if (p.x < 0 || p.x > Screen.width || p.y < 0 || p.y > Screen.height || s.x == 0 || s.y == 0)
		{
			Engine.Log(cmd + " " + go.name + ": " + (s.x == 0 || s.y == 0 ? "scaled to nothing" : "off the screen"));
			return false;
		}
		Blockers.RemoveAll(b => b == null);
		foreach (GameObject b in Blockers)
		{
			if (b.activeInHierarchy && !Under(go.transform, b.transform))
			{
				Engine.Log(cmd + " " + go.name + ": blocked by " + b.name);
				return false;
			}
		}
		BasePopUp top = TopPopup();
		if (top != null && !Under(go.transform, top.transform))
		{
			Engine.Log(cmd + " " + go.name + ": covered by the pop-up " + top.name);
			return false;
		}
		foreach (ICanvasRaycastFilter f in go.GetComponents<ICanvasRaycastFilter>())
		{
			if (!f.IsRaycastLocationValid(p, Camera.main))
			{
				Engine.Log(cmd + " " + go.name + ": not a raycast target now");
				return false;
			}
		}
		Graphic[] gs = go.GetComponents<Graphic>();
		foreach (Graphic g in gs)
		{
			if (g.raycastTarget)
			{
				return true;
			}
		}
		if (gs.Length > 0)
		{
			Engine.Log(cmd + " " + go.name + ": not a raycast target now");
			return false;
		}
		return true;
	}

	static bool Under(Transform t, Transform root)
	{
		for (; t != null; t = t.parent)
		{
			if (t == root)
			{
				return true;
			}
		}
		return false;
	}

	static PointerEventData Data(Vector2 p)
	{
		PointerEventData d = new PointerEventData();
		d.position = p;
		d.pressPosition = p;
		return d;
	}

	/// <summary>Pointer down, up and click on a UI object.</summary>
	static void Click(GameObject go)
	{
		if (go == null || !Reaches("click", go))
		{
			return;
		}
		Vector2 p = ScreenPoint(go);
		PointerEventData d = Data(p);
		Mouse(p, true, go);
		ExecuteEvents.Execute(go, d, ExecuteEvents.pointerDownHandler);
		Frames(2);
		Mouse(p, false, go);
		ExecuteEvents.Execute(go, d, ExecuteEvents.pointerUpHandler);
		ExecuteEvents.Execute(go, d, ExecuteEvents.pointerClickHandler);
		Frames(1);
	}

	/// <summary>Moves a held pointer to p: Input and a drag event.</summary>
	static void MoveTo(GameObject go, PointerEventData d, Vector2 p)
	{
		d.delta = p - d.position;
		d.position = p;
		Mouse(p, true, go);
		ExecuteEvents.Execute(go, d, ExecuteEvents.dragHandler);
		Frames(1);
	}

	static PointerEventData Press(GameObject go)
	{
		Vector2 p = ScreenPoint(go);
		PointerEventData d = Data(p);
		Mouse(p, true, go);
		ExecuteEvents.Execute(go, d, ExecuteEvents.pointerDownHandler);
		Frames(1);
		d.dragging = true;
		ExecuteEvents.Execute(go, d, ExecuteEvents.beginDragHandler);
		return d;
	}

	static void Release(GameObject go, PointerEventData d)
	{
		Mouse(d.position, false, go);
		ExecuteEvents.Execute(go, d, ExecuteEvents.pointerUpHandler);
		ExecuteEvents.Execute(go, d, ExecuteEvents.endDragHandler);
		d.dragging = false;
		Frames(1);
	}

	/// <summary>Drags NAME from its point onto TARGET's over 20 frames, holds there, lets go.</summary>
	static void Drag(GameObject go, GameObject target, float hold)
	{
		if (go == null || target == null || !Reaches("drag", go))
		{
			return;
		}
		PointerEventData d = Press(go);
		Vector2 from = d.position;
		Vector2 to = ScreenPoint(target);
		for (int i = 1; i <= 20; i++)
		{
			MoveTo(go, d, Vector2.Lerp(from, to, i / 20f));
		}
		Engine.Run(hold);
		Release(go, d);
	}

	/// <summary>Presses on NAME and moves in small circles (40 px, two a second) for the seconds.</summary>
	static void Paint(GameObject go, float seconds)
	{
		if (go == null || !Reaches("paint", go))
		{
			return;
		}
		PointerEventData d = Press(go);
		Vector2 c = d.position;
		int n = (int)Math.Round(seconds * 60);
		for (int i = 1; i <= n; i++)
		{
			float a = i * Mathf.PI * 2 / 30f;
			MoveTo(go, d, c + new Vector2(Mathf.Cos(a) - 1, Mathf.Sin(a)) * 40f);
		}
		Release(go, d);
	}

	/// <summary>Tilts left then right, a quarter second each, n times, then back to rest.</summary>
	static void Shake(int n)
	{
		Vector3 rest = Input.acceleration;
		for (int i = 0; i < n; i++)
		{
			Input.SetAcceleration(new Vector3(-0.8f, rest.y, rest.z));
			Engine.Run(0.25f);
			Input.SetAcceleration(new Vector3(0.8f, rest.y, rest.z));
			Engine.Run(0.25f);
		}
		Input.SetAcceleration(rest);
		Frames(1);
	}

	static string V(Vector3 v)
	{
		return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z);
	}

	static string Name(Sprite s)
	{
		return s == null ? "none" : s.name != "" ? s.name : s.texture != null ? s.texture.name : "unnamed";
	}

	/// <summary>One line: active state, position, scale, colour and sprite, texture or text.</summary>
	static void Show(string name)
	{
		GameObject go = Lookup(name);
		if (go == null)
		{
			Engine.Log("show: no active object named '" + name + "'");
			return;
		}
		string s = "show " + name + ": active " + go.activeInHierarchy + " position " + V(go.transform.position)
			+ " scale " + V(go.transform.localScale);
		SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
		Graphic g = go.GetComponent<Graphic>();
		if (sr != null || g != null)
		{
			Color c = sr != null ? sr.color : g.color;
			s += " colour " + string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", c.r, c.g, c.b, c.a);
		}
		if (sr != null || g is Image)
		{
			s += " sprite " + Name(sr != null ? sr.sprite : ((Image)g).sprite);
		}
		if (g is RawImage)
		{
			Texture t = ((RawImage)g).texture;
			s += " texture " + (t == null ? "none" : t.name);
		}
		if (g is Text)
		{
			s += " text \"" + ((Text)g).text + "\"";
		}
		Engine.Log(s);
	}
}
