// Stands in for the studio SDK's ad-placement manager (not rebuilt): entering a module logs it and
// whether an ad would be shown there; no ad is shown.
using UnityEngine;

public class ModuleManager
{
	static ModuleManager s_instance;

	public static ModuleManager Instance
	{
		get
		{
			if (s_instance == null) s_instance = new ModuleManager();
			return s_instance;
		}
	}

	public void EnterModule(string module, bool showAd = true)
	{
		Engine.Log("module " + module + (showAd ? " (an ad would show)" : " (no ad)"));
	}
}
