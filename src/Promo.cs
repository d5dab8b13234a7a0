using UnityEngine;

/// <summary>
/// One entry of the promo list: the image url, its draw weight, how long it shows and where a tap leads.
/// </summary>
public class Promo {
	public string url;
	public int weight;
	public float duration;
	public string targetURL;
}
