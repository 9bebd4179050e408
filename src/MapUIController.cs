/*
 * Animates the map screen's buttons and handles the audio toggle. ShowUI slides the home button
 * and then, 0.1s later, the more-games button to fixed anchored Y positions, with a rope sound for
 * each. OnAudioChange keeps the mute choice in PlayerPrefs under the key "audio".
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;


public class MapUIController : MonoBehaviour
{
    public RectTransform btnHome;
    public RectTransform btnMoregame;
    public RectTransform btnStore;

    public void Init()
    {

    }

    public IEnumerator ShowUI()
    {
        yield return new WaitForSeconds(0.1f);
        btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        btnMoregame.DOAnchorPosY(-170, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
    }

    void OnAudioChange(bool mute)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // Muting stores 0 and silences the listener; unmuting stores 1 and restores
        // full volume.
        PlayerPrefs.SetInt("audio", mute ? 0 : 1);
        AudioListener.volume = mute ? 0 : 1;
        // Writes the preference to disk right away rather than waiting for the application to
        // quit.
        PlayerPrefs.Save();
    }
}
