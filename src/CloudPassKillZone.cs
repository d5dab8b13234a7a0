/*
 * Ends the game through the controller when the player's collider enters this trigger.
 */
using UnityEngine;

public class CloudPassKillZone : MonoBehaviour {
    public CloudPassController manager;

    void OnTriggerEnter2D(Collider2D c) {
        if (c.gameObject.GetComponent<CloudPassPlayerController>() != null) {
            manager.PlayerDied();
        }
    }
}
