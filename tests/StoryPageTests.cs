/*
 * Plays the story page's three pages and checks the order of their sounds, images and counters. It
 * also checks that Skip moves straight to the next page, and that Skip on the third page loads the
 * map.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StoryPageTests
{
	[Fact]
	public void ThreePagesPlayInOrderThenTheMapLoads()
	{
		Play p = new Play("StoryPage").Script("StoryPage");
		p.InOrder("scene StoryPage", "audio play Story/story1", "texture StoryPage/story1.png",
			"audio play Story/story2", "text \"2 2 0\"", "text \"1 9 0\"",
			"audio play Story/story3", "show photo: active True", "scale (1, 1, 1)", "scene MapPage");
		Assert.Equal("MapPage", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void SkipGoesToTheNextPageAtOnceAndFromPage3ToTheMap()
	{
		Play p = new Play("StoryPage").Run("wait 1", "click btnSkip", "wait 1");
		StoryPageManager m = Play.Get<StoryPageManager>("StoryPageManager");
		Assert.True(m.pages[1].gameObject.activeSelf);
		Assert.False(m.pages[0].gameObject.activeSelf);
		// After the first skip, the background has switched to the second page's image.
		Assert.Equal("StoryPage/bg2.jpg", m.bg.sprite.texture.name);
		p.Run("wait 1", "click btnSkip", "wait 1");
		Assert.True(m.pages[2].gameObject.activeSelf);
		Assert.False(m.pages[1].gameObject.activeSelf);
		Assert.Equal("StoryPage/story3.png", m.text.texture.name);
		p.Run("wait 1", "click btnSkip", "wait 1");
		Assert.Equal("MapPage", SceneManager.GetActiveScene().name);
		// The three skips and their waits add up to about 6 seconds, and the map is active before
		// 7.
		Assert.True(Time.time < 7f);
	}
}
