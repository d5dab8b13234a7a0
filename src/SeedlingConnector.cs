/*
 * Animates one seedling: it drops to a target at a fixed speed with a spring bounce on landing,
 * pulses for hints, and plays a disappear sequence. That sequence optionally shrinks the sprite,
 * takes a new color, rerolls coins with the controller's chance, jumps to a respawn point and
 * falls to its cell.
 */
using UnityEngine;
using System.Collections;

public class SeedlingConnector : SeedlingBase
{
	public ConnectTwoController _controller;

    [SerializeField] AnimationCurve _pulseScale;
    /// <summary>
    /// FormerlySerializedAs keeps curve data saved under the old field name _disappearScale.
    /// </summary>
    [SerializeField, UnityEngine.Serialization.FormerlySerializedAs("_disappearScale")] AnimationCurve _disappearScaleFast;
    [SerializeField] AnimationCurve _disappearScaleSlow;

    [SerializeField] float _dropSpeed = 15;
    [SerializeField] float _bounceScale = .5f;

    protected override void Start()
    {
        base.Start();
    }

    public void DropToPosition(Vector2 inPosition)
    {
        StartCoroutine(DropToPosition_Coroutine(inPosition));
    }

    IEnumerator DropToPosition_Coroutine(Vector2 inPosition)
    {
        InterpolateToPositionWithSpeed(InterpolationTarget.Seedling, inPosition, _dropSpeed);
        // Waits for the position interpolation to end, then gives an upward spring push scaled by
        // _bounceScale.
        while (IsInterpolatingPosition())
        {
            yield return null;
        }
        SpringPush(Vector2.up * _bounceScale);
    }

    public void DoPulse()
    {
        Scale(InterpolationTarget.Sprite, _pulseScale);
    }

    public void DisappearSlowly(Vector3 inReappearPosition, Vector3 inFallToPosition, SeedlingColor inNewColor, bool inDoShrink = true)
    {
        StartCoroutine(Disappear_Coroutine(inReappearPosition, inFallToPosition, inNewColor, inDoShrink, _disappearScaleSlow));
    }

    public void DisappearQuickly(Vector3 inReappearPosition, Vector3 inFallToPosition, SeedlingColor inNewColor, bool inDoShrink = true)
    {
        StartCoroutine(Disappear_Coroutine(inReappearPosition, inFallToPosition, inNewColor, inDoShrink, _disappearScaleFast));
    }

    IEnumerator Disappear_Coroutine(Vector3 inReappearPosition, Vector3 inFallToPosition, SeedlingColor inNewColor, bool inDoShrink, AnimationCurve inScaleCurve)
    {
        if (inDoShrink)
        {
            Scale(InterpolationTarget.Sprite, inScaleCurve);
            while (IsInterpolatingScale())
            {
                yield return null;
            }
        }

        SetColor(inNewColor);
        // Needs _controller to be set, which the controller does when it creates each seedling.
        RandomizeCoins(_controller._chanceForCoin);

        transform.position = inReappearPosition;
        // Placement is instant. The sprite scale is restored so the shrunken sprite is full size
        // again before it falls.
        spriteTransform.localScale = BaseSpriteScale;

        // Yielding on the drop makes this coroutine end only when the seedling lands.
        yield return StartCoroutine(DropToPosition_Coroutine(inFallToPosition));
    }
}
