// Stand-in for UnityEngine.SpriteRenderer, Animator and ParticleSystem. Nothing is drawn or animated:
// Animator.Play and ParticleSystem.Play log a line.
namespace UnityEngine
{
	public class SpriteRenderer : Component
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class Animator : Behaviour
	{
		public void Play(string stateName)
		{
			Engine.Log("animator " + gameObject.name + " " + stateName);
		}
	}

	// Plays until stopped.
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			Engine.Log("particle " + gameObject.name);
		}

		public void Stop() { isPlaying = false; }
	}
}
