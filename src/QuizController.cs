/*
 * Runs a timed multiple-choice quiz minigame read from a localized comma-separated file, followed
 * by one poll question. Update drives the flow with flags: while questionShownOnScreen is false it
 * calls ShowNextQuestion, which slides the panel in and clears hasTappedOption when the slide
 * ends. A correct tap or a skip fades the panel out, and the fade's finish callback sets
 * questionShownOnScreen back to false so the next Update advances. Correct answers give coins and
 * score by response time and add time, while wrong ones remove time and disable that option. When
 * time runs out or the questions are used up, ShowPollQuestion switches to the poll panel, and any
 * poll answer completes the minigame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class QuizController : MinigameControllerBase {
	
	/// <summary>
	/// Feeds GetTimeScale: 1 at 0 elapsed and 20 at 360; with the constructor's flat tangents, 180
	/// evaluates to 10.5.
	/// </summary>
	public AnimationCurve _timeAccelerationCurve = new AnimationCurve(
		new Keyframe(0f, 1f), 
		new Keyframe(360f, 20f));
	
	public QuizPanelController mainQPanel;
	public QuizPanelController pollQPanel;

	public AnimatedSeedling _seedling;
	public Color colorRight;
	public Color colorWrong;
	public Color colorDefault;
	public AudioClip sfxRight;
	public AudioClip sfxWrong;
	public float timeCorrectAdd = 30.0f;
	public float timeWrongRemove = 15.0f;
	public GameObject buttonSkip;
	public GameObject buttonHint;
	public UILabel buttonSkipLabel;
	public UILabel buttonHintLabel;
	/// <summary>
	/// Starts at -1 so the first ShowNextQuestion moves it to 0.
	/// </summary>
	int curQIndex = -1;
	List<QuizQuestionSet> quizQuestions;
	/// <summary>
	/// Holds the same rows as quizQuestions, built from separate option lists in file order,
	/// because ReturnShuffledSet reorders the list it is given.
	/// </summary>
	List<QuizQuestionSet> quizQuestionsUnshuffled;
	List<QuizQuestionSet> pollQuestions;
	/// <summary>
	/// Blocks further answer taps and stops the response timer once an answer is settled; cleared
	/// when the next panel finishes sliding in.
	/// </summary>
	bool hasTappedOption = false;
	/// <summary>
	/// While false, the next Update shows a question; only the fade-out callback
	/// ReadyForNextQuestion sets it false.
	/// </summary>
	bool questionShownOnScreen = false;
	/// <summary>
	/// Keeps the timeout branch in Update from running more than once.
	/// </summary>
	bool pollShown = false;
	/// <summary>
	/// Seconds counted while hasTappedOption is false, reset when the slide-in ends; it picks the
	/// reward band.
	/// </summary>
	float curQResponseTime = 0;
	/// <summary>
	/// Taps on the current question, including the correct one; sent with the analytics event and
	/// reset to 1 for each question.
	/// </summary>
	int numberOfAttempts= 1;
	
	#region MonoBehaviour
	
	protected override void Awake() {
		base.Awake();

		// Must run before the first Update, whose ShowNextQuestion reads quizQuestions.
		LoadQuizQuestions();
		buttonSkipLabel.text = Localization.Get("miniGame_skip");
		buttonHintLabel.text = Localization.Get("miniGame_hint");
	}
	
	#endregion MonoBehaviour
	
	#region Quiz Methods
	
	public void LoadQuizQuestions()
	{		
		quizQuestions = new List<QuizQuestionSet>();
		quizQuestions.Clear();
		quizQuestionsUnshuffled  = new List<QuizQuestionSet>();
		quizQuestionsUnshuffled.Clear();
		pollQuestions = new List<QuizQuestionSet>();
		pollQuestions.Clear();
		
		Debug.LogWarning("Localization code for Quiz :"+Localization.Get("Code"));
		string localDataText;
		// Picks the Spanish or Portuguese file by localization code, otherwise the default file.
		if(Localization.Get("Code")=="ES") {
			localDataText= File.ReadAllText(RoomController.quizDataSpanishLocalPath);
		} else if(Localization.Get("Code")=="PT") {
			localDataText= File.ReadAllText(RoomController.quizDataPortugueseLocalPath);
		} else {
			localDataText= File.ReadAllText(RoomController.quizDataLocalPath);
		}
		string[] lines = localDataText.Split(new string[] {"\n","\r\n"},System.StringSplitOptions.RemoveEmptyEntries);
		
		foreach(string l in lines)
		{
			// Column 0 is the question, columns 1 to 4 the options, and column 5 holds either a
			// poll marker or the zero-based index of the correct option.
			string[] tmpData = l.Split(new char[]{','});
			int tmpAnsNumber = -1;
			
			// Skips any row whose first column contains "question" in any case, such as a header.
			if(tmpData[0].ToLower().Contains("question"))
				continue;
			
			// Poll rows keep their options in file order with correctAnswer 0, which the poll flow
			// never reads.
			if(tmpData[5].ToLower().Contains("poll"))
			{
				pollQuestions.Add(new QuizQuestionSet(
						tmpData[0], 
						new List<string>(){tmpData[1],tmpData[2],tmpData[3],tmpData[4]}, 
						0));
			} else {
				
				int.TryParse(tmpData[5], out tmpAnsNumber);
				if(tmpAnsNumber != -1)
				{
					// Shuffles this question's options while tracking where the correct one moved.
					quizQuestions.Add(QuizQuestionSet.ReturnShuffledSet(
						tmpData[0], 
						new List<string>(){tmpData[1],tmpData[2],tmpData[3],tmpData[4]}, 
						tmpAnsNumber));
					quizQuestionsUnshuffled.Add(new QuizQuestionSet(
						tmpData[0], 
						new List<string>(){tmpData[1],tmpData[2],tmpData[3],tmpData[4]}, 
						tmpAnsNumber));
				}
				
			}
		}
		
		// Also randomizes the order in which questions are asked.
		quizQuestions.TS_Shuffle();
	}
	
	private void Start()
	{
		base.Start();
		StartTimer();
		_seedling.PlayAnimation(SeedlingAnimation.Idle, 0);
	}
	
	private void Update()
	{
		base.Update();
		
		// While paused, neither the question flow nor the response timer advances.
		if (IsPaused)
		{
			return;
		}
		
		// Runs once when time is out and not paused, unless the poll is already shown.
		if(GetTime() <= 0 && !pollShown)
		{
			mainQPanel.gameObject.SetActive(false);
			StopTimer();
			ShowPollQuestion();
		}
		
		// ShowPollQuestion and the end-of-questions branch set questionShownOnScreen true, which
		// stops this call from repeating.
		if(!questionShownOnScreen)
		{
			ShowNextQuestion();
		}
		
		if(!hasTappedOption)
		{
			curQResponseTime += Time.deltaTime;
		}
	}
	
	public void OnTapOption(GameObject _tappedOptionGO)
	{
		if(IsPaused || hasTappedOption)
			return;
		
		// The option index is the last character of the tapped object's name, e.g. "Answer2" gives
		// 2; only 0 to 3 are processed.
		string tmpTrimName = _tappedOptionGO.name.Substring(_tappedOptionGO.name.Length - 1, 1);
		int tmpOptionIndex = 0;
		int.TryParse(tmpTrimName, out tmpOptionIndex);
		if(tmpOptionIndex >= 0 && tmpOptionIndex <= 3)
		{
			StartCoroutine(ProcessTappedOption(tmpOptionIndex));
		}
	}
	
	IEnumerator ProcessTappedOption(int inOption)
	{
		if(inOption == quizQuestions[curQIndex].correctAnswer)
		{
			hasTappedOption = true;
			
			// Reports the tap count for this question, e.g. 3 after two wrong picks.
			SwrveComponent.Instance.SDK.NamedEvent("minigame.quiz",new Dictionary<string, string>{{"attempts",numberOfAttempts.ToString()}});
			
			Utilities.GetComponent<TweenScale>(mainQPanel.AnswerOption[inOption].ansOptGO, true).PlayForward();
			
			mainQPanel.AnswerOption[inOption].ansOptGO.GetComponent<UISprite>().color = colorRight;
			mainQPanel.AnswerOption[inOption].ansOptGO.GetComponent<UIButton>().defaultColor = colorRight;
			
			// Reward bands: at 7.2 s the second band gives 3 coins and 5 score; anything over 25 s
			// gives 1 coin and 2 score.
			if(curQResponseTime <= 5.0f)
			{
				IncrementCoins(4);
				IncrementScore(10);
			}
			else if(curQResponseTime <= 10.0f)
			{
				IncrementCoins(3);
				IncrementScore(5);
			}
			else if(curQResponseTime <= 25.0f)
			{
				IncrementCoins(2);
				IncrementScore(3);
			}
			else
			{
				IncrementCoins(1);
				IncrementScore(2);
			}
			
			AddTimer(timeCorrectAdd);
			
			ShowCoinNotification(_seedling.transform.localPosition, 1);
			
			float randomHappy = Random.value;
			if(randomHappy < 0.33f) 
			{
				_seedling.PlayAnimation(SeedlingAnimation.Happy, 0);
			} 
			else if(randomHappy < 0.66f) 
			{
				_seedling.PlayAnimation(SeedlingAnimation.Happy1, 0);
			} 
			else 
			{
				_seedling.PlayAnimation(SeedlingAnimation.Happy2, 0);
			}
			
			AudioSource.PlayClipAtPoint(sfxRight, Vector3.zero);
			
			// The fade to the next question starts 0.5 s after the tap.
			yield return new WaitForSeconds(0.5f);
			
			HideCurrentAndShowNextQuestion();
		}
		else
		{
			// A wrong option is tinted and disabled, and hasTappedOption stays false so the player
			// can try another option.
			mainQPanel.AnswerOption[inOption].ansOptGO.GetComponent<UISprite>().color = colorWrong;
			mainQPanel.AnswerOption[inOption].ansOptGO.GetComponent<UIButton>().defaultColor = colorWrong;
			
			mainQPanel.AnswerOption[inOption].ansOptGO.GetComponent<UIButton>().isEnabled = false;
			
			AddTimer(-1.0f * timeWrongRemove);
			
			_seedling.PlayAnimation(SeedlingAnimation.Sad, 0);
			
			AudioSource.PlayClipAtPoint(sfxWrong, Vector3.zero);
			
			numberOfAttempts++;
		}
		
		yield return null;
	}
	
	/// <summary>
	/// Clearing onFinished first leaves ReadyForNextQuestion as the fade's only callback, so the
	/// finished fade reopens the question flow.
	/// </summary>
	void HideCurrentAndShowNextQuestion()
	{
		mainQPanel._tweenAlpha.ResetToBeginning();
		mainQPanel._tweenAlpha.onFinished.Clear();
		mainQPanel._tweenAlpha.SetOnFinished(new EventDelegate.Callback(ReadyForNextQuestion));
		
		mainQPanel._tweenAlpha.PlayForward();
	}
	
	void ShowNextQuestion()
	{
		numberOfAttempts=1;
		curQIndex++;
		
		// Once curQIndex passes the last question, the else branch ends the quiz part.
		if(curQIndex < quizQuestions.Count)
		{
			questionShownOnScreen = true;
			mainQPanel.questionLabel.text = quizQuestions[curQIndex].question;
			
			mainQPanel.AnswerOption[0].answerLabel.text = quizQuestions[curQIndex].option[0];
			mainQPanel.AnswerOption[1].answerLabel.text = quizQuestions[curQIndex].option[1];
			mainQPanel.AnswerOption[2].answerLabel.text = quizQuestions[curQIndex].option[2];
			mainQPanel.AnswerOption[3].answerLabel.text = quizQuestions[curQIndex].option[3];
			
			// Resets the fade to its start and disables it until HideCurrentAndShowNextQuestion
			// plays it again.
			mainQPanel._tweenAlpha.ResetToBeginning();
			mainQPanel._tweenAlpha.enabled = false;
			
			// Undoes the tints, disabled buttons and scale left by the previous question's taps
			// and hints.
			foreach(QuizAnswer tmpAns in mainQPanel.AnswerOption)
			{
				tmpAns.ansOptGO.GetComponent<TweenScale>().ResetToBeginning();
				tmpAns.ansOptGO.GetComponent<UISprite>().color = colorDefault;
				tmpAns.ansOptGO.GetComponent<UIButton>().defaultColor = colorDefault;
				
				tmpAns.ansOptGO.GetComponent<UIButton>().isEnabled = true;
			}
			
			mainQPanel._tweenPos.ResetToBeginning();
			mainQPanel._tweenPos.onFinished.Clear();
			// The slide-in's finish re-enables tapping and restarts the response timer.
			mainQPanel._tweenPos.SetOnFinished(new EventDelegate.Callback(ResetHasTappedOption));
			
			mainQPanel._tweenPos.PlayForward();
		}
		else
		{
			// Keeping the flag true stops Update from calling this again; a 50-coin bonus is given
			// and the poll follows.
			questionShownOnScreen = true;
			IncrementCoins(50);
			ShowCoinNotification(_seedling.transform.localPosition, 1);
			
			ShowPollQuestion();
		}
	}
	
	void ResetHasTappedOption()
	{
		hasTappedOption = false;
		curQResponseTime = 0;
	}
	
	void ReadyForNextQuestion()
	{
		questionShownOnScreen = false;
	}
	
	void ShowPollQuestion()
	{
		pollShown = true;
		// Logs "outoftime" on both the timeout path and the end-of-questions path.
		SwrveComponent.Instance.SDK.NamedEvent("minigame.quiz",new Dictionary<string, string>{{"attempts","outoftime"}});
		
		StartCoroutine(pManager.TakeScreenshot());
		
		if(pollQuestions.Count > 0)
		{
			// Dropping the main panel's fade callback keeps a fade still in progress from clearing
			// questionShownOnScreen and restarting the question flow.
			mainQPanel._tweenAlpha.onFinished.Clear();
			questionShownOnScreen = true;
			mainQPanel._tweenAlpha.enabled = false;
			mainQPanel._tweenPos.ResetToBeginning();
			mainQPanel._tweenPos.onFinished.Clear();
			
			// Skip and hint act on quizQuestions[curQIndex], so they are disabled and faded out
			// for the poll.
			buttonHint.GetComponent<UIButton>().enabled = false;
			buttonHint.GetComponent<TweenAlpha>().PlayForward();
			buttonSkip.GetComponent<UIButton>().enabled = false;
			buttonSkip.GetComponent<TweenAlpha>().PlayForward();
			
			// One poll row is chosen at random.
			QuizQuestionSet tmpQSet = Utilities.RandomElement<QuizQuestionSet>(pollQuestions);
			
			pollQPanel.questionLabel.text = tmpQSet.question;
			
			pollQPanel.AnswerOption[0].answerLabel.text = tmpQSet.option[0];
			pollQPanel.AnswerOption[1].answerLabel.text = tmpQSet.option[1];
			pollQPanel.AnswerOption[2].answerLabel.text = tmpQSet.option[2];
			pollQPanel.AnswerOption[3].answerLabel.text = tmpQSet.option[3];
			
			pollQPanel._tweenAlpha.ResetToBeginning();
			pollQPanel._tweenAlpha.enabled = false;
			
			foreach(QuizAnswer tmpAns in mainQPanel.AnswerOption)
			{
				tmpAns.ansOptGO.GetComponent<TweenScale>().ResetToBeginning();
				tmpAns.ansOptGO.GetComponent<UISprite>().color = colorDefault;
				tmpAns.ansOptGO.GetComponent<UIButton>().defaultColor = colorDefault;
				
				tmpAns.ansOptGO.GetComponent<UIButton>().isEnabled = true;
			}
			
			pollQPanel._tweenPos.ResetToBeginning();
			pollQPanel._tweenPos.onFinished.Clear();
			pollQPanel._tweenPos.SetOnFinished(new EventDelegate.Callback(ResetHasTappedOption));
			
			pollQPanel._tweenPos.PlayForward();
		}
		else
		{
			// With no poll rows, the minigame ends at once.
			StartCoroutine(MinigameComplete());
		}
	}
	
	public void OnTapPollOption(GameObject _tappedOptionGO)
	{
		// Uses the same name-suffix parsing as OnTapOption but has no pause check.
		if(hasTappedOption)
			return;
		
		string tmpTrimName = _tappedOptionGO.name.Substring(_tappedOptionGO.name.Length - 1, 1);
		int tmpOptionIndex = 0;
		int.TryParse(tmpTrimName, out tmpOptionIndex);
		if(tmpOptionIndex >= 0 && tmpOptionIndex <= 3)
		{
			StartCoroutine(ProcessTappedPollOption(tmpOptionIndex));	
		}
	}
	
	IEnumerator ProcessTappedPollOption(int inOption)
	{
		// Every poll option counts as an answer; the flag blocks a second tap before completion.
		hasTappedOption = true;
		
		Utilities.GetComponent<TweenScale>(pollQPanel.AnswerOption[inOption].ansOptGO, true).PlayForward();
		
		pollQPanel.AnswerOption[inOption].ansOptGO.GetComponent<UISprite>().color = colorRight;
		pollQPanel.AnswerOption[inOption].ansOptGO.GetComponent<UIButton>().defaultColor = colorRight;
		
		IncrementCoins(5);
		
		 ShowCoinNotification(_seedling.transform.localPosition, 1);
		
		float randomHappy = Random.value;
		if(randomHappy < 0.33f) 
		{
			_seedling.PlayAnimation(SeedlingAnimation.Happy, 0);
		} 
		else if(randomHappy < 0.66f) 
		{
			_seedling.PlayAnimation(SeedlingAnimation.Happy1, 0);
		} 
		else 
		{
			_seedling.PlayAnimation(SeedlingAnimation.Happy2, 0);
		}
		
		AudioSource.PlayClipAtPoint(sfxRight, Vector3.zero);
		
		// Waits 1 s, then fades the poll panel and completes the minigame.
		yield return new WaitForSeconds(1.0f);
		
		pollQPanel._tweenAlpha.ResetToBeginning();
		pollQPanel._tweenAlpha.onFinished.Clear();
		pollQPanel._tweenAlpha.PlayForward();
		
		StartCoroutine(MinigameComplete());
		
		yield return null;
	}
	
	public void DisableGO(GameObject inGO)
	{
		inGO.SetActive(false);
	}
	
	public void SkipQuestion()
	{
		// The skip button is disabled and animated out when used.
		buttonSkip.GetComponent<UIButton>().enabled = false;
		buttonSkip.GetComponent<TweenScale>().PlayForward();
		buttonSkip.GetComponent<TweenAlpha>().PlayForward();
		
		StartCoroutine(ProcessSkippedQuestion());
	}
	
	IEnumerator ProcessSkippedQuestion()
	{
		// Reveals the correct answer with no coins, score or time change, then advances after 0.75
		// s like a correct answer.
		hasTappedOption = true;
		
		Utilities.GetComponent<TweenScale>(mainQPanel.AnswerOption[quizQuestions[curQIndex].correctAnswer].ansOptGO, true).PlayForward();
		
		mainQPanel.AnswerOption[quizQuestions[curQIndex].correctAnswer].ansOptGO.GetComponent<UISprite>().color = colorRight;
		mainQPanel.AnswerOption[quizQuestions[curQIndex].correctAnswer].ansOptGO.GetComponent<UIButton>().defaultColor = colorRight;
		
		float randomHappy = Random.value;
		if(randomHappy < 0.33f) 
		{
			_seedling.PlayAnimation(SeedlingAnimation.Happy, 0);
		} 
		else if(randomHappy < 0.66f) 
		{
			_seedling.PlayAnimation(SeedlingAnimation.Happy1, 0);
		} 
		else 
		{
			_seedling.PlayAnimation(SeedlingAnimation.Happy2, 0);
		}
		
		AudioSource.PlayClipAtPoint(sfxRight, Vector3.zero);
		
		yield return new WaitForSeconds(0.75f);
		
		HideCurrentAndShowNextQuestion();
		
		yield return null;
	}
	
	public void GiveHintForQuestion()
	{
		buttonHint.GetComponent<UIButton>().enabled = false;
		buttonHint.GetComponent<TweenScale>().PlayForward();
		buttonHint.GetComponent<TweenAlpha>().PlayForward();
		
		int randomAns1 = Random.Range (0, 4);
		int randomAns2 = Random.Range (0, 4);
		
		// Redraws each pick until it is wrong, and the second also until it differs from the
		// first; three wrong options exist, so two distinct ones are always reached, e.g. correct
		// 2 with picks 0 and 3.
		while(randomAns1 == quizQuestions[curQIndex].correctAnswer)
		{
			randomAns1 = Random.Range (0, 4);
		}
		
		while(randomAns2 == quizQuestions[curQIndex].correctAnswer || randomAns2 == randomAns1)
		{
			randomAns2 = Random.Range (0, 4);
		}
		
		mainQPanel.AnswerOption[randomAns1].ansOptGO.GetComponent<UISprite>().color = colorWrong;
		mainQPanel.AnswerOption[randomAns1].ansOptGO.GetComponent<UIButton>().defaultColor = colorWrong;
		mainQPanel.AnswerOption[randomAns1].ansOptGO.GetComponent<UIButton>().isEnabled = false;
		
		mainQPanel.AnswerOption[randomAns2].ansOptGO.GetComponent<UISprite>().color = colorWrong;
		mainQPanel.AnswerOption[randomAns2].ansOptGO.GetComponent<UIButton>().defaultColor = colorWrong;
		mainQPanel.AnswerOption[randomAns2].ansOptGO.GetComponent<UIButton>().isEnabled = false;
	}
	
	#endregion
	
	protected override float GetTimeScale()
	{
		// The timer speeds up as play goes on, following _timeAccelerationCurve.
		return _timeAccelerationCurve.Evaluate(_gameTimeElapsed);
	}
}
