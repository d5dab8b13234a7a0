/*
 * When the ball enters the DeadZone trigger, it calls ShakeDie, SetBall and TakeTime, in that
 * order, on the GameController's PineballController.
 */
using UnityEngine;

public class PineballBallController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider other){
        if(other.gameObject.name == "DeadZone"){
            GameObject.Find("GameController").GetComponent<PineballController>().ShakeDie();
            GameObject.Find("GameController").GetComponent<PineballController>().SetBall();
            GameObject.Find("GameController").GetComponent<PineballController>().TakeTime();
        }
    }
}
