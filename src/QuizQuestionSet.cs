/*
 * Holds one question, its option texts, and the index of the correct option, with -1 meaning none
 * set.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class QuizQuestionSet {

	public string question;
	public List<string> option;
	public int correctAnswer;
	
	public QuizQuestionSet()
	{
		question = string.Empty;
		option = new List<string>();
		option.Clear();
		correctAnswer = -1;
	}
	
	public QuizQuestionSet(string inQ, List<string> inOpts, int inAns)
	{
		question = inQ;
		option = inOpts;
		correctAnswer = inAns;
	}
	
	/// <summary>
	/// Saves the correct text before shuffling inOpts in place and then finds its new index; e.g.
	/// [A,B,C,D] with 1 becomes [D,A,B,C] with 2. With duplicate texts, the first match wins.
	/// </summary>
	public static QuizQuestionSet ReturnShuffledSet(string inQ, List<string> inOpts, int inAns)
	{
		QuizQuestionSet tmpQSet = new QuizQuestionSet();
		tmpQSet.question = inQ;
		string tmpCorrectAns = inOpts[inAns];
		
		inOpts.TS_Shuffle();
		tmpQSet.option = inOpts;
		tmpQSet.correctAnswer = inOpts.IndexOf(tmpCorrectAns);
		
		return tmpQSet;
	}
}
