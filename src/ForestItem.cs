/*
 * Serializable record for one forest: identity, display text, fundraising goal and progress,
 * sponsor links, and flags that decide whether and how it is listed.
 */
using UnityEngine;

[System.Serializable]
public class ForestItem {
	public int forestID;
	public string forestName;
	public string location;
	public int goal;
	public int progress;
	public int sponsorID;
	public string description;
	public bool complete;
	public bool hidden;
	public bool featured;
	public bool communityEvent;
	public string sponsorIntroURL;
	public string sponsorOutroURL;
    /// <summary>
    /// Stays at zero unless it is set elsewhere.
    /// </summary>
    public Vector2 completedMapCoords = Vector2.zero;
}
