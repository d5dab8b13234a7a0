using UnityEngine;
using System.Collections.Generic;

/// This class holds all of the ticker entries and provides functions
/// for retrieving the entries in numerical order for displaying on the 
/// tickerTape. The functions will retrieve the next entry continuously.

public class TickerData : MonoBehaviour {
	
	private List<string> m_tickerData; // <-- the actual ticker entries
	private int currentEntry; // <--  retains the current entry for rotation through the entries
	
	public float m_speed;
	public float m_delay;
	
	public float Speed{
		get{ return m_speed;}
		set{ m_speed = value;}
	}
	
	public float Delay{
		get{ return m_delay;}
		set{ m_delay = value;}
	}
	
	// Use this for initialization
	void Start () {
		// Clear on a brand-new list has no effect; entries exist only after AddTickerEntry.
		m_tickerData = new List<string>();
		m_tickerData.Clear();
		currentEntry = 0;
	}
	
	/// <summary>
	/// This removes all entries in the tickerdata list
	/// </summary>
	public void ClearAllEntries(){
		m_tickerData.Clear();
		currentEntry = 0;
	}
	
	/// <summary>
	/// This function adds an entry to the tickerdata list
	/// </summary>
	/// <param name='entry'>
	/// Entry.
	/// </param>
	public void AddTickerEntry(string entry){
		m_tickerData.Add(entry);
	}
	
	/// <summary>
	/// retrives an entry from the tickerdata list
	/// </summary>
	/// <returns>
	/// The ticker entry.
	/// </returns>
	public string GetTickerEntry(){
		if(m_tickerData.Count > 0){
			// Index moves before reading, so after a reset the first call returns entry 1, not 0;
			// with one entry it always returns that entry.
			currentEntry = (currentEntry +1) % m_tickerData.Count;
			return m_tickerData[currentEntry];
		}else{
			// A single space, not empty, so a label bound to it still has content and a width.
			return " ";
		}
	}
}
