using UnityEngine;

/// <summary>
/// Horizontal bar: progress (0 to 1) stretches the fill along x, so the fill's pivot sits on its
/// left edge.
/// </summary>
public class ProgressBar : MonoBehaviour
{
	[Space]
	public Transform fill;
	private float m_progress;

	public float progress {
		get {
			return m_progress;
		}
		set {
			m_progress = Mathf.Clamp01 (value);
			fill.localScale = new Vector3 (m_progress, 1, 1);
		}
	}

	void Awake ()
	{
		progress = m_progress;
	}
}
