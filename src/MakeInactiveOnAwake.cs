/*
 * Deactivates its own GameObject as soon as Unity calls Awake on this component.
 */
using UnityEngine;

public class MakeInactiveOnAwake : MonoBehaviour {
	void Awake () {
		this.gameObject.SetActive(false);
	}
}
