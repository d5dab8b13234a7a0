using UnityEngine;

/// <summary>
/// Has no behaviour; it only gives a component to attach.
/// </summary>
public class BathroomController : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
