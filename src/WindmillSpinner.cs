/*
 * Fades between a sharp and a blurred spinner sprite and bends the whoosh pitch by angular speed,
 * with 500 degrees per second counted as full speed.
 */
using UnityEngine;

public class WindmillSpinner : MonoBehaviour
{
	public AudioSource sfx_whoosh;
	[SerializeField] SpriteRenderer _spriteRenderer;
	[SerializeField] SpriteRenderer _fastSpriteRenderer;
	[SerializeField] AnimationCurve _blurredAlphaXSpeedPct = new AnimationCurve(new UnityEngine.Keyframe(0, 0), new UnityEngine.Keyframe(1, 1));
	[SerializeField] AnimationCurve _unblurredAlphaXSpeedFactor = new AnimationCurve(new UnityEngine.Keyframe(0, 0), new UnityEngine.Keyframe(1, 1));
	
	private void Update()
	{
		float currentSpeedPct = Mathf.Abs(GetComponent<Rigidbody2D>().angularVelocity) / 500f;
		// Pitch runs from 0.5 at rest to 2.0 at or above full speed; 250 degrees per second gives
		// a speed fraction of 0.5 and a pitch of 1.25.
		sfx_whoosh.pitch = Mathf.Clamp01(currentSpeedPct) * 1.5f + 0.5f;
		if (currentSpeedPct <= 0)
		{
			sfx_whoosh.Stop();
		}
		float alphaAmount = _blurredAlphaXSpeedPct.Evaluate(Mathf.Clamp01(currentSpeedPct));
		_fastSpriteRenderer.color = new Color(1, 1, 1, alphaAmount);

		// Unlike the blurred alpha, this curve gets the unclamped speed, so speeds above 500 read
		// the curve past 1.
		float unblurredAlpha = _unblurredAlphaXSpeedFactor.Evaluate(currentSpeedPct);
		_spriteRenderer.color = new Color(1, 1, 1, unblurredAlpha);
	}

}
