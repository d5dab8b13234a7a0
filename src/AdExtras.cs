/*
 * Keeps two parallel lists, payout multiples and their integer weights, created empty in Awake;
 * ValidateAdRewards refills both from the built-in defaults whenever the lists are empty or differ
 * in length.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdExtras : MonoBehaviour {
	[HideInInspector] public List<float> m_miniGameAdPayoutMultiple;
	[HideInInspector] public List<int> m_miniGameAdPayoutProbability;

	private float[] payoutValues = {1.5f,2.0f,3.0f,5.0f,10.0f};
	/// <summary>
	/// Weights pair by index with payoutValues and sum to 100, so 45 goes with 1.5.
	/// </summary>
	private int[] payoutWeights = {45,30,17,6,2};

	void Awake () {
		m_miniGameAdPayoutMultiple = new List<float> ();
		m_miniGameAdPayoutMultiple.Clear ();

		m_miniGameAdPayoutProbability = new List<int> ();
		m_miniGameAdPayoutProbability.Clear ();
	}

	public void ValidateAdRewards () {
		//ensure ad package is using the desired default values
		if (m_miniGameAdPayoutMultiple.Count == 0 || m_miniGameAdPayoutMultiple.Count != m_miniGameAdPayoutProbability.Count) {
			m_miniGameAdPayoutMultiple.Clear ();
			m_miniGameAdPayoutProbability.Clear ();

			for (int i = 0; i < payoutValues.Length; i++) {
				m_miniGameAdPayoutMultiple.Add (payoutValues[i]);
				m_miniGameAdPayoutProbability.Add (payoutWeights[i]);
			}
		}
	}
}
