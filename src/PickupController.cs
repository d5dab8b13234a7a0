/*
 * Runs a timed coin or timer pickup. It counts down a random lifetime, starts a fade when time is
 * nearly out, and expires, or it rewards the player when the Seedling touches it. Either way, it
 * tells the PineballController to remove a pickup under its own name before destroying itself.
 */
using UnityEngine;

public class PickupController : MonoBehaviour {

    public PineballController pbController;
    public GameObject vfxTimeGrab;

    private float lifeTime;

    private int coinIncrementBase = 100;
    private int coinIncrement = 100;

    private string mode = "normal";


    // Use this for initialization
    void Start () {
        // The integer overload of Random.Range excludes its maximum, so the lifetime is a whole
        // number of seconds from 5 to 10.
        lifeTime = Random.Range(5, 11);
    }
    
    // Update is called once per frame
    void Update () {

        lifeTime -=  Time.deltaTime;

        // The mode check makes this branch run once. A 7-second lifetime turns urgent after 5.5
        // seconds.
        if(lifeTime <= 1.5f && mode == "normal" ){
            mode = "urgent";
            GetComponent<TweenAlpha>().enabled = true;
        }

        if(lifeTime < 0){
           // Objects with names other than "timer" or "coin" are destroyed without a RemovePickup
           // call.
           if(name == "timer"){
                pbController.RemovePickup("timer");
            } else if(name == "coin") {
                pbController.RemovePickup("coin");
            }

           Destroy(gameObject);
        }
    }

    void OnTriggerEnter(Collider other){
        if(other.gameObject.name == "Seedling"){
            Debug.Log("Collect coin or timer");
            if(name == "timer"){
                pbController.AddTimer(6.0f);
                pbController.IncrementScore(50);
                pbController.RemovePickup("timer");
                GameObject go = GameObject.Instantiate(vfxTimeGrab, transform.position, Quaternion.identity) as GameObject;
                // Puts the spawned effect and all its children on layer 8.
                Utilities.SetLayerRecursively(go.transform, 8);
                go.layer = 8;
                go.transform.localScale = new Vector3(0.75f, 0.75f, 1.0f);
                pbController.ShowNotification("+TIME", transform.position, null);
                pbController.Smile();
            } else if(name == "coin") {
                pbController.IncrementCoins(1, transform.localPosition, 0.7f);
                // coinIncrement starts at 100.
                pbController.IncrementScore(coinIncrement);
                pbController.RemovePickup("coin");
                pbController.Smile();
                pbController.PlayCoinSFX();
            }
            Destroy(gameObject);
        }
    }

}
