using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The sound on/off button: a click flips the mute state, shows it with offMark and sends
/// "OnAudioChange" (true = muted) upwards to the controller that stores it. The state starts from
/// the saved "audio" setting (0 = muted).
/// </summary>
public class AudioToggle : MonoBehaviour, IPointerClickHandler
{
	[Space]
	public GameObject offMark;
	private bool m_mute;

	void Start ()
	{
		m_mute = PlayerPrefs.GetInt ("audio", 1) == 0;
		offMark.SetActive (m_mute);
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		m_mute = !m_mute;
		offMark.SetActive (m_mute);
		SendMessageUpwards ("OnAudioChange", m_mute);
	}
}
