using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Storyboard shown at the start of a level: the picture is loaded from streaming assets before the
/// pop-up animates in, the narration starts once it is shown, and the pop-up closes itself after the
/// given seconds, so listeners on onCloseEvent run when the narration is over.
/// </summary>
public class StoryBoardPopup : BasePopUp
{
	[Space]
	public RawImage image;
	public Text text;
	private string m_imagePath;
	private string m_soundPath;
	private float m_seconds;

	public static StoryBoardPopup ShowStoyBoard (string image, string text, string sound, float seconds)
	{
		StoryBoardPopup pop = Show<StoryBoardPopup> ("StoryBoardPopup");
		pop.m_imagePath = image;
		pop.m_soundPath = sound;
		pop.m_seconds = seconds;
		pop.text.text = text;
		pop.text.gameObject.SetActive (!string.IsNullOrEmpty (text));
		return pop;
	}

	/// <summary>
	/// The picture is loaded first; it is kept in loadedTexture2D so OnDestroy frees it.
	/// </summary>
	public override void StartPreLoad ()
	{
		StartCoroutine (LoadSpriteAndReplace (m_imagePath, image, delegate (Texture2D texture) {
			if (texture != null) {
				loadedTexture2D [m_imagePath] = texture;
			}
			base.StartPreLoad ();
		}));
	}

	protected override void OnShow ()
	{
		base.OnShow ();
		AudioManager.Instance.PlaySoundEffect (m_soundPath);
		Invoke ("Close", m_seconds);
	}
}
