using UnityEngine.SceneManagement;

/// <summary>Registers every scene builder and the prefabs every scene uses (host and tests call it once).</summary>
public static class Scenes
{
	public static void RegisterAll()
	{
		Prefabs.Register();
		MakeupPopups.Register();
		ShotPopups.Register();
		SceneManager.Register("StoryPage", StoryPageScene.Create);
		SceneManager.Register("MapPage", MapPageScene.Create);
		Level1Scene.Register();
		Level2Scene.Register();
		Level3Scene.Register();
		Level4Scene.Register();
		Level5Scene.Register();
	}
}
