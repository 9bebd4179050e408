/*
 * Drives a timed three-page story. Each page swaps the background sprite and caption texture from
 * StreamingAssets, plays its own narration and slides the caption box in and out, and the third
 * page ends by loading MapPage. m_Step is advanced only inside each page's background-load
 * callback, so visuals, narration and step change together. The skip button jumps ahead by
 * stopping every coroutine and starting the next page directly.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.IO;
using System;
using UnityEngine.Events;

public class StoryPageManager : GamePageManager
{
	[Space]
	public SpriteRenderer bg;	
	public Transform gameView;
	public Transform popBox;
	public Transform page2;
	public Transform page3;
	public RawImage text;
	public Animator progressAnim;
	public Particle2DSystem caidai;
    public Image btnSkip;
    public Animator page1Anim;
    public Text serenaText;
    public Text reginaText;
    public Transform[] pages;
    public Transform grade;
    public Transform photo;

    private Texture m_page1Tex;
    private Texture m_page2Tex;
    private Texture m_page3Tex;
    private Texture m_currTex;

    /// <summary>
    /// 1, 2 or 3 for the page shown; pages[m_Step - 1] is that page's root, so pages needs at least
    /// three entries.
    /// </summary>
    private int m_Step = 1;
    /// <summary>
    /// Narration path of the current page, kept so the next page or a skip can stop it.
    /// </summary>
    private string m_soundPath;

    protected override void Init()
	{
        // The skip button stays at zero scale until ShowSkip pops it in.
        btnSkip.transform.localScale = Vector3.zero;  
	}

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();  
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_story", false);
        StartCoroutine(ShowPage1());
    }

    IEnumerator ShowPage1()
    {
        m_Step = 1;
        ShowSkip();
        ShowPopBox();
        text.gameObject.SetActive(true);
        StartCoroutine(LoadSpriteAndReplace("StoryPage/story1.png", text));
        m_soundPath = "Story/story1";
        AudioManager.Instance.PlayMusic(m_soundPath, 1, false, false);
        // Page 1 lasts a fixed 8.5 s, then the caption box leaves, and 0.5 s later page 2 starts.
        yield return new WaitForSeconds(8.5F);
        HidePopBox();
        yield return new WaitForSeconds(0.5f);        
        StartCoroutine(ShowPage2());        
    }

    void ShowPopBox()
    {
        popBox.DOLocalMoveY(124, 0.5f, true);
    }

    void HidePopBox()
    {
        if (popBox.position.x > 0)
        {
            popBox.DOLocalMoveY(-134, 0.5f, true);
        }
    }

    void ShowSkip()
    {
        btnSkip.gameObject.SetActive(true);
        // Killing the running tween lets a repeated call restart the pop-in from zero; input stays
        // off until the 0.5 s tween completes.
        btnSkip.transform.DOKill();
        btnSkip.raycastTarget = false;
        btnSkip.transform.localScale = Vector3.zero;
        btnSkip.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            btnSkip.raycastTarget = true;
        });
    }

    void HideSkipAndText()
    {
        btnSkip.transform.DOKill();
        btnSkip.transform.localScale = Vector3.zero;
        btnSkip.gameObject.SetActive(false);
        text.gameObject.SetActive(false);
    }

    IEnumerator ShowPage2()
    {
        // The guard keeps this page from replaying once step 2 is reached, and m_Step changes only
        // when the background download finishes.
        if (m_Step < 2) {
            StartCoroutine(LoadSpriteAndReplace("StoryPage/bg2.jpg", bg, delegate (Texture2D a)
            {
                page2.gameObject.SetActive(true);
                StartCoroutine(StartAnim());
                m_Step = 2;
                pages[m_Step - 2].gameObject.SetActive(false);
                pages[m_Step - 1].gameObject.SetActive(true);
                AudioManager.Instance.StopMusicByPath(m_soundPath);
                ShowSkip();
                Destroy(page1Anim.gameObject);
                text.gameObject.SetActive(true);
                ShowPopBox();
                StartCoroutine(LoadSpriteAndReplace("StoryPage/story2.png", text));
                m_soundPath = "Story/story2";
                AudioManager.Instance.PlayMusic(m_soundPath, 1, false, false);
            }));            
            // The 5.5 s is counted from the start of the background download, not from when the
            // page appears; page 3 then starts with no extra pause.
            yield return new WaitForSeconds(5.5F);
            HidePopBox();
            StartCoroutine(ShowPage3());
        }
    }

    IEnumerator ShowPage3()
    {
        if (m_Step < 3) {
            // Stops the tally sound in case page 2 is left before StartAnim's 4 s elapse.
            AudioManager.Instance.StopSoundEffect("effect/rollup");
            StartCoroutine(LoadSpriteAndReplace("StoryPage/bg3.jpg", bg, delegate (Texture2D obj) {
                m_Step = 3;
                pages[m_Step - 2].gameObject.SetActive(false);
                pages[m_Step - 1].gameObject.SetActive(true);
                caidai.gameObject.SetActive(false);
                grade.gameObject.SetActive(false);
                ShowSkip();
                photo.DOScale(Vector3.one, 1);
                // FastBeyond360 lets the +360 target spin the photo a full turn over 1 s instead
                // of resolving to its current angle.
                photo.DOLocalRotate(photo.localEulerAngles + new Vector3(0, 0, 360), 1, RotateMode.FastBeyond360);
                AudioManager.Instance.StopMusicByPath(m_soundPath);

                text.gameObject.SetActive(true);
                StartCoroutine(LoadSpriteAndReplace("StoryPage/story3.png", text));
                m_soundPath = "Story/story3";
                AudioManager.Instance.PlayMusic(m_soundPath, 1, false, false);
                ShowPopBox();
            }));
            yield return new WaitForSeconds(5.5F);
			HidePopBox();
			yield return new WaitForSeconds(1f);
			Loading.Create("MapPage");
        }
    }

    public void OnClickSkip()
    {
        // Input stays off until the next ShowSkip, and Skip waits 0.6 s so the 0.5 s caption-box
        // tween can finish first.
        btnSkip.raycastTarget = false;
        HidePopBox();
        Invoke("Skip", 0.6F);
    }

    /// <summary>
    /// StopAllCoroutines cancels the running page timer so it cannot also advance the page or load
    /// the map a second time; it also stops the score counters and StartAnim.
    /// </summary>
    private void Skip()
    {
        // Each branch moves one page past m_Step. On the last page the narration is stopped here,
        // since no page callback follows to do it.
        if (m_Step == 1)
        {
            StopAllCoroutines();
            StartCoroutine(ShowPage2());
        }
        else if(m_Step == 2)
        {
            StopAllCoroutines();
            StartCoroutine(ShowPage3());
        }
        else
        {
            StopAllCoroutines();
            AudioManager.Instance.StopMusicByPath(m_soundPath);
            Loading.Create("MapPage");
        }
    }

    protected override void OnDestroy()
	{
		base.OnDestroy ();
        if (m_currTex)
        {
            DestroyImmediate(m_currTex);
        }
	}

    void OnDisable()
    {
    }

    /// <summary>
    /// Both counters and the progress clip start together, the rollup sound plays for 4 s, and
    /// caidai is then enabled.
    /// </summary>
    IEnumerator StartAnim()
    {
        grade.gameObject.SetActive(true);
        progressAnim.Play("progressAnim");
        StartCoroutine(ChangeSerenaScore());
        StartCoroutine(ChangeReginaScore());
        AudioManager.Instance.PlaySoundEffect("effect/rollup", 1f, 0);
        yield return new WaitForSeconds(4f);
        AudioManager.Instance.StopSoundEffect("effect/rollup");
        caidai.gameObject.SetActive(true);
    }

    /// <summary>
    /// Counts 1 to 220 with a 0.9/80 s (0.01125 s) wait per step. A wait never ends before the next
    /// frame, so this takes at least 220 frames, about 2.5 s or more.
    /// </summary>
    IEnumerator ChangeSerenaScore(){
        int score=0;
        while (score<220)
        {
            score++;
            yield return new WaitForSeconds(0.9f / 80);
            serenaText.text=GetScoreFromInteger(score);
        }
    }

    /// <summary>
    /// Counts 1 to 190 at 0.013 s per step, about 2.47 s, so both counters end close together.
    /// </summary>
    IEnumerator ChangeReginaScore()
    {
        int score = 0;
        while (score < 190 )
        {
            score++;
            yield return new WaitForSeconds(0.013f);
            reginaText.text = GetScoreFromInteger(score);
        }
    }

    /// <summary>
    /// Splits a score into spaced digits: 220 gives "2 2 0" and 7 gives "0 0 7". Above 999 the
    /// hundreds part keeps every leading digit, so 1234 gives "12 3 4".
    /// </summary>
    public string GetScoreFromInteger(int score){
        int ones=score%10;
      
        int tens=score/10%10;
        int hundreds=score/100;
        return string.Format("{0} {1} {2}",hundreds, tens,ones);
    }

    /// <summary>
    /// Destroys only the old sprite, not its texture, and cuts the new sprite from a fixed 768 x
    /// 1136 rect at the texture origin, so the image must be at least that size.
    /// </summary>
    protected IEnumerator LoadSpriteAndReplace(string url, SpriteRenderer sr, Action<Texture2D> callBack = null)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {
            if (sr && sr.sprite)
            {
                DestroyImmediate(sr.sprite, false);
            }
            
            if (www.error == null || www.error.Length == 0)
            {
                Texture2D texture = www.textureNonReadable;
                texture.wrapMode = TextureWrapMode.Clamp;
                sr.sprite = Sprite.Create(texture, new Rect(0, 0, 768, 1136), Vector2.one / 2);
                texture.name = url;
                if (callBack != null) { callBack(texture); }
            }
            else
            {
                if (callBack != null) { callBack(null); }
            }
        }
        www.Dispose();
    }

    /// <summary>
    /// The callback gets the downloaded texture, or null on error, after the previous texture is
    /// freed.
    /// </summary>
    protected IEnumerator LoadSpriteAndReplace(string url, RawImage rawImage, Action<Texture2D> callBack = null)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {
            if (rawImage && rawImage.texture)
            {
                DestroyImmediate(rawImage.texture, false);
            }

            if (www.error == null || www.error.Length == 0)
            {
                Texture2D texture = www.textureNonReadable;
                texture.wrapMode = TextureWrapMode.Clamp;
                rawImage.texture = texture;
                texture.name = url;
                if (callBack != null) { callBack(texture); }
            }
            else
            {
                if (callBack != null) { callBack(null); }
            }
        }
        www.Dispose();
    }
}
