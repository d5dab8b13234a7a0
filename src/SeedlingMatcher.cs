/*
 * Animates a seedling on a tap-matching board: it pulses, shrinks away, and respawns by jumping to
 * a reappear point, changing colour, rerolling coins and dropping to a target. Both disappear
 * methods run one coroutine with a fast or slow curve, which then chains into the drop coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;

public class SeedlingMatcher : SeedlingBase
{
    #region Fields

    [SerializeField] AnimationCurve _pulseScale;
    [SerializeField] AnimationCurve _disappearScale;
    /// <summary>
    /// Values saved under the name "_disappearScale" load into this fast curve.
    /// </summary>
    [SerializeField] [FormerlySerializedAs("_disappearScale")]  AnimationCurve _disappearScaleFast;
    [SerializeField] AnimationCurve _disappearScaleSlow;
    [SerializeField] float _dropSpeed = 15;

    /// <summary>
    /// True only while the shrink curve is running.
    /// </summary>
    public bool disappearing;
    public MatchTapController _controller;

    #endregion Fields

    #region Methods

    protected override void Start()
    {
        base.Start ();
        SetBird();
    }

    public void DropToPosition (Vector2 inPosition, bool inWaitForDisappear)
    {
        StartCoroutine (DropToPosition_Coroutine (inPosition, inWaitForDisappear));
    }

    IEnumerator DropToPosition_Coroutine (Vector2 inPosition, bool inWaitForDisappear)
    {
        if (inWaitForDisappear)
            yield return new WaitForSeconds (_disappearScale.GetDuration());

        InterpolateToPositionWithSpeed (InterpolationTarget.Seedling, inPosition, _dropSpeed);
        while (IsInterpolatingPosition())
        {
            yield return null;
        }
        // After landing, a spring push of 0.05 downward plus a random sideways part scaled by
        // 0.02.
        SpringPush(Vector2.up * -0.05f + Vector2.right * UtilitiesMath.randomValueIncludeNegation * 0.02f);
    }

    public void DoPulse()
    {
        Scale (InterpolationTarget.Sprite, _pulseScale);
    }

    public void DisappearSlowly(Vector3 reappearPos, Vector3 fallToPos, SeedlingColor newColor, bool doShrinkFirst = true)
    {
        StartCoroutine(DisappearCoroutine(reappearPos, fallToPos, newColor, doShrinkFirst, _disappearScaleSlow));
    }

    public void DisappearQuickly (Vector3 reappearPos, Vector3 fallToPos, SeedlingColor newColor, bool doShrinkFirst = true)
    {
        StartCoroutine(DisappearCoroutine(reappearPos, fallToPos, newColor, doShrinkFirst, _disappearScaleFast));
    }

    IEnumerator DisappearCoroutine(Vector3 reappearPos, Vector3 fallToPos, SeedlingColor newColor, bool doShrinkFirst, AnimationCurve inScaleCurve)
    {
        if (doShrinkFirst)
        {
            disappearing = true;
            Scale (InterpolationTarget.Sprite, inScaleCurve);
            while (IsInterpolatingScale())
            {
                yield return null;
            }
            disappearing = false;
        }

        // Without the shrink, the seedling jumps here at once at its current scale.
        transform.position = reappearPos;
        SetColor(newColor);
        PlayAnimation (SeedlingAnimation.Idle, 0);
        // Reads the coin chance from _controller, so it must be assigned before a disappear call.
        RandomizeCoins(_controller._chanceForCoin);

        ResetScale (InterpolationTarget.Sprite);

	    // Yielding the nested coroutine makes this coroutine finish only after the drop ends.
	    yield	return StartCoroutine(DropToPosition_Coroutine((Vector2)fallToPos, true)); 
    }

    #endregion Methods
}
