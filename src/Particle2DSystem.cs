using UnityEngine;

/// <summary>
/// A 2D effect (the ribbons of the story page) switched on and off with its GameObject: every
/// particle system under it plays again each time it is shown.
/// </summary>
public class Particle2DSystem : MonoBehaviour
{
	void OnEnable ()
	{
		foreach (var item in GetComponentsInChildren<ParticleSystem> ()) {
			item.Play ();
		}
	}
}
