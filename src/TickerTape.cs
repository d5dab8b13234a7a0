using UnityEngine;
using System.Collections;

// This class is used to scroll floating text across the screen, usually 
// used for ticker feeds, news and info updates, etc.

public class TickerTape : MonoBehaviour {
	
	public float m_speed; // scroll speed
	public float m_timeBetweenItems; // delay between text entries
	
	private string m_text;
	private UILabel m_label;
	private Vector3 target;
	private TickerData m_tickerData;

	public enum TickerTapeState{
		NONE,
		IDLE,
		RUNNING
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	/// <summary>
	/// Must be called before RunTicker starts; otherwise m_tickerData is null when the coroutine
	/// reads Speed.
	/// </summary>
	public void SetTickerData()
	{
		m_tickerData = GameObject.Find("Z3Connector").GetComponent<TickerData>();
	}
	
	// Coroutine function that scrolls the text across the screen on repeat
	// as soon as it hits the end of the screen it will pick up another
	// entry in the ticker data and start again.
	IEnumerator RunTicker(){
		
		m_speed = m_tickerData.Speed;
		m_timeBetweenItems = m_tickerData.Delay;
		m_label = GetComponentInChildren<UILabel>();
		
		while(true){
			
			// Moves left at m_speed units per second until the label's left edge passes target.
			while(transform.localPosition.x > target.x){
				transform.Translate(new Vector3(-1 * m_speed,0,0) * Time.deltaTime );
			yield return null;
			}
		yield return new WaitForSeconds(m_timeBetweenItems);
			m_text = m_tickerData.GetTickerEntry();
			m_label.text = m_text;
			// Target is 500 units left of origin plus the label width, so the whole text scrolls
			// off before the next entry.
			target = new Vector3(-500- m_label.width, transform.localPosition.y, transform.localPosition.z);
			// Each new entry starts at x = 1000 to the right and scrolls in.
			transform.localPosition = new Vector3(1000f, transform.localPosition.y, transform.localPosition.z);
		}
	}
}
