using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host: dotnet run --project example -- [SCENE] [--pref KEY=VALUE ...]. Registers the scenes and
/// prefabs, seeds PlayerPrefs (what earlier play saved on the phone), loads SCENE and plays the commands
/// read from standard input; at the end of input it runs two more seconds.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		string scene = "StoryPage";
		Engine.Output = Console.Out;
		Scenes.RegisterAll();
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--pref" && i + 1 < args.Length)
			{
				Driver.SetPref(args[++i]);
			}
			else
			{
				scene = args[i];
			}
		}
		SceneManager.LoadScene(scene);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!Driver.Run(line))
			{
				return;
			}
		}
		Engine.Run(2f);
	}
}
