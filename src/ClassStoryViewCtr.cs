/*
 * Plays a three-line dialogue between two animated characters. StartGame slides the view in,
 * starts the story and destroys the page manager's view controller. Each StartStory pass picks
 * animations, text and a voice path by m_index, shows the line on the left or right of the talk
 * UI, and waits for the next button. The next-button handler advances m_index and either runs
 * another pass or, after index 2, hides the talk UI and starts the page manager's level-complete
 * coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class ClassStoryViewCtr : BaseView
{
	[Space]
	public TalkUIController talkUIController;
	public Animator serenaAnim;
	public Animator elanieAnim;

	/// <summary>
	/// The "A" animation plays on elanieAnim and the "B" animation on serenaAnim. When m_Atalk is
	/// true, the line is shown on the left.
	/// </summary>
	string m_AmodelAnim;
	string m_BmodelAnim;
	string m_talkText;
	string m_talkVoPath;
	int m_index;
	bool m_Atalk;

	public void Init(){
	}

	protected override void PreLoadComplete ()
	{
		base.PreLoadComplete ();
	}

	public void StartGame(){
		AudioManager.Instance.StopSoundEffect ("effect/Teenage Girls Laughing");
		gameObject.transform.DOLocalMoveX (0, 0.6f).OnComplete(() =>{
			StartCoroutine(StartStory());
			Destroy(ClassPagemanager.Instance.viewController.gameObject);
		});
	}

	IEnumerator StartStory(){
		yield return new WaitForEndOfFrame();
		switch(m_index){
		case 0: {
				m_AmodelAnim = "shuohua1";
				m_BmodelAnim = "daiji1";
				m_talkText = "Where are you going, Serena?";
				m_talkVoPath = "Level2/elaine2-1";
				m_Atalk = true;
			} 
			break;
		case 1:	{
				m_AmodelAnim = "shuohua2";
				m_BmodelAnim = "shuohua1";
				m_talkText = "Katie and I are going shopping. Do you wanna join us?";
				m_talkVoPath = "Level2/serena2-1";
				m_Atalk = false;
			}
			break;
		case 2: {
				m_AmodelAnim = "shuohua3";
				m_BmodelAnim = "shuohua2";
				m_talkText = "Serena has changed. ";
				m_talkVoPath = "Level2/elaine2-2";
				m_Atalk = true;
			}
			break;
		}
		// For the last line, Serena moves right, starting 1.2 s in and taking 1.8 s. The 3 s wait
		// therefore ends just as the move finishes (1.2 + 1.8).
		if(m_index == 2){
			serenaAnim.Play (m_BmodelAnim);
			serenaAnim.transform.DOLocalMoveX(3.6f, 1.8f).SetDelay(1.2f);
			yield return new WaitForSeconds(3f);
		}
		talkUIController.gameObject.SetActive (true);
		if (m_Atalk) {
			talkUIController.ShowLeft (m_talkText, m_talkVoPath, false);
		} else {
			talkUIController.ShowRight (m_talkText, m_talkVoPath, false);
		}
		// Index 2 already started Serena's animation before the walk, so playing it here again is
		// skipped.
		if (m_index != 2) {
			serenaAnim.Play (m_BmodelAnim);
		}
		elanieAnim.Play (m_AmodelAnim);
		talkUIController.ShowNextBtn ();
		// Each pass adds one handler; a press of next runs it once (TalkUIController clears its
		// handlers), so each line shows once.
		talkUIController.onNext += () => {
			talkUIController.StopSound();
			talkUIController.Hide();
			talkUIController.btnNext.gameObject.SetActive (false);
			m_index++;
			if (m_index == 3) {
				talkUIController.gameObject.SetActive (false);
				StartCoroutine(ClassPagemanager.Instance.ShowLevelComplete());
			} else {
				StartCoroutine(StartStory());
			}
		};
	}
}
