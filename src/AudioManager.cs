using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Sound service made on first use and kept across scenes. Every effect and music plays on its own
/// AudioSource (an effect's source is reused once it has finished); clips come from Resources by
/// path. Effects stop by path, music by path or by the id PlayMusic returned.
/// </summary>
public class AudioManager : MonoBehaviour
{
	private static AudioManager m_Instance;
	private List<AudioSource> m_Effects = new List<AudioSource> ();
	private Dictionary<string, AudioSource> m_Musics = new Dictionary<string, AudioSource> ();
	// The path (or clip name) each source was last started with.
	private Dictionary<AudioSource, string> m_Paths = new Dictionary<AudioSource, string> ();

	public static AudioManager Instance {
		get {
			if (m_Instance == null) {
				GameObject go = new GameObject ("AudioManager");
				DontDestroyOnLoad (go);
				m_Instance = go.AddComponent<AudioManager> ();
				// The map's sound button stores "audio" as 0 (muted) or 1.
				AudioListener.volume = PlayerPrefs.GetInt ("audio", 1);
			}
			return m_Instance;
		}
	}

	public void PlaySoundEffect (string path, float volume = 1, float delay = 0)
	{
		Play (GetEffectSource (), Resources.Load<AudioClip> (path), path, volume, false, delay);
	}

	public void PlaySoundEffect (AudioClip clip)
	{
		Play (GetEffectSource (), clip, clip.name, 1, false, 0);
	}

	public void StopSoundEffect (string path)
	{
		foreach (var item in m_Effects) {
			if (m_Paths [item] == path) {
				item.Stop ();
			}
		}
	}

	/// <summary>
	/// Starts the clip at path on a new source and returns the id that StopMusicByGUID takes;
	/// stopOthers first stops every music still playing.
	/// </summary>
	public string PlayMusic (string path, float volume = 1, bool loop = false, bool stopOthers = false)
	{
		if (stopOthers) {
			foreach (var item in new List<string> (m_Musics.Keys)) {
				StopMusicByGUID (item);
			}
		}
		return StartMusic (Resources.Load<AudioClip> (path), path, volume, loop);
	}

	public string PlayMusic (AudioClip clip, float volume = 1, bool loop = false)
	{
		return StartMusic (clip, clip.name, volume, loop);
	}

	public void StopMusicByPath (string path)
	{
		foreach (var item in new List<string> (m_Musics.Keys)) {
			if (m_Paths [m_Musics [item]] == path) {
				StopMusicByGUID (item);
			}
		}
	}

	public void StopMusicByGUID (string guid)
	{
		AudioSource source;
		if (m_Musics.TryGetValue (guid, out source)) {
			source.Stop ();
			m_Musics.Remove (guid);
			m_Paths.Remove (source);
			Destroy (source);
		}
	}

	string StartMusic (AudioClip clip, string path, float volume, bool loop)
	{
		// Music that has finished on its own is dropped first.
		foreach (var item in new List<string> (m_Musics.Keys)) {
			if (!m_Musics [item].isPlaying) {
				StopMusicByGUID (item);
			}
		}
		string guid = Guid.NewGuid ().ToString ();
		m_Musics [guid] = gameObject.AddComponent<AudioSource> ();
		Play (m_Musics [guid], clip, path, volume, loop, 0);
		return guid;
	}

	AudioSource GetEffectSource ()
	{
		foreach (var item in m_Effects) {
			if (!item.isPlaying) {
				return item;
			}
		}
		AudioSource source = gameObject.AddComponent<AudioSource> ();
		m_Effects.Add (source);
		return source;
	}

	void Play (AudioSource source, AudioClip clip, string path, float volume, bool loop, float delay)
	{
		m_Paths [source] = path;
		source.clip = clip;
		source.volume = volume;
		source.loop = loop;
		source.PlayDelayed (delay);
	}
}
