using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Base of the map, story and level pages: the five step flags a level's tasks set, the shared
/// particles, the scene-lock card shown when a level opens, and the praise voices played at random.
/// </summary>
public class GamePageManager : BasePageManager
{
	public static GamePageManager gamePageInstance;

	[HideInInspector]
	public bool STEP_1, STEP_2, STEP_3, STEP_4, STEP_5;

	[Header("粒子")]
	public ParticleSystem togetherParticle;
	public ParticleSystem quanpingParticle;
	public ParticleSystem quanpingsmallParticle;
	public ParticleSystem levelfinishParticle;

	private string[] m_Sounds = new string[0];
	// Sounds already played in this round; a round ends when every sound of the set was played.
	private List<string> m_PlayedSounds = new List<string> ();

	protected override void Start ()
	{
		gamePageInstance = this;
		base.Start ();
	}

	/// <summary>
	/// Shows the "SceneLockPopup" card with the level's name; it closes itself 1.5 s after it is
	/// shown, and onComplete runs once it has closed.
	/// </summary>
	protected void ShowSceneLock (string level, Action onComplete)
	{
		BasePopUp pop = BasePopUp.Show<BasePopUp> ("SceneLockPopup");
		pop.GetComponentInChildren<Text> ().text = level;
		pop.onShowEvent.AddListener (() => pop.Invoke ("Close", 1.5f));
		pop.onCloseEvent.AddListener (() => onComplete ());
	}

	public void SetSounds (params string[] sounds)
	{
		m_Sounds = sounds;
	}

	/// <summary>
	/// Plays one of the set sounds at random, none twice until all of them were played.
	/// </summary>
	public void PlayRandomSound ()
	{
		List<string> left = new List<string> ();
		foreach (var item in m_Sounds) {
			if (!m_PlayedSounds.Contains (item)) {
				left.Add (item);
			}
		}
		if (left.Count == 0) {
			ResetSoundRandCount ();
			left.AddRange (m_Sounds);
		}
		if (left.Count > 0) {
			string sound = left [UnityEngine.Random.Range (0, left.Count)];
			m_PlayedSounds.Add (sound);
			AudioManager.Instance.PlaySoundEffect (sound);
		}
	}

	public void ResetSoundRandCount ()
	{
		m_PlayedSounds.Clear ();
	}
}
