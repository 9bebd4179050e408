using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Dialogue box with a balloon for the speaker on the left and one for the speaker on the right.
/// The page adds one onNext handler per line; a press of next runs the handlers added so far once
/// and clears them, so each line is shown once and in order.
/// </summary>
public class TalkUIController : MonoBehaviour
{
	[Space]
	public Transform left;
	public Text leftContent;
	public Transform leftTxt;
	[Space]
	public Transform right;
	public Text rightContent;
	[Space]
	public Transform btnNext;
	public event Action onNext;
	private string m_voiceId;

	public void ShowLeft (string text, string voicePath, bool flip)
	{
		right.gameObject.SetActive (false);
		Show (left, leftContent, text, voicePath, flip);
	}

	public void ShowRight (string text, string voicePath, bool flip)
	{
		left.gameObject.SetActive (false);
		Show (right, rightContent, text, voicePath, flip);
	}

	/// <summary>
	/// flip mirrors the balloon so its tail points the other way; the text is mirrored back so it
	/// still reads left to right.
	/// </summary>
	void Show (Transform balloon, Text content, string text, string voicePath, bool flip)
	{
		float x = flip ? -1 : 1;
		content.text = text;
		content.transform.localScale = new Vector3 (x, 1, 1);
		balloon.gameObject.SetActive (true);
		balloon.DOKill ();
		balloon.localScale = Vector3.zero;
		balloon.DOScale (new Vector3 (x, 1, 1), 0.3f).SetEase (Ease.OutBack);
		m_voiceId = AudioManager.Instance.PlayMusic (voicePath);
	}

	public void ShowNextBtn ()
	{
		btnNext.gameObject.SetActive (true);
		btnNext.DOKill ();
		btnNext.localScale = Vector3.zero;
		btnNext.DOScale (1f, 0.3f).SetEase (Ease.OutBack).SetDelay (0.5f);
	}

	public void Hide ()
	{
		left.gameObject.SetActive (false);
		right.gameObject.SetActive (false);
	}

	public void StopSound ()
	{
		if (!string.IsNullOrEmpty (m_voiceId)) {
			AudioManager.Instance.StopMusicByGUID (m_voiceId);
			m_voiceId = null;
		}
	}

	/// <summary>
	/// The next button's handler. The list is cleared before the handlers run, so a handler that
	/// shows the next line adds its own handler for the next press only.
	/// </summary>
	public void OnClickNext ()
	{
		AudioManager.Instance.PlaySoundEffect ("UI/button_common");
		Action handlers = onNext;
		onNext = null;
		if (handlers != null) {
			handlers ();
		}
	}
}
