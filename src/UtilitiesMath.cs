/*
 * Stateless math helpers for gameplay code: random signs and directions, rounding to integer
 * multiples, integer powers and powers of two, 2D slope angles and rotation, Penner-style easing
 * curves, Bounds and Vector extension methods, tolerant float comparison, Vector3 text parsing and
 * linear range mapping. Most methods stand alone; a few delegate, such as RandomPoint drawing on
 * randomValueIncludeNegation and RotatePointAroundPoint on AngleOfSlopeBetween.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Globalization;
using System.Collections.Generic;       //List<T> namespace

public static class UtilitiesMath
{
	public static float randomValueIncludeNegation
	{
		get
		{
			// Random.value in [0,1] times a random sign, so the result lies in [-1,1].
			return ( UnityEngine.Random.value * randomSign );
		}
	}

	public static float randomSign
	{
		get
		{
			// The integer Range excludes its upper bound, so it yields 0 or 1, one per sign.
			return ( ( UnityEngine.Random.Range( 0, 2 ) == 0 ) ? -1.0f : 1.0f );
		}
	}

	public static Vector2 randomOnUnitCircle
	{
		get
		{
			float radians = UnityEngine.Random.Range( 0.0f, ( Mathf.PI * 2.0f ) );
			return new Vector2( Mathf.Cos( radians ), Mathf.Sin( radians ) );
		}
	}

	/// <summary>
	/// Subtracts the remainder: 17 with 5 gives 15. C# % keeps the dividend's sign, so -17 gives
	/// -15.
	/// </summary>
	public static int RoundDownToMultiple( int val, int multiple )
	{
		return val - ( val % multiple );
	}

	public static float RoundDownToMultiple( float val, int multiple )
	{
		// The float is truncated toward zero first, so 17.9 with 5 gives 15.
		int intVal = (int) val;
		return  intVal - ( intVal % multiple );
	}

	public static float RoundUpToMultiple( float val, int multiple )
	{
		int intVal = (int) val;
		// A whole value already on a multiple is kept: 15.0 with 5 gives 15, while 15.2 or 17 give
		// 20.
		return ( val == intVal && ( intVal % multiple ) == 0 ) ? intVal : intVal - ( intVal % multiple ) + multiple;
	}

	public static float RoundToMultiple( float val, int multiple )
	{
		int intVal = (int) val;
		int remainder = intVal % multiple;
		// multiple / 2 is integer division, so with 5 the cutoff remainder is 2: 17 gives 20, 16
		// gives 15. Any fraction is dropped first.
		return intVal - ( remainder ) + ( remainder >= ( multiple / 2 ) ? multiple : 0 );
	}

	public static float RoundInSignDirToMultiple( float val, int multiple, float sign )
	{
		if( sign <= 0.0f )
			return RoundDownToMultiple( val, multiple );
		else
			return RoundUpToMultiple( val, multiple );
	}

	public static int OrderOfMagnitude( int val )
	{
		int order = 0;
		// Counts decimal digits: 345 gives 3, while 0 and any negative give 0.
		while( val > 0 )
		{
			++order;
			val /= 10;
		}
		return order;
	}

	public static int IntPow( int x, uint pow )
	{
		int ret = 1;
		// Exponentiation by squaring over the bits of pow: for 3^5 (binary 101), ret takes 3 and
		// then 81, giving 243.
		while( pow != 0 )
		{
			if( ( pow & 1 ) == 1 )
				ret *= x;
			x *= x;
			pow >>= 1;
		}
		return ret;
	}

	public static uint NextLargestPowerOfTwo( uint x )
	{
		// Decrementing first keeps exact powers: 8 becomes 7, the shifts fill every lower bit, and
		// adding one gives 8 again; 5 goes to 4, 7, then 8. Zero wraps to all ones and returns 0.
		x--;
		x |= x >> 1;
		x |= x >> 2;
		x |= x >> 4;
		x |= x >> 8;
		x |= x >> 16;
		x++;
		return x;
	}
	
	public static int NextLargestPowerOfTwo( int x )
	{
		return (int)NextLargestPowerOfTwo( (uint)x );
	}

	public static float AngleOfSlopeBetween( Vector2 pos1, Vector2 pos2 )
	{
		// Vector2.Angle is unsigned, 0 to 180; when pos2 is below pos1 it becomes 360 minus that,
		// giving 0 to 360 counterclockwise from +x. A point straight below gives 270.
		bool negative = pos2.y < pos1.y;
		float angle = Vector2.Angle( pos2 - pos1, Vector2.right );

		if( negative ) 
			angle = 360f - angle;

		return angle;
	}
	
	public static float AngleOfSlope( Vector2 v )
	{
		return AngleOfSlopeBetween( Vector2.zero, v );
	}
	
	public static int Sign( int number )
	{
		// Zero counts as positive and returns 1.
		return ( number >= 0 ) ? 1 : -1;
	}

	public static int SlowNegSafeMod( int number, int radix )
	{
		// The result lands in [0, |radix|): -7 with 3 steps through -4, -1, 2. A zero radix
		// returns 0. Each loop step moves by one radix.
		if( radix < 0 )
			radix = Mathf.Abs( radix );

		if( radix == 0 )
			return 0;

		while( number >= radix )
			number -= radix;

		while( number < 0 )
			number += radix;

		return number;
	}
	
	//// Penner-style easing
	public static float LerpUnclamped( this float zeroValue, float oneValue, float t )
	{
		// t is not clamped, so values outside 0..1 extrapolate past the ends.
		return ( ( ( oneValue - zeroValue ) * t ) + zeroValue );
	}

	public static float QuadEaseOut( float tPct )
	{
		tPct = Mathf.Clamp01( tPct );
		// Equals 2t minus t squared: 0.5 gives 0.75.
		return ( -1.0f * tPct * ( tPct - 2 ) );
	}

	public static float QuadEaseIn( float tPct )
	{
		tPct = Mathf.Clamp01( tPct );
		return ( tPct * tPct );
	}
	
	public static double QuadEaseIn( double t, double b, double c, double d )
	{
		// Penner order: t elapsed time, b start, c total change, d duration; t is divided by d
		// before squaring.
		return c * ( t /= d ) * t + b;
	}

	// t pct is clamped of course
	public static float ExpoEaseOut( float tPct )
	{
		tPct = Mathf.Clamp01( tPct );
		// The formula alone gives 1 minus 2^-10 at t = 1, so 1 is returned exactly there.
		return ( tPct >= 1.0f ? 1.0f : ( ( -Mathf.Pow( 2, -10.0f * tPct ) ) + 1.0f ) );
	}
	
	public static float ExpoEaseIn( float tPct )
	{
		tPct = Mathf.Clamp01( tPct );
		return ( tPct >= 1.0f ? 1.0f : ( Mathf.Pow( 2, 10.0f * ( tPct - 1.0f ) ) ) );
	}

	public static float ExpoEaseInOut( float tPct )
	{
		if( tPct <= 0.0f )
			return 0.0f;
		if( tPct >= 1.0f )
			return 1.0f;

		// Two mirrored exponential halves that meet at 0.5; inputs outside 0..1 are pinned by the
		// checks above.
		if( tPct < 0.5f )
			return 0.5f * Mathf.Pow( 2, 10.0f * ( ( 2.0f * tPct ) - 1.0f ) );
		
		return 0.5f * ( -Mathf.Pow( 2, ( -10.0f * ( ( 2.0f * tPct ) - 1.0f ) ) ) + 2.0f );
	}

	public static float SmoothStep( float tPct )
	{
		return Mathf.SmoothStep( 0.0f, 1.0f, tPct );
	}

	public static Vector3 EaseOutBounce( float time, Vector3 startValue, Vector3 endValue, float duration )
	{
		return new Vector3(
			EaseOutBounce( time, startValue.x, endValue.x, duration ),
			EaseOutBounce( time, startValue.y, endValue.y, duration ),
			EaseOutBounce( time, startValue.z, endValue.z, duration )
		);
	}
	
	public static Vector3 EaseInOutBackElastic( float time, Vector3 startValue, Vector3 endValue, float duration )
	{
		return new Vector3(
			EaseInOutBackElastic( time, startValue.x, endValue.x, duration ),
			EaseInOutBackElastic( time, startValue.y, endValue.y, duration ),
			EaseInOutBackElastic( time, startValue.z, endValue.z, duration )
		);
	}

	/// <summary>
	/// The pct overloads clamp to 0..1 with duration 1; the time overloads pass time and duration
	/// through unclamped.
	/// </summary>
	public static float EaseOutBounce( float startValue, float endValue, float pct )
	{
		pct = Mathf.Clamp01( pct );
		return EaseOutBounce_Penner( pct, startValue, endValue - startValue, 1.0f );
	}

	public static float EaseOutBounce( float time, float startValue, float endValue, float duration )
	{
		return EaseOutBounce_Penner( time, startValue, endValue - startValue, duration );
	}
	
	public static float EaseInOutBackElastic( float startValue, float endValue, float pct )
	{
		pct = Mathf.Clamp01( pct );
		return EaseInOutBackElastic_Penner( pct, startValue, endValue - startValue, 1.0f );
	}
	
	public static float EaseInOutBackElastic( float time, float startValue, float endValue, float duration )
	{
		return EaseInOutBackElastic_Penner( time, startValue, endValue - startValue, duration );
	}

	// Penner style easing
	private static float EaseOutBounce_Penner( float t, float b, float c, float d )
	{
		// t is normalized by d, then one of four parabolic pieces, chosen by t, is scaled by the
		// change c and offset by the start b.
		if ((t /= d) < (1/2.75))
		{
			return c * (7.5625f * t * t) + b;
		}
		else if (t < (2/2.75))
		{
			return c * (7.5625f * (t -= (1.5f/2.75f)) * t + .75f) + b;
		}
		else if (t < (2.5/2.75))
		{
			return c * (7.5625f * (t -= (2.25f/2.75f)) * t + .9375f) + b;
		}
		else
		{
			return c * (7.5625f * (t -= (2.625f/2.75f)) * t + .984375f) + b;
		}
	}

	private static float EaseInOutBackElastic_Penner( float t, float b, float c, float d )
	{
		float defaultOvershootAmount = 1.70158f;
		return EaseInOutBackElastic_Penner( t, b, c, d, defaultOvershootAmount );
	}

	private static float EaseInOutBackElastic_Penner(float t, float b, float c, float d, float s)
	{
		// Half the duration normalizes t to 0..2: below 1 is the first half, otherwise t is
		// shifted down by 2. Both branches scale s by 1.525 first.
		if ((t /= d/2) < 1.0f) 
		{
	        return c/2*(t*t*(((s*=(1.525f))+1.0f)*t - s)) + b;
		}
		return c/2*((t-=2.0f)*t*(((s*=(1.525f))+1.0f)*t + s) + 2.0f) + b;
	}

	public static Vector3 RandomPoint( this Bounds bounds )
	{
		// Each axis is drawn on its own within center ± extents, so the point can fall anywhere
		// inside the box.
		return new Vector3(
			bounds.center.x + ( randomValueIncludeNegation * bounds.extents.x ),
			bounds.center.y + ( randomValueIncludeNegation * bounds.extents.y ),
			bounds.center.z + ( randomValueIncludeNegation * bounds.extents.z )
		);
	}

	/// <summary>
	/// These edge and corner helpers all keep the center's z.
	/// </summary>
	public static Vector3 TopCenter( this Bounds b )
	{
		return new Vector3( b.center.x, b.max.y, b.center.z );
	}
	
	public static Vector3 TopRight( this Bounds b )
	{
		return new Vector3( b.max.x, b.max.y, b.center.z );
	}
	
	public static Vector3 Right( this Bounds b )
	{
		return new Vector3( b.max.x, b.center.y, b.center.z );
	}
	
	public static Vector3 BottomRight( this Bounds b )
	{
		return new Vector3( b.max.x, b.min.y, b.center.z );
	}
	
	public static Vector3 BottomCenter( this Bounds b )
	{
		return new Vector3( b.center.x, b.min.y, b.center.z );
	}
	
	public static Vector3 BottomLeft( this Bounds b )
	{
		return new Vector3( b.min.x, b.min.y, b.center.z );
	}
	
	public static Vector3 Left( this Bounds b )
	{
		return new Vector3( b.min.x, b.center.y, b.center.z );
	}
	
	public static Vector3 TopLeft( this Bounds b )
	{
		return new Vector3( b.min.x, b.max.y, b.center.z );
	}
	
	public static Vector3 Orthogonal( this Vector3 v )
	{
		// A quarter turn clockwise in x,y: (1,0) becomes (0,-1), and z is unchanged.
		return new Vector3( v.y, -v.x, v.z );
	}
	
	public static Vector2 Orthogonal( this Vector2 v )
	{
		return new Vector2( v.y, -v.x );
	}

	public static Vector2 Scaled( this Vector2 v, Vector2 scales )
	{
		// Vector2 is a struct, so Scale works on the copy and v stays as it was.
		Vector2 ret = v;
		ret.Scale( scales );
		return ret;
	}

	public static Vector3 Scaled( this Vector3 v, Vector3 scales )
	{
		Vector3 ret = v;
		ret.Scale( scales );
		return ret;
	}
	
	public static Vector3 Scaled( this Vector3 v, float xScale, float yScale, float zScale )
	{
		Vector3 scales = new Vector3( xScale, yScale, zScale );
		return v.Scaled( scales );
	}

	public static float LargestAbsComponent( this Vector3 v )
	{
		float x = Mathf.Abs( v.x );
		float y = Mathf.Abs( v.y );
		float z = Mathf.Abs( v.z );
		return Mathf.Max( z, Mathf.Max( x, y ) );
	}

	public static Vector3 Abs( this Vector3 v )
	{
		return new Vector3( Mathf.Abs( v.x ), Mathf.Abs( v.y ), Mathf.Abs( v.z ) );
	}

	public static Vector2 ToVector2( this Vector3 v )
	{
		return new Vector2( v.x, v.y );
	}

	public static Vector2 RotatePointAroundPoint( Vector2 point, Vector2 origin, float degrees )
	{
		// Reads the point as an angle and distance from origin, adds degrees counterclockwise and
		// rebuilds it; a point on the origin stays there.
		float currentAngle = AngleOfSlopeBetween( origin, point );
		float distanceFromOrigin = ( point - origin ).magnitude;
		float newAngle = currentAngle + degrees;
		float newAngleRadians = newAngle * Mathf.Deg2Rad;
		float x = Mathf.Cos( newAngleRadians );
		float y = Mathf.Sin( newAngleRadians );
		Vector2 v = new Vector2( x, y ) * distanceFromOrigin;
		return origin + v;
	}

	public static Vector2 GetUnitVectorAtAngle( float degrees )
    {
		return new Vector2( Mathf.Cos( degrees * Mathf.Deg2Rad ), Mathf.Sin( degrees * Mathf.Deg2Rad ) );
    }

	public static bool Approximately( float a, float b )
	{
		return Approximately( a, b, Mathf.Epsilon );
	}

	public static bool Approximately( float a, float b, float epsilon )
	{
		// An inclusive window b ± epsilon; the two-argument form uses Mathf.Epsilon, so values
		// must be almost equal.
		if( ( a >= ( b - epsilon ) ) && ( a <= ( b + epsilon ) ) )
			return true;

		return false;
	}

    public static bool ApproximatelyOrGreaterThan( float a, float b, float epsilon)
    {
        if (a >= b)
            return true;

        if ((a >= (b - epsilon)) && (a <= (b + epsilon)))
            return true;

        return false;
    }

    // Format of Vector.ToString() output is assumed. '(-0.12, -2.03, -0.17)'
    public static Vector3? TryParseVector( string inString )
    {
        // After stripping, both '(1, 2, 3)' and 'Vector3(1, 2, 3);' leave three comma-separated
        // parts; any other count returns null.
        inString = inString.Replace( ")", string.Empty );
        inString = inString.Replace( "(", string.Empty );
        inString = inString.Replace( ";", string.Empty );
        inString = inString.Replace( "Vector3", string.Empty );
        string[] split = inString.Split( ',' );
        if( split.Length != 3 )
            return (Vector3?)null;
        
        Vector3 ret = Vector3.zero;
        int compIndex = 0;
        float parsedFloat;
        foreach( string s in split )
        {
            // Parsed with the invariant culture's number format.
            if( float.TryParse( s, NumberStyles.Float, CultureInfo.InvariantCulture, out parsedFloat ) )
            {
                // Any part that fails to parse returns null at once, so x, y and z fill in order.
                switch( compIndex++ )
                {
                    case 0:
                        ret.x = parsedFloat;
                        break;
                    case 1:
                        ret.y = parsedFloat;
                        break;
                    case 2:
                        ret.z = parsedFloat;
                        break;
                }
            }
            else
            {
                return (Vector3?)null;
            }
        }

        return ret;
    }

    public static Vector2 Normalize( this Vector2 vector, float scale )
    {
        return ( vector.normalized * scale );
    }

    public static float Map( float value, float inMin, float inMax, float outMin, float outMax, bool clamp )
{
        // A zero-width input range would divide by zero, so value is returned unmapped.
        if( Mathf.Abs( inMin - inMax ) < float.Epsilon)
        {
            Debug.LogWarning( "Map: avoiding possible divide by zero, inMin, InMax: " + inMin.ToString() + ", " + inMax.ToString() );
            return value;
        }

        if( clamp ) 
            value = Mathf.Clamp( value, inMin, inMax );

        // Linear map: 5 in 0..10 onto 100..0 gives 50.
        float retVal = ((value-inMin) / (inMax-inMin)) * (outMax-outMin) + outMin;

        if( clamp )
        {
            // The output clamp follows whichever end is smaller, so a reversed output range is
            // also held inside.
            if( outMax < outMin )
            {
                if( retVal < outMax )
                    retVal = outMax;
                else if( retVal > outMin )
                    retVal = outMin;
            }
            else
            {
                if( retVal > outMax )
                    retVal = outMax;
                else if( retVal < outMin )
                    retVal = outMin;
            }
        }
        return retVal;
    }
}
