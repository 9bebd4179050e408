// Stands in for UnityEngine.Application, RuntimePlatform, Screen, Input (set by the host),
// PlayerPrefs (in memory), Debug (onto Engine.Log), LayerMask and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { Android, IPhonePlayer }

	public static class Application
	{
		static string s_streamingAssets;

		/// <summary>The game runs on a phone.</summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		/// <summary>The repository's StreamingAssets folder, found upwards from the working folder, then the build output.</summary>
		public static string streamingAssetsPath
		{
			get
			{
				if (s_streamingAssets == null)
					s_streamingAssets = FindUp(Directory.GetCurrentDirectory()) ?? FindUp(AppContext.BaseDirectory)
						?? Path.Combine(Directory.GetCurrentDirectory(), "StreamingAssets");
				return s_streamingAssets;
			}
		}

		static string FindUp(string dir)
		{
			for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
			{
				string p = Path.Combine(d.FullName, "StreamingAssets");
				if (Directory.Exists(p)) return p;
			}
			return null;
		}
	}

	/// <summary>A fixed portrait phone screen.</summary>
	public static class Screen
	{
		public static int width { get { return 768; } }
		public static int height { get { return 1136; } }
	}

	/// <summary>The host sets the pointer and tilt; button 0 changes take effect at the next frame.</summary>
	public static class Input
	{
		static Vector3 s_mouse;
		static Vector3 s_acceleration = new Vector3(0f, 0f, -1f);
		static bool s_pressed, s_now, s_before;

		public static Vector3 mousePosition { get { return s_mouse; } }
		public static Vector3 acceleration { get { return s_acceleration; } }
		public static bool GetMouseButton(int button) { return button == 0 && s_now; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_now && !s_before; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !s_now && s_before; }

		/// <summary>Stand-in only: the position applies at once, the button from the next frame.</summary>
		public static void SetMouse(Vector3 screenPosition, bool pressed) { s_mouse = screenPosition; s_pressed = pressed; }
		/// <summary>Stand-in only: the tilt from now on.</summary>
		public static void SetAcceleration(Vector3 a) { s_acceleration = a; }

		internal static void NextFrame() { s_before = s_now; s_now = s_pressed; }

		internal static void Clear()
		{
			s_mouse = Vector3.zero;
			s_acceleration = new Vector3(0f, 0f, -1f);
			s_pressed = s_now = s_before = false;
		}
	}

	/// <summary>In memory; the host and tests seed it, Engine.Reset clears it.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0) { object v; return s_values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static void SetInt(string key, int value) { s_values[key] = value; }
		public static void SetString(string key, string value) { s_values[key] = value; }
		public static void DeleteAll() { s_values.Clear(); }
		/// <summary>Nothing to write: the values live in memory.</summary>
		public static void Save() { }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class SpaceAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	/// <summary>AddComponent adds the required component first.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
