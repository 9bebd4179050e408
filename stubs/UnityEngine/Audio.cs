// Stand-in for UnityEngine.AudioClip, AudioSource and AudioListener. No sound is played and none ships, so
// every clip's length is 0: a source logs its start and stop with the clip name, and a sound that does not
// loop ends at once (a looping one plays until stopped).
using System.Globalization;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public class AudioSource : Behaviour
	{
		private bool m_Playing;
		private float m_StartTime;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }

		public bool isPlaying
		{
			get { return m_Playing && clip != null && (loop || Time.time <= m_StartTime + clip.length); }
		}

		public void Play() { PlayDelayed(0f); }

		public void PlayDelayed(float delay)
		{
			if (clip == null)
				return;
			m_Playing = true;
			m_StartTime = Time.time + delay;
			Engine.Log("audio play " + clip.name + (delay > 0f ? " after " + delay.ToString("0.##", CultureInfo.InvariantCulture) + "s" : ""));
		}

		public void Stop()
		{
			bool was = isPlaying;
			m_Playing = false;
			if (was)
				Engine.Log("audio stop " + clip.name);
		}

	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1f;
	}
}
