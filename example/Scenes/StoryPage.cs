using UnityEngine;

/// <summary>
/// The story intro: the background sprite, and on the canvas the three pages (page 2's score board with
/// both counters and the ribbons, page 3's photo), the text box and the skip button.
/// </summary>
public static class StoryPageScene
{
	public static void Create()
	{
		Transform canvas = Build.Scene();
		StoryPageManager m = Build.Make<StoryPageManager>("StoryPageManager");
		Transform page1 = Build.Child(canvas, "page1").transform;
		m.pages = new Transform[] { page1, m.page2, m.page3 };
		foreach (Transform t in new Transform[] { m.page2, m.page3, m.popBox, m.btnSkip.transform })
		{
			t.SetParent(canvas, false);
		}
		m.page1Anim.transform.SetParent(page1, false);
		m.page2.gameObject.SetActive(false);
		m.page3.gameObject.SetActive(false);
		foreach (Component c in new Component[] { m.grade, m.caidai })
		{
			c.transform.SetParent(m.page2, false);
			c.gameObject.SetActive(false);
		}
		m.serenaText.transform.SetParent(m.grade, false);
		m.reginaText.transform.SetParent(m.grade, false);
		m.progressAnim.transform.SetParent(m.grade, false);
		Build.Add<ParticleSystem>(m.caidai.transform, "ribbons");
		m.photo.SetParent(m.page3, false);
		m.photo.localScale = Vector3.zero;
		// The text box waits below, right of centre: HidePopBox slides it out only when its x > 0.
		m.popBox.localPosition = new Vector3(150, -134, 0);
		m.text.transform.SetParent(m.popBox, false);
		m.text.gameObject.SetActive(false);
		m.btnSkip.transform.localPosition = new Vector3(300, 500, 0);
		m.btnSkip.gameObject.AddComponent<UITouchScale>().onTouchUp.AddListener(m.OnClickSkip);
		m.gameObject.SetActive(true);
		canvas.gameObject.SetActive(true);
	}
}
