/*
 * Shows versionAndroid from the Z3Manager on the Z3Connector object, prefixed with Android-, on a
 * label.
 */
using UnityEngine;

public class CoregameBuildLabeller : MonoBehaviour 
{
	public UILabel _myLabel;
	
	
	void Awake () 
	{
		string label = "Android- " + GameObject.Find("Z3Connector").GetComponent<Z3Manager>().versionAndroid;
		_myLabel.text = label;
	}
}
