using UnityEngine;

/// <summary>
/// Screen sizes in world units for the 2D (orthographic) main camera.
/// </summary>
public static class Native2dScreenUtil
{
	public static float GetScreenHeight ()
	{
		return Camera.main.orthographicSize * 2f;
	}
}
