/*
 * Makes the UILabel on this object count up from zero to a target number, either over a fixed time
 * or at a fixed rate, and play an optional sound while it counts.
 */
using System.Collections;
using UnityEngine;

//Save this as TextCountUp.cs

[RequireComponent (typeof(UILabel))]
public class TextCountUp : MonoBehaviour {

    public float timeToCount;
    public float speedToCount;
    public string prefix;
    public AudioSource sfx;
    UILabel _myLabel;

    /// <summary>
    /// The label is fetched here, so the coroutine depends on CountTo being the entry point.
    /// </summary>
    public void CountTo(int value) {
        _myLabel = GetComponent<UILabel>();
        StartCoroutine(StartCounting(value));
    }

    IEnumerator StartCounting(int value) {

        // The sound plays only for positive targets.
        if (sfx != null && value > 0) {
            sfx.Play();
        }

        float currentVal = 0;
        _myLabel.text = prefix+"0";

        // timeToCount wins if both are set. If neither is positive, both loops are skipped and the
        // label jumps straight to the final value.
        if(timeToCount > 0) {
            float time = 0;
            while (time < timeToCount) {
                yield return new WaitForEndOfFrame();
                time += Time.deltaTime;
                // For a value of 100 and timeToCount of 2, the label shows 50 after one second.
                currentVal = Mathf.Lerp(0, value, time / timeToCount);
                _myLabel.text = prefix + currentVal.ToString("0");
            }
        } else if(speedToCount > 0) {
            while (currentVal < value) {
                yield return new WaitForEndOfFrame();
                // speedToCount is in units per second and can overshoot the target on the last
                // frame.
                currentVal += speedToCount * Time.deltaTime;        
                _myLabel.text = prefix + Mathf.Floor(currentVal).ToString("0");
            }
        }

        if (sfx != null) {
            sfx.Stop();
        }

        // Always ends on the exact target, which fixes any overshoot or rounding left by the
        // loops.
        _myLabel.text = prefix + value.ToString();
    }
}
