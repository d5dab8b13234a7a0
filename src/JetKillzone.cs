/*
 * Ends the jet game when a player object enters this trigger. A screenshot is taken first, but
 * only if that player is still alive.
 */
using UnityEngine;

public class JetKillzone : MonoBehaviour {

    public JetController manager;

    private JetPlayerController _controller;

    void OnTriggerEnter2D(Collider2D c)
    {
        _controller = c.gameObject.GetComponent<JetPlayerController>();

        if(_controller != null)
        {
            if(_controller.IsAlive())
            {
                StartCoroutine( manager.pManager.TakeScreenshot() );
            }

            manager.PlayerDied();
        }
    }
}
