/*
 * Fades the UISprite on this object from its current color to a target color over a set time,
 * stepping by scaled time or TimeManager.realDeltaTime. Every color change goes through
 * SetImmediately, which disables the sprite at zero alpha and enables it above zero. Awake starts
 * the sprite transparent black and disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class WidgetFade : MonoBehaviour
{
	private Color _targetColor = Color.black;						// color to fade towards
	private Color _startColor = Color.black;						// color at start of fade
	private bool _isFading = false;										// whether object is currently being faded from current to target color
	private float _time = 0.0f;											// total time it takes to fade
	private bool _useRealTime = false;
	private UISprite _fadeSprite = null;

	// Property that handles Finding the object to fade
	private UISprite fadeSprite
	{
		get
		{
			if (_fadeSprite == null)
			{
				_fadeSprite = gameObject.GetComponent<UISprite>();
			}
			return _fadeSprite;
		}
	}

	public bool IsFading
	{
		get { return _isFading; }
	}
	
	public float Opacity
	{
		get { return fadeSprite.color.a; }
	}

	public void Begin(float inTargetOpacity, float inTime, bool inUseRealTime = false)
	{
		if (gameObject.activeSelf == false)
		{
			gameObject.SetActive(true);
		}
		
		Color c = fadeSprite.color;
		c.a = inTargetOpacity;
		Begin( c, inTime, inUseRealTime );
	}
		
	public void Begin(Color inTargetColor, float inTime, bool inUseRealTime = false)
	{
		if( gameObject.activeSelf == false )
		{
			gameObject.SetActive( true );
		}

		// The fade starts from whatever color the sprite shows now, and StopAllCoroutines ends any
		// running fade, so a new fade takes over mid-way without a jump.
		_startColor = fadeSprite.color;
		_targetColor = inTargetColor;
		_time = inTime;
		_useRealTime = inUseRealTime;
		
		StopAllCoroutines();
		StartCoroutine( Fade_Coroutine() );
	}

	public void SetImmediately( float opacity )
	{
		Color c = fadeSprite.color;
		c.a = opacity;
		SetImmediately( c );
	}

	public void SetImmediately(Color color)
	{
		fadeSprite.color = color;
		if (color.a <= 0f &&
		    fadeSprite.enabled == true)
		{
			fadeSprite.enabled = false;
		}
		else if (color.a > 0f &&
		         fadeSprite.enabled == false)
		{
			fadeSprite.enabled = true;
		}
	}
	
	public static void HideAll()
	{
		// FindObjectsOfType returns only active instances, so inactive fades keep their color.
		WidgetFade[] allWidgetFades = UnityEngine.Object.FindObjectsOfType( typeof( WidgetFade ) ) as WidgetFade[];
		foreach( WidgetFade currFade in allWidgetFades )
		{
			currFade.SetImmediately( 0.0f );
		}
	}

	private void Awake()
	{
		SetImmediately( new Color( 0,0,0, 0 ) );
		_startColor = fadeSprite.color;
	}

	private IEnumerator Fade_Coroutine()
	{
		_isFading = fadeSprite.enabled = true;

		float t = 0.0f;
		// Each frame sets the lerped color and then advances t, so the shown color trails elapsed
		// time by one frame, and t equal to _time still gets a pass.
		while( t <= _time )
		{
			float pct = Mathf.Clamp01( t / _time );
			Color newColor = Color.Lerp( _startColor, _targetColor, pct );
			SetImmediately( newColor );
			
			t += _useRealTime ? TimeManager.realDeltaTime : Time.deltaTime;
			
			yield return null;
		}
		
		// Enforce the exact target by setting the final value
		SetImmediately( _targetColor );
		_isFading = false;
	}
}
