/*
 * Moves the object by speed each frame in local space. Once it passes cutoffX in its direction of
 * travel, it is placed one width beyond its next partner.
 */
using UnityEngine;

public class Scroller : MonoBehaviour {

    public Vector3 speed;
    public Scroller next;

    public float cutoffX;

    public float pushIntoLeft;

    private bool _paused;

    void Update()
    {
        if(_paused)
        {
            return;
        }

        if(speed.x <= 0.0f && transform.position.x < cutoffX || speed.x > 0.0f && transform.position.x > cutoffX )
        {
            if(GetComponent<Renderer>() != null)
            {
                // Width comes from renderer bounds, or for a UIWidget its width times x scale.
                // pushIntoLeft adds further distance in the same direction, so width 10 and push
                // 0.1 while moving left land it 10.1 right of next.
                transform.position = next.transform.position + (speed.x <= 0.0f ? Vector3.right : Vector3.left) * GetComponent<Renderer>().bounds.size.x - (speed.x <= 0.0f ? Vector3.left : Vector3.right) * pushIntoLeft;
            }
            else if(GetComponent<UIWidget>() != null)
            {
                transform.position = next.transform.position + (speed.x <= 0.0f ? Vector3.right : Vector3.left) * ((GetComponent<UIWidget>().width * transform.localScale.x)) - (speed.x <= 0.0f ? Vector3.left : Vector3.right) * pushIntoLeft;
            }

        }
        

        transform.Translate( speed * Time.deltaTime );
    }

    void Pause()
    {
        _paused = true;
    }
    
    void UnPause()
    {
        _paused = false;
    }
}
