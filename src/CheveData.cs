/// <summary>
/// Plain holder for an integer value, a reward and a completion flag.
/// </summary>
public class CheveData {
	public int value;
	public int reward;
	public bool complete;
}
