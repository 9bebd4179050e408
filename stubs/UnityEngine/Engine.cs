// Stand-in only (no Unity counterpart): the frame loop the host calls, the one log writer, and the
// live objects, coroutines, Invoke timers and queued destroys; plus UnityEngine.Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		class Timer { public MonoBehaviour owner; public string method; public float due; }
		class Doomed { public Object obj; public float due; }

		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<Timer> s_invokes = new List<Timer>();
		static readonly List<Doomed> s_destroys = new List<Doomed>();
		static bool s_inFrame;

		public static TextWriter Output = Console.Out;

		public static void Log(string line) { Output.WriteLine(line); }

		/// <summary>Every live GameObject in creation order (prefab templates excluded).</summary>
		internal static IEnumerable<GameObject> Objects { get { return s_objects.ToArray(); } }

		/// <summary>True while Frame() runs (a scene load waits for the end of the frame).</summary>
		internal static bool InFrame { get { return s_inFrame; } }

		internal static void Register(GameObject go) { s_objects.Add(go); }
		internal static void Unregister(GameObject go) { s_objects.Remove(go); }

		/// <summary>One frame of 1/60 s: Start, Update, coroutines, Invoke, tweens, then end of frame.</summary>
		public static void Frame()
		{
			s_inFrame = true;
			try
			{
				Time.frameCount++;
				Input.NextFrame();
				RunStarts();
				// Only Update is sent each frame; LateUpdate and FixedUpdate never run in this
				// stub, unlike Unity.
				foreach (MonoBehaviour mb in Behaviours())
					if (mb.m_started && Runs(mb)) Messages.Call(mb, "Update");
				foreach (Coroutine co in s_coroutines.ToArray())
					if (!co.m_done && co.m_frame < Time.frameCount && co.Due()) Step(co);
				RunInvokes();
				DG.Tweening.DOTween.Advance(Time.deltaTime);
				foreach (Coroutine co in s_coroutines.ToArray())
					if (!co.m_done && co.m_wait is WaitForEndOfFrame) Step(co);
				// Destroys take effect after the end-of-frame coroutines here, so those coroutines
				// still see objects destroyed this frame. Unity destroys them before rendering,
				// and so before WaitForEndOfFrame resumes.
				RunDestroys();
			}
			finally { s_inFrame = false; }
			SceneManager.LoadPending();
		}

		/// <summary>Frames until that much simulated time has passed.</summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds * 60f - 0.001f);
			for (int i = 0; i < frames; i++) Frame();
		}

		/// <summary>Forgets every object, registration, coroutine, timer, tween, PlayerPrefs and the time.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_objects) Forget(go);
			s_objects.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_destroys.Clear();
			foreach (GameObject go in Resources.Clear()) Forget(go);
			SceneManager.Clear();
			PlayerPrefs.DeleteAll();
			Input.Clear();
			Random.Reseed();
			Time.frameCount = 0;
			DG.Tweening.DOTween.ResetAll();
			Messenger.Clear();
			PluginManager.Instance.SetPermissionDeniedForTest(false);
		}

		static void Forget(GameObject go)
		{
			go.m_destroyed = true;
			foreach (Component c in go.m_components) c.m_destroyed = true;
			foreach (Transform child in go.transform.m_children) Forget(child.gameObject);
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> all = new List<MonoBehaviour>();
			foreach (GameObject go in s_objects)
				foreach (Component c in go.m_components)
					if (c is MonoBehaviour) all.Add((MonoBehaviour)c);
			return all;
		}

		static bool Runs(MonoBehaviour mb) { return !mb.m_destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

		/// <summary>Start for every enabled, active behaviour not yet started (again for any that Start made).</summary>
		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour mb in Behaviours())
					if (!mb.m_started && Runs(mb)) { any = true; mb.EngineStart(); }
			}
		}

		internal static void LogException(Exception e)
		{
			StackFrame[] frames = new StackTrace(e).GetFrames();
			string at = "";
			if (frames.Length > 0 && frames[0].GetMethod() != null)
				at = " at " + frames[0].GetMethod().DeclaringType.Name + "." + frames[0].GetMethod().Name;
			Log("exception " + e.GetType().Name + ": " + e.Message + at);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine(owner, routine);
			s_coroutines.Add(co);
			Step(co);
			return co;
		}

		/// <summary>Resumes the routine until it waits again or ends (nested IEnumerators run inline).</summary>
		static void Step(Coroutine co)
		{
			while (!co.m_done)
			{
				if (IsDead(co.m_owner)) { Finish(co); return; }
				IEnumerator top = co.m_stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { LogException(e); Finish(co); return; }
				if (co.m_done) return;
				if (!more)
				{
					co.m_stack.Pop();
					if (co.m_stack.Count == 0) { Finish(co); return; }
					continue;
				}
				object y = top.Current;
				co.m_wait = y;
				co.m_frame = Time.frameCount;
				if (y is WaitForSeconds) { co.m_due = Time.time + ((WaitForSeconds)y).m_seconds; return; }
				if (y is YieldInstruction && !(y is WaitForEndOfFrame))
				{
					if (((YieldInstruction)y).KeepWaiting()) return;
					continue;
				}
				if (y is IEnumerator) { co.m_stack.Push((IEnumerator)y); continue; }
				return;
			}
		}

		static bool IsDead(MonoBehaviour mb) { return mb.m_destroyed || !mb.gameObject.activeInHierarchy; }

		/// <summary>Ends the coroutine; routines waiting for it resume at once.</summary>
		internal static void Finish(Coroutine co)
		{
			if (co.m_done) return;
			co.m_done = true;
			s_coroutines.Remove(co);
			foreach (Coroutine waiter in s_coroutines.ToArray())
				if (!waiter.m_done && ReferenceEquals(waiter.m_wait, co)) Step(waiter);
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
				if (co.m_owner == owner) Finish(co);
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
		{
			s_invokes.Add(new Timer { owner = owner, method = method, due = Time.time + delay });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			s_invokes.RemoveAll(t => t.owner == owner && (method == null || t.method == method));
		}

		static void RunInvokes()
		{
			List<Timer> due = s_invokes.FindAll(t => t.due <= Time.time + 1e-4f);
			due.Sort((a, b) => a.due.CompareTo(b.due));
			foreach (Timer t in due)
			{
				if (!s_invokes.Remove(t) || t.owner.m_destroyed) continue;
				if (Messages.Find(t.owner.GetType(), t.method) == null)
					Log("error: Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
				else Messages.Call(t.owner, t.method);
			}
		}

		// ---- Destroy ----

		internal static void QueueDestroy(Object obj, float delay)
		{
			s_destroys.Add(new Doomed { obj = obj, due = Time.time + delay });
		}

		static void RunDestroys()
		{
			List<Doomed> due;
			while ((due = s_destroys.FindAll(d => d.due <= Time.time + 1e-4f)).Count > 0)
				foreach (Doomed d in due)
				{
					s_destroys.Remove(d);
					if (!Object.IsNull(d.obj)) d.obj.DestroyNow();
				}
		}
	}

	public static class Time
	{
		public static int frameCount { get; internal set; }
		/// <summary>Simulated seconds at the start of this frame.</summary>
		public static float time { get { return frameCount / 60f; } }
		/// <summary>
		/// Every Frame call advances exactly 1/60 s, whatever real time passes, unlike Unity, where
		/// deltaTime is the measured frame interval.
		/// </summary>
		public static float deltaTime { get { return 1f / 60f; } }
	}
}
