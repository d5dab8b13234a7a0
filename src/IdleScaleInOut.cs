using UnityEngine;
using System.Collections;

// Used as on object component.
public class IdleScaleInOut : MonoBehaviour
{
	private Vector3 _baseScale;
	[SerializeField]
	private AnimationCurve _startCurve = new AnimationCurve( new Keyframe[] { new Keyframe(0f, 0f), new Keyframe(1f, 1f) } ); 
	[SerializeField]
	private AnimationCurve _loopCurve = new AnimationCurve( new Keyframe[] { new Keyframe(0f, 0.8f), new Keyframe(0.5f, 1.2f), new Keyframe(1f, 0.8f) } ); 
	
	private IEnumerator Start()
	{
		// The captured scale is the reference every curve multiplies, so it must be read before
		// the first coroutine changes the transform.
		_baseScale = transform.localScale;
		yield return StartCoroutine( Scale_Coroutine( transform, _startCurve ));
		
		while( true )
		{
			yield return StartCoroutine( Scale_Coroutine( transform, _loopCurve ));
		}
	}
	
	private IEnumerator Scale_Coroutine( Transform inScaler, AnimationCurve inScaleCurve )
	{
		float duration = Utilities.GetDuration( inScaleCurve ); 
		// Starting one frame behind means the first sample lands on t = 0, so the curve's opening
		// key is always shown.
		float t = -Time.deltaTime;
		
		while( t < duration )
		{
			// Incrementing by Time.deltatime on the 1st frame will makes it so the effect will run
			// 1 frame longer than intended and the last frame will be a default scale.
			t += Time.deltaTime;
			
			// Make sure the Animationcurve isn't sampling beyond its time duration.
			t = Mathf.Clamp( t, 0f, duration );
			inScaler.localScale = _baseScale * inScaleCurve.Evaluate( t );
			
			yield return null;
		}
	}
}
