using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Full-screen overlay kept across a scene load: it fades in, loads the scene after the delay, and
/// goes once the new scene's page has preloaded (the page calls Hide, then runs OnLoadingRemoved).
/// </summary>
public class Loading : MonoBehaviour
{
	static Loading m_Current;
	public Graphic bg;
	private bool m_SceneLoaded;

	public static void Create (string sceneName, float delay = 0)
	{
		Loading loading = Instantiate (Resources.Load<Loading> ("Loading"));
		DontDestroyOnLoad (loading.gameObject);
		m_Current = loading;
		loading.StartCoroutine (loading.LoadScene (sceneName, delay));
	}

	IEnumerator LoadScene (string sceneName, float delay)
	{
		bg.color = new Color (bg.color.r, bg.color.g, bg.color.b, 0);
		yield return bg.DOFade (1f, 0.3f).WaitForCompletion ();
		yield return new WaitForSeconds (delay);
		SceneManager.LoadScene (sceneName);
		m_SceneLoaded = true;
	}

	/// <summary>
	/// Called by a page once it has preloaded: the overlay fades out and goes, then onRemoved
	/// runs. With no overlay showing (the first scene), onRemoved runs at once.
	/// </summary>
	public static void Hide (Action onRemoved)
	{
		if (m_Current == null) {
			onRemoved ();
			return;
		}
		m_Current.StartCoroutine (m_Current._Hide (onRemoved));
		m_Current = null;
	}

	IEnumerator _Hide (Action onRemoved)
	{
		while (!m_SceneLoaded) {
			yield return null;
		}
		yield return bg.DOFade (0f, 0.3f).WaitForCompletion ();
		Destroy (gameObject);
		onRemoved ();
	}
}
