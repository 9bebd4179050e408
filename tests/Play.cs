using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one global state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine with the host's scenes and prefabs, PlayerPrefs seeded as by --pref, and SCENE loaded;
/// commands go through the host's driver and Log holds what the stand-ins printed.
/// </summary>
public class Play
{
	public readonly StringWriter Log = new StringWriter();

	public Play(string scene, params string[] prefs)
	{
		Engine.Reset();
		Engine.Output = Log;
		BasePageManager.sharedData.Clear();
		Scenes.RegisterAll();
		foreach (string p in prefs)
		{
			Driver.SetPref(p);
		}
		// UnlockManager reads the saved level once per run; a test is a new run.
		UnlockManager.currentLv = PlayerPrefs.GetInt("current_level", 1);
		SceneManager.LoadScene(scene);
	}

	public Play Run(params string[] lines)
	{
		foreach (string line in lines)
		{
			Driver.Run(line);
		}
		return this;
	}

	/// <summary>Plays tests/scripts/NAME.txt.</summary>
	public Play Script(string name)
	{
		return Run(File.ReadAllLines(Path.Combine(Dir(), "scripts", name + ".txt")));
	}

	static string Dir([CallerFilePath] string file = "")
	{
		return Path.GetDirectoryName(file);
	}

	public string Text { get { return Log.ToString(); } }

	/// <summary>The component T on the first active object of that name.</summary>
	public static T Get<T>(string name)
	{
		GameObject go = GameObject.Find(name);
		Assert.True(go != null, "no active " + name);
		return go.GetComponent<T>();
	}

	/// <summary>Asserts the log has these parts in this order.</summary>
	public void InOrder(params string[] parts)
	{
		int at = 0;
		foreach (string p in parts)
		{
			int i = Text.IndexOf(p, at);
			Assert.True(i >= 0, "'" + p + "' missing (in order) from:\n" + Text);
			at = i + p.Length;
		}
	}
}
