/*
 * Cycles its label through "Loading.", "Loading.." and "Loading..." every 0.2 seconds, repeating
 * endlessly from Start.
 */
using UnityEngine;
using System.Collections;
 
public class LoadAnimationController : MonoBehaviour
{
    private UILabel label;
    private int timer;
    private int count;
    private int num = 1;
    private bool go = true;
 
    void Start ()
    {
        label = gameObject.GetComponent<UILabel>();
 
        StartCoroutine(UpdateText());
    }
 
    IEnumerator UpdateText()
    {
        while(true)
        {
            label.text = "Loading";
 
            // count runs 1, 2, 3 and wraps to 0 after the three-dot frame, so one full cycle takes
            // 0.6 seconds.
            count++;
 
            if(count == 1)
            {
                label.text += ".";
            }
            else if(count == 2)
            {
                label.text += "..";
            }
            else if(count == 3)
            {
                label.text += "...";
                count = 0;
            }
 
            yield return new WaitForSeconds(0.2f);
        }
    }
}
