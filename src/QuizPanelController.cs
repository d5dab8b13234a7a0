/*
 * Groups one quiz panel's question label, answer options, and slide and fade tweens.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuizPanelController : MonoBehaviour {
	
	public UILabel questionLabel;
	public List<QuizAnswer> AnswerOption;
	
	public TweenPosition _tweenPos;
	public TweenAlpha _tweenAlpha;
}
