using UnityEngine;

/// <summary>
/// The player's progress, kept in PlayerPrefs: the highest map level unlocked, the number of
/// levels completed, whether the rate-us offer was used, and the level last entered from the map
/// (currentLv, read back when the class is first used).
/// </summary>
public class UnlockManager
{
	const string KEY_MAP_LEVEL = "unlock_map_level";
	const string KEY_COMPLETE_COUNT = "level_complete_count";
	const string KEY_RATE_USED = "rate_used";
	const string KEY_CURRENT_LEVEL = "current_level";

	public static UnlockManager instance;
	public static int currentLv;

	static UnlockManager ()
	{
		instance = new UnlockManager ();
		currentLv = PlayerPrefs.GetInt (KEY_CURRENT_LEVEL, 1);
	}

	// Level 1 is open from the start.
	public int GetUnlockMapLevel ()
	{
		return PlayerPrefs.GetInt (KEY_MAP_LEVEL, 1);
	}

	public void SetMapLevel (int level)
	{
		PlayerPrefs.SetInt (KEY_MAP_LEVEL, level);
		PlayerPrefs.Save ();
	}

	public int GetLvCompleteCount ()
	{
		return PlayerPrefs.GetInt (KEY_COMPLETE_COUNT, 0);
	}

	/// <summary>
	/// Counts one more completed level (replays included).
	/// </summary>
	public void SaveLvCompleteCount ()
	{
		PlayerPrefs.SetInt (KEY_COMPLETE_COUNT, GetLvCompleteCount () + 1);
		PlayerPrefs.Save ();
	}

	public bool GetRateused ()
	{
		return PlayerPrefs.GetInt (KEY_RATE_USED, 0) == 1;
	}

	public void SetRateused ()
	{
		PlayerPrefs.SetInt (KEY_RATE_USED, 1);
		PlayerPrefs.Save ();
	}

	public void SaveCurrentlv ()
	{
		PlayerPrefs.SetInt (KEY_CURRENT_LEVEL, currentLv);
		PlayerPrefs.Save ();
	}
}
