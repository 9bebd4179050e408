/*
 * Drives the level map. Awake hides every level node under roadLvs, makes clickable only those
 * below the unlocked count, and places the sign marker on the current level. Init must run before
 * ShowAnim: a newly unlocked level passed through sharedData starts grey in Init and is revealed
 * with particles once ShowAnim has popped in all nodes. Clicking a level walks the sign along
 * waypoints under road, one tween at a time. The chosen level is then saved and its scene loaded.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class MapPageViewController : MonoBehaviour
{
    public Transform container;
    public Transform animsContainer;
    public SpriteRenderer bg;

    public Transform roadLvs;
    public Transform road;

    public Sprite mapStatusGray;
    public Sprite mapStatusUnlocked;
    public Sprite mapStatusCurrent;
    public Sprite mapStatusClick;

    public Transform sign;

    private bool m_HaveUnlockMap;
    private int m_CurrentUnlockMap;

    private int m_CurrentLv;
    private int m_NextLv;
    List<Transform> m_PathNodes = new List<Transform>();

    void Awake()
    {
        // Every level node starts at zero scale so that ShowAnim can scale it in.
        for (int i = 0; i < roadLvs.childCount; i++)
        {
            var lv = roadLvs.GetChild(i);
            lv.localScale = Vector3.zero;
        }

        // Only nodes with an index below the unlocked count get an enabled collider and full white
        // colour. The rest are left as set in the scene.
        int unlockMap = UnlockManager.instance.GetUnlockMapLevel();
        for (int i = 0; i < unlockMap; i++)
        {
            var lv = roadLvs.GetChild(i);
            lv.GetComponent<Collider2D>().enabled = true;
            lv.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
        }


        sign.localScale = Vector3.zero;
        m_CurrentLv = UnlockManager.currentLv;
        // currentLv is 1-based, so level 1 uses child 0.
        sign.position = roadLvs.GetChild(m_CurrentLv - 1).position;
    }

    public void Init()
    {
        // UnlockedMap is read once and then removed, so a later Init does not replay the unlock
        // reveal unless the value is set again.
        if (BasePageManager.sharedData.ContainsKey("UnlockedMap"))
        {
            m_CurrentUnlockMap = (int)BasePageManager.sharedData["UnlockedMap"];
            BasePageManager.sharedData.Remove("UnlockedMap");
            m_HaveUnlockMap = true;

            // The newly unlocked node stays grey and unclickable until ShowAnim reveals it.
            var map = roadLvs.GetChild(m_CurrentUnlockMap - 1);
            map.GetComponent<Collider2D>().enabled = false;
            map.GetComponent<SpriteRenderer>().color = new Color32(120, 120, 120, 255);
        }
    }

    public IEnumerator ShowAnim()
    {
        // Each node starts 0.1s after the previous one. With 5 nodes, the last one begins scaling
        // at 0.5s.
        for (int i = 0; i < roadLvs.childCount; i++)
        {
            yield return new WaitForSeconds(0.1f);
            var lv = roadLvs.GetChild(i);
            lv.DOScale(1, 0.5f).SetEase(Ease.OutBack);
        }

        if (m_HaveUnlockMap)
        {
            var map = roadLvs.GetChild(m_CurrentUnlockMap - 1);
            map.GetComponent<Collider2D>().enabled = true;
            map.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);

            MapPageManager.Instance.togetherParticle.transform.position = map.position;
            MapPageManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
        }

        AudioManager.Instance.PlaySoundEffect("Map/jump");
        sign.DOScale(1, 0.4f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Called with a touch event on a map object. The store button only plays a sound. Any other
    /// object is treated as a level node.
    /// </summary>
    void OnClick(SpriteLayerInputManager.TouchEvent evt)
    {
        if (evt.pointerOnObject.name == "ButtonStore")
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
        }
        else
        {
            BlockLayer.Show("BlockLayer2");
            AudioManager.Instance.PlaySoundEffect("UI/hd_fx_sys_itemplus");

            // Everything after the first character of the object's name is parsed as the level
            // number. A name made of one prefix character followed by "3" yields level 3.
            m_NextLv = int.Parse(evt.pointerOnObject.name.Substring(1));

            MapPageManager.Instance.togetherParticle.transform.position = evt.pointerOnObject.transform.position;
            MapPageManager.Instance.togetherParticle.Play();

            // Squash and stretch that assumes a base scale of one: first to 1.3×0.7 for 0.125s,
            // then 0.7×1.3 for 0.125s, then back to 1×1 for about 0.167s.
            Sequence seq = DOTween.Sequence();
            Vector3 localScale = Vector3.one;
            float delta = 0.3f;
            float time = 0.5f;

            seq.Append(evt.pointerOnObject.transform.DOScale(new Vector3(localScale.x + delta, localScale.y - delta, 1), time / 4));
            seq.Append(evt.pointerOnObject.transform.DOScale(new Vector3(localScale.x - delta, localScale.y + delta, 1), time / 4));
            seq.Append(evt.pointerOnObject.transform.DOScale(new Vector3(localScale.x, localScale.y, 1), time / 3));
            seq.Play();

            // Picking the level the sign already stands on loads it at once, without walking.
            if (m_NextLv == m_CurrentLv)
            {
                LoadNextLv();
            }
            else
            {
                // Waypoints are taken from road children 2s−2 through 2e−2. For current 2 and next
                // 4, i runs 2..6, giving five nodes. A backward move reverses the list so the sign
                // still starts next to its current position.
                int s = Mathf.Min(m_CurrentLv, m_NextLv);
                int e = Mathf.Max(m_CurrentLv, m_NextLv);

                m_PathNodes.Clear();
                for (int i = ((s * 2) - 2); i < ((e * 2) - 1); i++)
                {
                    m_PathNodes.Add(road.GetChild(i));
                }

                if (m_NextLv < m_CurrentLv)
                {
                    m_PathNodes.Reverse();
                }

                StartCoroutine(Move());
            }
        }
    }

    /// <summary>
    /// Pops the first waypoint, tweens the sign there linearly in 0.75s, then starts itself again
    /// as a new coroutine until the list is empty. Five waypoints take 3.75s, followed by a 1.5s
    /// wait before LoadNextLv.
    /// </summary>
    private IEnumerator Move()
    {
        if (m_PathNodes.Count > 0)
        {
            var node = m_PathNodes[0];
            m_PathNodes.RemoveAt(0);
            // Stops any tween still running on the sign, such as the ShowAnim pop-in, before the
            // move starts.
            sign.DOKill();
            yield return sign.DOMove(node.position, 0.75f).SetEase(Ease.Linear).WaitForCompletion();
            StartCoroutine(Move());
        }
        else
        {
            m_CurrentLv = m_NextLv;
            yield return new WaitForSeconds(1.5f);
            LoadNextLv();
        }
    }

    private void LoadNextLv()
    {
        // Levels 2–5 pick their own scene. Any other value, 1 included, falls back to Level1.
        string sceneName = "Level1";
        if (m_NextLv == 2) { sceneName = "Level2"; }
        else if (m_NextLv == 3) { sceneName = "Level3"; }
        else if (m_NextLv == 4) { sceneName = "Level4"; }
        else if (m_NextLv == 5) { sceneName = "Level5"; }
        
        // Saved before the scene changes, so the next Awake on this map places the sign on this
        // level.
        UnlockManager.currentLv = m_NextLv;
        UnlockManager.instance.SaveCurrentlv();

        // The zoom lasts 3s, but the scene load starts after 1.5s, partway through the zoom.
        container.DOScale(1.3f, 3f);
        StartCoroutine(GoNextScene(sceneName));
    }

    public IEnumerator GoNextScene(string sceneName)
    {
        yield return new WaitForSeconds(1.5f);
        Loading.Create(sceneName, 0f);
    }
}
