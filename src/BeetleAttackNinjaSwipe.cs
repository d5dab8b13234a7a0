/*
 * Draws a fading swipe sprite that knocks off every live beetle along its length in one sweep.
 * SetDetails scales the sprite, stores the hit sounds, prepares clear and full-alpha copies of the
 * renderer colour, and starts particles travelling from the left end to the right end. The first
 * Update casts a single ray across the whole length and relies on those stored values. Later
 * frames fade alpha in over timeFadeIn and out over timeFadeOut, then destroy the object.
 */
using UnityEngine;
using System.Collections;

public class BeetleAttackNinjaSwipe : MonoBehaviour
{
	public float				height;
	public float				timeFadeIn;
	public float				timeFadeOut;
	public float				maxAlpha;

	public SpriteRenderer		myRenderer;
	public GameObject			particles;

	private Color				_clearColor;
	private Color				_maxColor;
	private bool				_triggered;
	private AudioSource[]		_clips;
	private AudioSource			_badHit;
	/// <summary>
	/// Seconds since SetDetails reset it to 0.
	/// </summary>
	private float				_currentTime = -1;

	public void SetDetails(float length, AudioSource[] clips, AudioSource badHit)
	{
		_clips = clips;
		_badHit = badHit;
		// X scale is the swipe length; its ends sit at ±scale.x along transform.right.
		transform.localScale = new Vector3(length, height, 1);
		_currentTime = 0;
		_clearColor = new Color(myRenderer.color.r, 
								myRenderer.color.g, 
								myRenderer.color.b, 
								0f);
		_maxColor = new Color(	myRenderer.color.r, 
								myRenderer.color.g, 
								myRenderer.color.b, 
								maxAlpha);
		myRenderer.color = _clearColor;
		_triggered = false;
		StartCoroutine(MoveParticlesFromLeftToRight());
	}

	private void Update()
	{
		if(!_triggered)
		{
			// Set before casting, so the sweep happens on only one frame.
			_triggered = true;
			// The ray starts at the left end and spans 2 * scale.x, the full drawn length.
			// Non-beetle colliders are skipped.
			RaycastHit2D[] found = Physics2D.RaycastAll(transform.position + transform.right * -transform.localScale.x, transform.right, 2f * transform.localScale.x);
			foreach(RaycastHit2D current in found)
			{
				var beetleHandler = current.collider.gameObject.GetComponent<BeetleHandler>();
				if (beetleHandler != null && beetleHandler.IsAlive())
				{
					current.collider.gameObject.GetComponent<BeetleHandler>().FlickOff();
					if(current.collider.gameObject.GetComponent<BeetleHandler>().amtTime < 0f )
					{
						_badHit.Play();
					}
					else
					{
						_clips[Random.Range(0, _clips.Length)].Play(); 
					}
				}
			}
		}

		_currentTime += Time.deltaTime;
		// With timeFadeIn 0.2 and timeFadeOut 0.3, t = 0.1 gives half of maxAlpha and t = 0.35
		// gives (0.15/0.3) = 0.5 back toward clear. After t = 0.5 the object is destroyed. A frame
		// landing exactly on a boundary leaves the colour unchanged.
		if(_currentTime < timeFadeIn)
		{
			myRenderer.color = Color.Lerp( _clearColor, _maxColor, _currentTime / timeFadeIn);
		}
		else if(_currentTime > timeFadeIn && _currentTime < timeFadeIn + timeFadeOut)
		{
			myRenderer.color = Color.Lerp( _maxColor, _clearColor, (_currentTime - timeFadeIn) / timeFadeOut);
		}
		else if(_currentTime > (timeFadeIn + timeFadeOut))
		{
			Destroy(gameObject);
		}

	}

	private IEnumerator MoveParticlesFromLeftToRight()
	{
		particles.transform.position = transform.position + transform.right * -transform.localScale.x;

		float time = 0f;
		// Using 98% of the total fade time lets the particles reach the right end just before the
		// fade ends and the object is destroyed.
		float totalTime = (timeFadeIn + timeFadeOut) * .98f;

		while(time < totalTime)
		{
			particles.transform.position = Vector3.Lerp(transform.position + transform.right * -transform.localScale.x,
														transform.position + transform.right * transform.localScale.x,
														time / totalTime);
			yield return new WaitForEndOfFrame();
			// Time is added after the yield, so the first frame places the particles exactly at
			// the left end.
			time += Time.deltaTime;
		}

	}

}
