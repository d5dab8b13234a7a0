using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Component = UnityEngine.Component;
using System.IO;
using System.Linq;
using UnityEngine;
using System.Xml.Serialization;
using System.Reflection;
using System.Text.RegularExpressions;

/// <summary>
/// Extension helpers for Unity types. The GameObject and Component overloads mostly forward to the
/// Transform or Component version, so rules stated on the target hold for both.
/// </summary>
public static class Utilities
{
	public static bool IsNull (UnityEngine.Object obj)
	{
		// Unity's == on UnityEngine.Object also reports destroyed objects as null. The instance ID
		// test adds a second check.
		return obj == null || obj.GetInstanceID() == 0;
	}
	
	// this is just field-wise shallow copy, and is NOT the same as either a
	// deep clone, nor is it the same as prototype cloning. if that's really
	// what's needed, try "BinaryFormatter"-based deep cloning, or implement
	// something else more complex. this is just for copying all fields and
	// nothing else.
	public static void CloneFields(object dest,object source)
	{
		// Types must match exactly; otherwise nothing is copied. GetFields() with no flags returns
		// public fields only, so private state is left untouched and reference fields end up
		// shared.
		if(dest.GetType() != source.GetType())
			return;
		
		foreach(FieldInfo fi in dest.GetType().GetFields())
		{
			fi.SetValue(dest,fi.GetValue(source));
		}
	}
	
	#region Random UTILITY METHODS
	
	/// <summary>
	/// Shared generator for Shuffle without an explicit Random. It is public, so callers can assign
	/// a seeded instance to get a repeatable order.
	/// </summary>
	public static System.Random _shuffleRandom;
	
	/// <summary>
	/// Given two Vector2s as bounds, returns a random Vector2 between the resolved minima and maxima.
	/// </summary>
	/// <param name="min">Min.</param>
	/// <param name="max">Max.</param>
	public static Vector2 RandomVector2( Vector2 min, Vector2 max )
	{
		// maxX, minX, maxY, minY
		float maxX = max.x;
		// Each axis is ordered on its own, so min and max may be passed either way round. Example:
		// min (2,0) and max (-2,4) gives x in [-2,2] and y in [0,4].
		float minX = min.x;
		
		if ( max.x < min.x )
		{
			maxX = min.x;
			minX = max.x;
		}
		
		float maxY = max.y;
		float minY = min.y;
		
		if ( max.y < min.y )
		{
			maxY = min.y;
			minY = max.y;
		}
		
		float xDiff = maxX - minX;
		float yDiff = maxY - minY;
		
		// Random.value includes both 0 and 1, so the result can land exactly on either bound.
		float x = minX + UnityEngine.Random.value * xDiff;
		float y = minY + UnityEngine.Random.value * yDiff;
		
		return new Vector2( x, y );
	}
	
	/// <summary>
	/// Given two Vector3s as bounds, returns a random Vector3 between the resolved minima and maxima.
	/// </summary>
	/// <param name="min">Min.</param>
	/// <param name="max">Max.</param>
	public static Vector3 RandomVector3( Vector3 min, Vector3 max )
	{
		// maxX, minX, maxY, minY, maxZ, minZ
		float maxX = max.x;
		// Each axis is ordered on its own, as in RandomVector2, so bounds may be swapped per axis.
		float minX = min.x;
		
		if ( max.x < min.x )
		{
			maxX = min.x;
			minX = max.x;
		}
		
		float maxY = max.y;
		float minY = min.y;
		
		if ( max.y < min.y )
		{
			maxY = min.y;
			minY = max.y;
		}
		
		float maxZ = max.z;
		float minZ = min.z;
		
		if ( max.z < min.z )
		{
			maxZ = min.z;
			minZ = max.z;
		}
		
		float xDiff = maxX - minX;
		float yDiff = maxY - minY;
		float zDiff = maxZ - minZ;
		
		// Three separate draws, so the point is uniform over the box, not along its diagonal.
		float x = minX + UnityEngine.Random.value * xDiff;
		float y = minY + UnityEngine.Random.value * yDiff;
		float z = minZ + UnityEngine.Random.value * zDiff;
		
		return new Vector3( x, y, z );
	}
	
	/// <summary>
	/// Returns a random bool.
	/// </summary>
	/// <returns><c>true</c>, if bool was randomed, <c>false</c> otherwise.</returns>
	public static bool RandomBool()
	{
		// The integer Range excludes its upper bound, so this yields 0 or 1 with equal chance.
		return ( UnityEngine.Random.Range( 0, 2 ) == 1 );
	}
	#endregion
	
	#region 2Vector Utility
	/// <summary>
	/// Expands this rect to hold the area specified by otherRect.
	/// </summary>
	/// <returns>The original rect, expanded if needed to include the area specified by otherRect.</returns>
	/// <param name="r">The original rect.</param>
	/// <param name="otherRect">The other rect.</param>
	public static Rect ExpandToHold( this Rect r, Rect otherRect )
	{
		// Union of the two rects. Example: (0,0,10,10) and (5,-5,10,10) give min (0,-5) and max
		// (15,10), so the result is Rect(0,-5,15,15).
		float xMin = Mathf.Min( r.xMin, otherRect.xMin );
		float yMin = Mathf.Min( r.yMin, otherRect.yMin );
		float xMax = Mathf.Max( r.xMax, otherRect.xMax );
		float yMax = Mathf.Max( r.yMax, otherRect.yMax );
		return new Rect( xMin, yMin, xMax - xMin, yMax - yMin  );
	}
	
	/// <summary>
	/// Scales the texture dimensions to fit inside the passed-in bounds proportionally.
	/// </summary>
	/// <returns>The scaled dimensions to fit inside.</returns>
	/// <param name="dimensions">Dimensions.</param>
	/// <param name="inBounds">New dimensions.</param>
	public static Vector2 ScaleToFitInside( this Vector2 dimensions, Vector2 bounds )
	{
		// Aspect is width over height. Example: dimensions (200,100) in bounds (100,100) gives
		// aspect 2 > 1, so the width is pinned to 100 and the result is (100,50). Dimensions
		// (100,200) give aspect 0.5, so the height is pinned and the result is (50,100). A zero
		// height makes the aspect infinite or NaN.
		float dimAspect = dimensions.x / dimensions.y;
		float boundAspect = bounds.x / bounds.y;
		
		// we're fatter
		if ( dimAspect > boundAspect )
		{
			return new Vector2( bounds.x, bounds.x / dimAspect );
		}
		else
		{
			return new Vector2( bounds.y * dimAspect, bounds.y );
		}
	}
	
	/// <summary>
	/// Same as ScaleToFitInside but returns a Rect instead of a Vector2, with the origin being scaling result.
	/// </summary>
	/// <returns>The to fit inside.</returns>
	/// <param name="r">The red component.</param>
	/// <param name="bounds">Bounds.</param>
	public static Rect ScaleToFitInside( this Rect r, Rect bounds )
	{
		// Only the size is fitted. The origin stays at r's x and y and is not centred in bounds.
		// bounds' position is ignored.
		Vector2 sz = new Vector2( r.width, r.height );
		Vector2 boundsSz = new Vector2( bounds.width, bounds.height );
		Vector2 finalSz = ScaleToFitInside( sz, boundsSz );
		
		return new Rect( r.x, r.y, finalSz.x, finalSz.y );
	}
	#endregion
	
	#region Audio
	/// <summary>
	/// Check for available audiosource on the gameObject, unused ones are preferentially used, otherwise, create one
	/// set the clip to the passed-in AudioClip, and set the volume to loudness
	/// </summary>
	/// <param name="clip">Clip.</param>
	/// <param name="go">Go on which a looking through and spawning is going to take place.</param>
	/// <param name="volume">If set to <c>true</c> volume.</param>
	public static AudioSource PlaySoundOn( AudioClip clip, GameObject go, float volume = 1.0f )
	{
		if ( clip == null || go == null )
			return null;
		
		// there's a clip and a GO, let's do this
		AudioSource[] playAudioSources = go.GetComponents<AudioSource>();
		AudioSource asToPlay = null;
		
		// A source is reused when it is idle, or when it already holds this clip. A source busy
		// with a different clip is skipped so it is not cut off.
		for ( int i = 0; i < playAudioSources.Length; ++i )
		{
			asToPlay = playAudioSources[i];
			if ( asToPlay.isPlaying && asToPlay.clip != clip )
				continue;
			
			PlayClip( asToPlay, clip, volume );
			
			return asToPlay;
		}
		
		// A new source is added only when every existing source is busy with another clip.
		// Repeated overlapping calls can therefore keep adding sources.
		asToPlay = go.AddComponent<AudioSource>();
		
		// play on awake is on by default. That's terrible for this >_<
		asToPlay.playOnAwake = false;
		
		PlayClip( asToPlay, clip, volume );
		
		return asToPlay;
	}
	
	/// <summary>
	/// Plays the configured AudioSource with the specified clip (or stops if the source is already playing the clip.)
	/// </summary>
	/// <param name="source">AudioSource.</param>
	/// <param name="clip">Clip.</param>
	/// <param name="volume">Volume.</param>
	public static void PlayClip( this AudioSource source, AudioClip clip, float volume = 1.0f )
	{
		// The volume is set before Play, so the new volume takes effect from the first sample.
		source.volume = volume;
		
		// When the clip is already loaded, Stop followed by Play restarts it from the beginning
		// instead of letting it continue.
		if ( source.clip == clip )
		{
			source.Stop();
		}
		else
		{
			source.clip = clip;
		}
		
		source.Play();
	}
	#endregion
	
	#region Extension Utility
	/// <summary>
	/// Checks if the layer is within the layer mask.
	/// </summary>
	/// <param name="layerMask">Layer mask.</param>
	/// <param name="layer">Layer.</param>
	public static bool ContainsLayer( this LayerMask layerMask, int layer )
	{
		return ( ( (int)layerMask & ( 1 << layer ) ) > 0 );	
	}
	
	/// <summary>
	/// Checks if the object is within an array.
	/// </summary>
	/// <param name="array">Array.</param>
	/// <param name="element">Element.</param>
	public static bool Contains( this object[] array, object element )
	{
		if ( array.Length == 0 )
		{
			return false;
		}
		
		// Finds the first matching slot only. A duplicate later in the array does not change the
		// result.
		return array.IndexOf( element ) >= 0;
	}
	
	/// <summary>
	/// Returns the index of the passed in element's ORIGINAL (not copy) position within the passed-in array.
	/// </summary>
	/// <returns>The of.</returns>
	/// <param name="array">Array.</param>
	/// <param name="element">Element.</param>
	public static int IndexOf( this object[] array, object element )
	{
		if ( array == null )
			return -1;
		
		int len = array.Length;
		
		for ( int i = 0; i < len; ++i )
		{
			// object == compares references here. Two equal but distinct instances, including
			// separately boxed values, do not match.
			if ( array[i] == element )
				return i;
		}
		
		return -1;
	}
	
	/// <summary>
	/// Gets the duration of the animation curve using the final key's time as the element.
	/// </summary>
	/// <returns>The duration.</returns>
	/// <param name="curve">Curve.</param>
	public static float GetDuration( this AnimationCurve curve )
	{
		if ( curve == null || curve.length == 0 )
			return 0.0f;
		
		// The last key is taken as the end of the curve. A null or empty curve gives 0.
		return curve.keys[curve.length - 1].time;
	}
	
	/// <summary>
	/// Gets the final value of the curve.
	/// </summary>
	/// <returns>The final value.</returns>
	/// <param name="curve">Curve.</param>
	public static float GetFinalValue( this AnimationCurve curve )
	{
		if ( curve == null || curve.length == 0 )
			return 0.0f;
		
		return curve.keys[curve.length - 1].value;
	}
	
	/// <summary>
	/// Gets the first curve value.
	/// </summary>
	/// <returns>The first value.</returns>
	/// <param name="curve">Curve.</param>
	public static float GetFirstValue( this AnimationCurve curve )
	{
		if ( curve == null || curve.length == 0 )
			return 0.0f;
		
		return curve.keys[0].value;
	}
	
	/// <summary>
	/// Gets the first time value.
	/// </summary>
	/// <returns>The first time.</returns>
	/// <param name="curve">Curve.</param>
	public static float GetFirstTime( this AnimationCurve curve )
	{
		if ( curve == null || curve.length == 0 )
			return 0.0f;
		
		return curve.keys[0].time;
	}
	#endregion
	
	#region LINQ Extensions for List
	/// <summary>
	/// Shuffles the list.
	/// </summary>
	/// <param name="source">Source.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static List<T> ShuffleList<T>( this List<T> source )
	{
		return source.Shuffle().ToList();
	}
	
	/// <summary>
	/// Shuffle the specified source.
	/// </summary>
	/// <param name="source">Source.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static IEnumerable<T> Shuffle<T>( this IEnumerable<T> source )
	{
		// The generator is created on first use and reused by every later Shuffle call.
		// System.Random is not thread-safe, so these calls belong on one thread.
		if ( _shuffleRandom == null )
		{
			_shuffleRandom = new System.Random( DateTime.Now.Second );
		}
		
		return source.Shuffle( _shuffleRandom );
	}
	
	/// <summary>
	/// Return a random element from this list.
	/// </summary>
	public static T RandomElement<T> ( this IEnumerable<T> source )
	{
		// An empty or null source gives default(T), which cannot be told apart from a stored
		// default value.
		if ( source == null || source.Count() == 0 )
		{
			return default(T);
		}
		
		// The integer Range excludes its upper bound, so the index is always valid. Count() and
		// ElementAt each walk a non-list source again.
		return source.ElementAt( UnityEngine.Random.Range( 0, source.Count() ) );
	}
	
	/// <summary>
	/// Return random element from list, used to avoid removing element from list. Elements are unique.
	/// </summary>
	/// <param name="source">Source.</param>
	/// <param name="rng">Rng.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static IEnumerable<T> Shuffle<T> ( this IEnumerable<T> source, System.Random rng )
	{
		// The checks sit in this non-iterator method so they throw at the call. Inside
		// ShuffleIterator they would be delayed until the result was first enumerated.
		if ( source == null )
		{
			throw new ArgumentNullException( "source" );
		}
		if ( rng == null )
		{
			throw new ArgumentNullException( "rng" );
		}
		
		return source.ShuffleIterator( rng );
	}
	
	/// <summary>
	/// Lazy Fisher-Yates shuffle. Nothing here runs until the first MoveNext. Each enumeration
	/// copies the source again and shuffles it anew, so enumerating twice gives two different
	/// orders and picks up any changes to the source.
	/// </summary>
	private static IEnumerable<T> ShuffleIterator<T>( this IEnumerable<T> source, System.Random rng )
	{
		List<T> buffer = source.ToList();
		for ( int i = 0; i < buffer.Count; i++ )
		{
			// j is drawn from [i, Count), so every element not yet returned has the same chance of
			// coming next. With 3 items, the first pick is from slots 0..2, the second from 1..2,
			// and the last is forced.
			int j = rng.Next( i, buffer.Count );
			yield return buffer[j];
			
			// Slot i is never read again, so the picked value doesn't have to be kept. The value
			// from slot i only has to move into the freed slot j, so it stays in the part of the
			// buffer not yet returned.
			buffer[j] = buffer[i];
		}
	}
	#endregion
	
	/// <summary>
	/// Swaps elements @ elementA and @ elementB
	/// </summary>
	/// <param name="list">List.</param>
	/// <param name="elementA">Element a.</param>
	/// <param name="elementB">Element b.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static IList<T> Swap<T>( this IList<T> list, T elementA, T elementB )
	{
		// get index for each
		int indexA = list.IndexOf( elementA );
		// Only the first occurrence of each element is swapped. If either is missing the list is
		// left unchanged. Passing the same element twice also leaves it unchanged.
		int indexB = list.IndexOf( elementB );
		
		if ( indexA == -1 || indexB == -1 )
			return list;
		
		// set element into opposite positions
		list[indexA] = elementB;
		list[indexB] = elementA;
		
		return list;
	}
	
	public enum ListResizeResult
	{
		None,
		Shrank,
		Grew,
	}
	
	/// <summary>
	/// Result of a resize. elements holds the removed items when Shrank, the appended items when
	/// Grew, and null when None.
	/// </summary>
	public struct ResizeRecord<T>
	{
		public ListResizeResult result;
		public IEnumerable<T> elements;
	}
	
	/// <summary>
	/// Resizes the list to sz.
	/// if shrinking, get the elements that would be removed first for preemptive removal (event handling or leak prevention)
	/// if growing, fills the last space with copies of the default element (probably do nothing or null)
	/// </summary>
	/// <param name="list">List.</param>
	/// <param name="sz">Sz.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static ResizeRecord<T> ResizeWithDefault<T>( this List<T> list, int sz )
	{
		// Same contract as ResizeWithNew, except new slots hold default(T): null for reference
		// types, zero for value types.
		ResizeRecord<T> returnValue = new ResizeRecord<T>();
		
		int currCount = list.Count;
		
		// if shrinking the array, return the last elements in the array to be removed
		// then remove them from the passed-in list
		if ( sz < currCount )
		{
			returnValue.result = ListResizeResult.Shrank;
			returnValue.elements = list.GetRange( sz, currCount - sz );
			
			list.RemoveRange( sz, currCount - sz );
		}
		// we have to resize and copy the slots
		else if ( sz > currCount )
		{
			// Raising Capacity first means AddRange makes at most one allocation.
			if ( sz > list.Capacity )
				list.Capacity = sz;
			
			returnValue.result = ListResizeResult.Grew;
			// Enumerable.Repeat is lazy. The record's elements re-yields the same default values
			// each time it is enumerated and never refers to the list's slots.
			returnValue.elements = Enumerable.Repeat<T>( default(T), sz - currCount );
			
			list.AddRange( returnValue.elements );
		}
		// otherwise don't bother, we're the right size
		
		return returnValue;
	}
	
	/// <summary>
	/// Resizes the list to sz.
	/// if shrinking, get the elements that would be removed first for preemptive removal (event handling or leak prevention)
	/// if growing, fills the last space with new instances of the templated class
	/// </summary>
	/// <param name="list">List.</param>
	/// <param name="sz">Sz.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static ResizeRecord<T> ResizeWithNew<T>( this List<T> list, int sz ) where T : new()
	{
		// When sz equals Count the record keeps result None and elements null. A negative sz makes
		// GetRange throw before the list is touched.
		ResizeRecord<T> returnValue = new ResizeRecord<T>();
		int currCount = list.Count;
		
		// if shrinking the array, return the last elements in the array to be removed
		// then remove them from the passed-in list
		if ( sz < currCount )
		{
			returnValue.result = ListResizeResult.Shrank;
			// GetRange copies the tail before RemoveRange runs, so the caller still gets the
			// removed items. Example: 5 items shrunk to 3 returns the items that were at indices 3
			// and 4.
			returnValue.elements = list.GetRange( sz, currCount - sz );
			
			list.RemoveRange( sz, currCount - sz );
		}
		// we have to resize and copy the slots
		else if ( sz > currCount )
		{
			if ( sz > list.Capacity )
				list.Capacity = sz;
			
			int resizeNum = sz - currCount;
			
			// New items are built into their own list so the record can hand back exactly the
			// items appended. Example: 2 items grown to 5 returns the 3 new ones.
			List<T> newT = new List<T>();
			while ( newT.Count < resizeNum )
			{
				// default(T) != null holds for value types, so they get default(T). Reference
				// types get a separate new T() per slot instead of one shared null or instance.
				newT.Add( ( default(T) != null ) ? default(T) : new T() );
			}
			
			returnValue.result = ListResizeResult.Grew;
			returnValue.elements = newT;
			
			list.AddRange( newT );
		}
		// otherwise don't bother, we're the right size
		
		return returnValue;
	}
	
	#region Richtext Utility
	/// <summary>
	/// Prepend/postpend the &lt;color&gt; and &lt;/color&gt; RichText tags given the passed-in color. 
	/// </summary>
	public static string RichText( string inText, Color inColor, bool inBold )
	{
		if ( string.IsNullOrEmpty( inText ) )
		{
			return inText;
		}
		
		// Bold wraps outside the color tag: "Hi" in bold gives "<b><color=#" + hex +
		// ">Hi</color></b>". Null or empty text comes back as is.
		return ( inBold ? "<b>" : string.Empty ) + "<color=#" + UtilitiesColor.ColorToRGBHex( inColor ) + ">" + inText + "</color>" + ( inBold ? "</b>" : string.Empty );
	}

	public static bool IsObjectSelected(UnityEngine.Object inObject)
    {
        return false;
    }

	public static bool IsObjectPrefab(UnityEngine.Object inObject)
    {
		return false;
	}
	#endregion
	
	/// <summary>
	/// Determines if a delegate is valid or not. If the delegate is a Unity Object (monobehaviour, materialm etc), it also checks to
	/// see if that object has been destroyed.
	/// </summary>
	/// <returns><c>true</c> if is delegate valid the specified d; otherwise, <c>false</c>.</returns>
	/// <param name="d">D.</param>
	public static bool IsDelegateValid( Delegate d )
	{
		// The result is false only when the target is a Unity object that has been destroyed. A
		// null delegate, or a static method with no target, returns true.
		if ( d != null )
		{
			if ( d.Target != null )
			{
				Type targetType = d.Target.GetType();
				
				// Only Unity object targets can be "destroyed while still referenced", so other
				// target types skip the check.
				if ( typeof( UnityEngine.Object ).IsAssignableFrom( targetType ) )
				{
					UnityEngine.Object t = d.Target as UnityEngine.Object;
					
					if ( Utilities.IsNull( t ) )
					{
						return false;
					}
				}
			}
		}
		
		return true;
	}
	
	#region Component Utility
	
	/// <summary>
	/// Adds the component and returns it.
	/// </summary>
	/// <returns>The component.</returns>
	/// <param name="component">Added the component to this component's component.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T AddComponent<T>( this Component component ) where T : Component
	{
		return component.gameObject.AddComponent<T>();
	}
	
	/// <summary>
	/// Gets all of the expected components of type T.
	/// </summary>
	/// <returns>The components.</returns>
	/// <param name="gameObject">Game object.</param>
	/// <param name="includeInactive">If set to <c>true</c> include inactive.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T[] GetComponents<T>( this GameObject gameObject, bool includeInactive ) where T : Component
	{
		return GetComponents<T>( gameObject.transform, includeInactive );
	}
	
	/// <summary>
	/// Gets all of the components of type T. Returns an empty array if it can't find any.
	/// </summary>
	/// <returns>The components.</returns>
	/// <param name="component">Component.</param>
	/// <param name="includeInactive">If set to <c>true</c> include inactive.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T[] GetComponents<T>( this Component component, bool includeInactive ) where T : Component
	{
		// Filtering on the transform keeps only components on this object itself, none from
		// children. When the object is inactive and includeInactive is false, Unity returns
		// nothing, so the result is empty.
		T[] components = component.GetComponentsInChildren<T>( includeInactive );
		List<T> expectedComponents = new List<T>();
		
		foreach ( T comp in components )
		{
			if ( comp != null && comp.transform == component.transform )
			{
				expectedComponents.Add( comp );
			}
		}
		
		return expectedComponents.ToArray();
	}
	
	/// <summary>
	/// Gets the component of type T on this object, or any of its children if it's not found on this object.
	/// </summary>
	/// <returns>The component.</returns>
	/// <param name="component">Component.</param>
	/// <param name="includeInactive">If set to <c>true</c> include inactive.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T GetComponent<T>( this Component component, bool includeInactive ) where T : Component
	{
		return component.gameObject.GetComponentInChildren<T>( includeInactive );
	}
	
	/// <summary>
	/// Gets the component of type T on this gameobject.
	/// </summary>
	/// <returns>The component.</returns>
	/// <param name="gameObject">Game object.</param>
	/// <param name="includeInactive">If set to <c>true</c> include inactive.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T GetComponent<T>( this GameObject gameObject, bool includeInactive ) where T : Component
	{
		// Returns a component on this object itself only, never one from a child. It returns null
		// when there is none.
		T[] components = gameObject.GetComponentsInChildren<T>(true);
		
		foreach ( T comp in components )
		{
			if ( comp.transform == gameObject.transform )
			{
				return comp;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Gets the component in children.
	/// </summary>
	/// <returns>The component in children.</returns>
	/// <param name="component">Component.</param>
	/// <param name="includeInactive">If set to <c>true</c> include inactive.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T GetComponentInChildren<T>( this Component component, bool includeInactive ) where T : Component
	{
		return component.gameObject.GetComponentInChildren<T>( includeInactive );
	}
	
	/// <summary>
	/// Gets the component in children.
	/// </summary>
	/// <returns>The component in children.</returns>
	/// <param name="gameObject">Game object.</param>
	/// <param name="includeInactive">If set to <c>true</c> include inactive.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T GetComponentInChildren<T>( this GameObject gameObject, bool includeInactive ) where T : Component
	{
		T[] components = gameObject.GetComponentsInChildren<T>( includeInactive );
		
		if ( components != null && components.Length > 0 )
		{
			// The first entry in the order Unity returns, with this object ahead of its children.
			return components[0];
		}
		else
		{
			return null;
		}
	}
	
	/// <summary>
	/// Gets the components in immediate children.
	/// </summary>
	/// <returns>The components in immediate children.</returns>
	/// <param name="component">Component.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T[] GetComponentsInImmediateChildren<T>( this Component component ) where T : Component
	{
		return component.gameObject.GetComponentsInImmediateChildren<T>();
	}
	
	/// <summary>
	/// Gets the components in immediate children.
	/// </summary>
	/// <returns>The components in immediate children.</returns>
	/// <param name="gameObject">Game object.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T[] GetComponentsInImmediateChildren<T>( this GameObject gameObject ) where T : Component
	{
		List<T> components = new List<T>();
		
		// Enumerating a Transform visits direct children only. Each child contributes at most its
		// first component of type T.
		foreach ( Transform t in gameObject.transform )
		{
			T comp = t.GetComponent<T>();
			
			if ( comp != null )
			{
				components.Add( comp );
			}
		}
		
		return components.ToArray();
	}
	
	/// <summary>
	/// Gets the component in immediate children.
	/// </summary>
	/// <returns>The component in immediate children.</returns>
	/// <param name="component">Component.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T GetComponentInImmediateChildren<T>( this Component component ) where T : Component
	{
		return component.gameObject.GetComponentInImmediateChildren<T>();
	}
	
	/// <summary>
	/// Gets the component in immediate children.
	/// </summary>
	/// <returns>The component in immediate children.</returns>
	/// <param name="gameObject">Game object.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T GetComponentInImmediateChildren<T>( this GameObject gameObject ) where T : Component
	{
		foreach ( Transform t in gameObject.transform )
		{
			T comp = t.GetComponent<T>();
			
			if ( comp != null )
			{
				return comp;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Gets the component in ancestors.
	/// </summary>
	/// <returns>The component in ancestors.</returns>
	/// <param name="component">Component.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T GetComponentInAncestors<T>( this Component component ) where T : Component
	{
		T comp = null;
		
		// The walk starts at this object, so its own component wins before any parent's.
		for ( Transform t = component.transform; t != null; t = t.parent )
		{
			comp = t.GetComponent<T>();
			
			if ( comp != null )
			{
				break;
			}
		}
		
		return comp;
	}
	
	
	/// <summary>
	/// Gets the component in ancestors.
	/// </summary>
	/// <returns>The component in ancestors.</returns>
	/// <param name="gameObject">Game object.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T GetComponentInAncestors<T>( this GameObject gameObject ) where T : Component
	{
		return ( gameObject.transform.GetComponentInAncestors<T>() );
	}
	
	/// <summary>
	/// Gets the components in ancestors.
	/// </summary>
	/// <returns>The components in ancestors.</returns>
	/// <param name="component">Component.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T[] GetComponentsInAncestors<T>( this Component component ) where T : Component
	{
		List<T> comps = new List<T>();
		
		for ( Transform t = component.transform; t != null; t = t.parent )
		{
			T comp = t.GetComponent<T>();
			
			if ( comp != null )
			{
				comps.Add( comp );
			}
		}
		
		return comps.ToArray();
	}
	
	
	/// <summary>
	/// Gets the components in ancestors, including this gameObject's component at the first index if applicable
	/// </summary>
	/// <returns>The components in ancestors.</returns>
	/// <param name="gameObject">Game object.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T[] GetComponentsInAncestors<T>( this GameObject gameObject ) where T : Component
	{
		return ( gameObject.transform.GetComponentsInAncestors<T>() );
	}
	
	/// <summary>
	/// Gets the component in ancestors using the component type (as opposed to <T>)
	/// </summary>
	/// <returns>The component in ancestors.</returns>
	/// <param name="gameObject">Game object.</param>
	/// <param name="componentType">Component type.</param>
	public static Component GetComponentInAncestors( this GameObject gameObject, Type componentType )
	{
		return ( gameObject.transform.GetComponentInAncestors( componentType ) );
	}
	
	/// <summary>
	/// Gets the component in ancestors using the component type (as opposed to <T>)
	/// </summary>
	/// <returns>The component in ancestors.</returns>
	/// <param name="component">Component.</param>
	/// <param name="componentType">Component type.</param>
	public static Component GetComponentInAncestors( this Component component, Type componentType )
	{
		Component comp = null;
		
		for ( Transform t = component.transform; t != null; t = t.parent )
		{
			comp = t.GetComponent( componentType );
			
			if ( comp != null )
			{
				break;
			}
		}
		
		return comp;
	}
	
	/// <summary>
	/// Gets the components in ancestors using the component type (as opposed to <T>), including this gameObject's component at the first index if applicable
	/// </summary>
	/// <returns>The components in ancestors.</returns>
	/// <param name="gameObject">Game object.</param>
	/// <param name="componentType">Component type.</param>
	public static Component[] GetComponentsInAncestors( this GameObject gameObject, Type componentType )
	{
		return ( gameObject.transform.GetComponentsInAncestors( componentType ) );
	}
	
	/// <summary>
	/// Gets the components in ancestors using the component type (as opposed to <T>), including this gameObject's component at the first index if applicable
	/// </summary>
	/// <returns>The components in ancestors.</returns>
	/// <param name="component">Component.</param>
	/// <param name="componentType">Component type.</param>
	public static Component[] GetComponentsInAncestors( this Component component, Type componentType )
	{
		List<Component> comps = new List<Component>();
		
		for ( Transform t = component.transform; t != null; t = t.parent )
		{
			Component comp = t.GetComponent( componentType );
			
			if ( comp != null )
			{
				comps.Add( comp );
			}
		}
		
		return comps.ToArray();
	}
	
	/// <summary>
	/// Gets the oldest (highest, eldest) ancestor with a specified component on it.
	/// </summary>
	/// <returns>The oldest ancestor.</returns>
	public static T GetOldestAncestor<T>( this Component component ) where T : Component
	{
		T comp = null;
		
		// The loop does not stop at a match. Each higher match overwrites the last, so the topmost
		// one up to the root is returned.
		for ( Transform t = component.transform; t != null; t = t.parent )
		{
			T tComp = t.GetComponent<T>();

			if ( tComp != null )
			{
				comp = tComp;
			}
		}
		
		return comp;
	}
	
	/// <summary>
	/// Gets the oldest (highest, eldest) ancestor with a specified component on it.
	/// </summary>
	/// <returns>The oldest ancestor.</returns>
	public static T GetOldestAncestor<T>( this GameObject gameObject ) where T : Component
	{
		return ( gameObject.transform.GetOldestAncestor<T>() );
	}
	
	/// <summary>
	/// Gets the first component in self or children or in self or ancestors.
	/// </summary>
	/// <returns>The component in children or ancestors.</returns>
	/// <param name="component">Component.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T GetComponentInChildrenOrAncestors<T>( this Component component ) where T : Component
	{
		// The children search already covers this object, so when it finds nothing the ancestor
		// walk checks this object a second time before going up.
		T comp = component.GetComponentInChildren<T>();
		
		if ( comp == null )
		{
			comp = component.GetComponentInAncestors<T>();
		}
		
		return comp;
	}
	
	/// <summary>
	/// Gets the first component in self or children or in self or ancestors.
	/// </summary>
	/// <returns>The component in children or ancestors.</returns>
	/// <param name="gameObject">Game object.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T GetComponentInChildrenOrAncestors<T>( this GameObject gameObject ) where T : Component
	{
		return ( gameObject.transform.GetComponentInChildrenOrAncestors<T>() );
	}
	
	/// <summary>
	/// Gets the siblings (including self).
	/// </summary>
	/// <returns>The siblings.</returns>
	/// <param name="component">Component.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T[] GetSiblings<T>( this Component component ) where T : Component
	{
		Transform parentTransform = component.transform.parent;
		
		// A root object has no parent to enumerate, so the result is empty even when the object
		// itself carries T.
		if ( parentTransform == null )
		{
			return new T[0];
		}
		
		List<T> siblings = new List<T>();
		
		foreach ( Transform sibling in parentTransform )
		{
			// Every T on each child of the parent is included, this object's own among them.
			T[] comps = sibling.GetComponents<T>();
			if ( comps.Length > 0 )
				siblings.AddRange( comps );
		}
		
		return siblings.ToArray();
	}
	
	/// <summary>
	/// Gets the siblings (including self).
	/// </summary>
	/// <returns>The siblings.</returns>
	/// <param name="gameObject">Game object.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T[] GetSiblings<T>( this GameObject gameObject ) where T : Component
	{
		return ( gameObject.transform.GetSiblings<T>() );
	}
	
	/// <summary>
    /// Gets all interfaces of the requested type.
    /// </summary>
    /// <returns>Interfaces of the requested type.</returns>
    /// <param name="c">Component to be checked for compontents on. </param>
    /// <typeparam name="T">Interface Type.</typeparam>
    public static T[] GetInterfaces<T>(this Component c)
    {
	    return c.gameObject.GetInterfaces<T>();
    }

    /// <summary>
    /// Gets all interfaces of the requested type.
    /// </summary>
    /// <returns>Interfaces of the requested type.</returns>
    /// <param name="gObj">GameObject to be checked for components on.</param>
    /// <typeparam name="T">Interface Type.</typeparam>
    public static T[] GetInterfaces<T>(this GameObject gObj)
    {
	    // Only interfaces are accepted; a class or struct type throws.
	    if (!typeof(T).IsInterface) throw new global::System.SystemException("Specified type is not an interface!");
	    var mObjs = gObj.GetComponents<MonoBehaviour>();
	    // Only MonoBehaviours are scanned. Type.GetInterfaces lists inherited interfaces too, so a
	    // script implementing an interface derived from T also matches. The cast goes through
	    // object because T has no constraint.
	    return mObjs.Where(a => a.GetType().GetInterfaces().Any(k => k == typeof(T))).Select(a => (T)(object) a).ToArray();
    }
    
    /// <summary>
    /// Gets the first instance of the requested interface type.
    /// </summary>
    /// <returns>The interface.</returns>
    /// <param name="c">Component to be checked for interfaces on. </param>
    /// <typeparam name="T">The interface type.</typeparam>
    public static T GetInterface<T>(this Component c)
    {
	    return c.gameObject.GetInterface<T>();
    }

    /// <summary>
    /// Gets the first instance of the requested interface type.
    /// </summary>
    /// <returns>The interface.</returns>
    /// <param name="gObj">GameObject to be checked for interfaces on.</param>
    /// <typeparam name="T">The interface type.</typeparam>
    public static T GetInterface<T>(this GameObject gObj)
    {
        if (!typeof(T).IsInterface) throw new global::System.SystemException("Specified type is not an interface!");
        return GetInterfaces<T>(gObj).FirstOrDefault();
    }
    
    /// <summary>
    /// Gets the first instance of the requested type interface on the calling component and its children.
    /// </summary>
    /// <returns>The interface on self and children.</returns>
    /// <param name="c">Component to be checked for interfaces on.</param>
    /// <typeparam name="T">The interface type.</typeparam>
    public static T GetInterfaceInChildren<T>(this Component c)
    {
	    return c.gameObject.GetInterfaceInChildren<T>();
    }

    /// <summary>
    /// Gets the first instance of the requested type interface on the calling component and its children.
    /// </summary>
    /// <returns>The interface on self and children.</returns>
    /// <param name="gObj">GameObject which will be checked for the interface.</param>
    /// <typeparam name="T">The interface type.</typeparam>
    public static T GetInterfaceInChildren<T>(this GameObject gObj)
    {
        if (!typeof(T).IsInterface) throw new global::System.SystemException("Specified type is not an interface!");
        return GetInterfacesInChildren<T>(gObj).FirstOrDefault();
    }
    
    /// <summary>
    /// Gets all instances of the requested interface type. 
    /// </summary>
    /// <returns>Interfaces on the component which match the given type.</returns>
    /// <param name="c">Component to be checked for interfaces on. </param>
    /// <typeparam name="T">The interface type.</typeparam>
    public static T[] GetInterfacesInChildren<T>(this Component c)
    {
	    return c.gameObject.GetInterfacesInChildren<T>();
    }

    /// <summary>
    /// Gets all instances of the requested interface type. 
    /// </summary>
    /// <returns>Interfaces on the gameObject which match the given type.</returns>
    /// <param name="gObj">GameObject to be checked for components on.</param>
    /// <typeparam name="T">The interface type.</typeparam>
    public static T[] GetInterfacesInChildren<T>(this GameObject gObj)
    {
	    if (!typeof(T).IsInterface) throw new global::System.SystemException("Specified type is not an interface!");
	    var mObjs = gObj.GetComponentsInChildren<MonoBehaviour>();
	    // Same matching as GetInterfaces, over this object and all of its children.
	    return mObjs.Where(a => a.GetType().GetInterfaces().Any(k => k == typeof(T))).Select(a => (T)(object) a).ToArray();
    }
    
    /// <summary>
	/// Gets the existing component, or adds a new one if it doesn't exist.
	/// </summary>
	/// <returns>The or add component.</returns>
	/// <param name="component">Component.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T GetOrAddComponent<T>( this Component component ) where T : Component
	{
		return component.gameObject.GetOrAddComponent<T>();
	}
	
	/// <summary>
	/// Gets the existing component, or adds a new one if it doesn't exist.
	/// </summary>
	/// <returns>The or add component.</returns>
	/// <param name="gameObject">Game object.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T GetOrAddComponent<T>( this GameObject gameObject ) where T : Component
	{
		T comp = gameObject.GetComponent<T>();
		
		// Unity's == treats a missing component as null, so a fresh one is added only when none
		// exists.
		if ( comp == null )
		{
			comp = gameObject.AddComponent<T>();
		}
		
		return comp;
	}
	
	/// <summary>
	/// Destroys the component.
	/// </summary>
	/// <returns>The component.</returns>
	/// <param name="gameObject">Game object.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T DestroyComponent<T>( this GameObject gameObject ) where T : Component
	{
		return gameObject.transform.DestroyComponent<T>();
	}
	
	/// <summary>
	/// Destroys the component.
	/// </summary>
	/// <returns>The component.</returns>
	/// <param name="component">Component.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T DestroyComponent<T>( this Component component ) where T : Component
	{
		T comp = component.GetComponent<T>();
		
		if ( comp != null )
		{
			// Destroy is deferred to the end of the frame, so the returned component is still
			// reachable until then.
			UnityEngine.Object.Destroy( comp );
		}
		
		return comp;
	}
	
	/// <summary>
	/// Finds the first object in children or self that corresponds to the passed-in tag.
	/// </summary>
	/// <returns>The object in children and self with tag.</returns>
	/// <param name="gameObject">Game object.</param>
	/// <param name="tag">Tag.</param>
	public static GameObject FindObjectWithTag( this GameObject gameObject, string tag )
	{
		return FindObjectWithTag_Recursively( gameObject, tag );
	}
	
	private static GameObject FindObjectWithTag_Recursively( GameObject root, string tag )
	{
		if ( root == null )
		{
			return null;
		}
		
		// Depth-first pre-order search: a match on a node ends the search before its children are
		// visited.
		if ( root.CompareTag( tag ) )
		{
			return root;
		}
		else
		{
			foreach ( Transform childTransform in root.transform )
			{
				GameObject go = FindObjectWithTag_Recursively( childTransform.gameObject, tag );
				if ( go != null )
				{
					return go;
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Finds the object of type.
	/// </summary>
	/// <returns>The object of type.</returns>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T FindObjectOfType<T>() where T : Component
	{
		return UnityEngine.Object.FindObjectOfType( typeof( T ) ) as T;
	}
	
	/// <summary>
	/// Finds the object of type with tag.
	/// </summary>
	/// <returns>The object of type with tag.</returns>
	/// <param name="tag">Tag.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T FindObjectOfTypeWithTag<T>( string tag ) where T : Component
	{
		// FindObjectsOfType returns active objects only. The first one carrying the tag is
		// returned, in whatever order Unity lists them.
		T[] components = UnityEngine.Object.FindObjectsOfType( typeof( T ) ) as T[];
		
		foreach ( T component in components )
		{
			if ( component.gameObject.tag == tag )
			{
				return component;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Finds the objects of type.
	/// </summary>
	/// <returns>The objects of type.</returns>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T[] FindObjectsOfType<T>() where T : Component
	{
		return UnityEngine.Object.FindObjectsOfType( typeof( T ) ) as T[];
	}
	
	/// <summary>
	/// Sets the active state of the component's game object, based on the passed-in bool.
	/// </summary>
	/// <param name="component">Component.</param>
	/// <param name="active">If set to <c>true</c> active.</param>
	public static void SetActive( this Component component, bool active )
	{
		component.gameObject.SetActive( active );
	}
	
	/// <summary>
	/// Gets the activeSelf state.
	/// </summary>
	/// <returns><c>true</c>, if active self was gotten, <c>false</c> otherwise.</returns>
	/// <param name="component">Component.</param>
	public static bool GetActiveSelf( this Component component )
	{
		return component.gameObject.activeSelf;
	}
	
	/// <summary>
	/// Gets the state of the active in hierarchy.
	/// </summary>
	/// <returns><c>true</c>, if active in hierarchy was gotten, <c>false</c> otherwise.</returns>
	/// <param name="component">Component.</param>
	public static bool GetActiveInHierarchy( this Component component )
	{
		return component.gameObject.activeInHierarchy;
	}
	
	#endregion
	
	#region Layer Utility
	
	/// <summary>
	/// Sets this GO + its children's layers recursively.
	/// </summary>
	/// <param name="inTransform">In transform.</param>
	/// <param name="inLayerName">In layer name.</param>
	public static void SetLayerRecursively( this Transform inTransform, string inLayerName )
	{
		int layer = LayerMask.NameToLayer( inLayerName );
		
		SetLayerRecursively( inTransform, layer );
	}
	
	/// <summary>
	/// Sets this GO + its children's layers recursively.
	/// </summary>
	/// <param name="inTransform">In transform.</param>
	/// <param name="inLayer">In layer.</param>
	public static void SetLayerRecursively( this Transform inTransform, int inLayer )
	{
		inTransform.gameObject.layer = inLayer;
		
		// Every descendant gets the same layer, whatever layer it had before.
		foreach( Transform xChild in inTransform )
		{
			SetLayerRecursively( xChild, inLayer );
		}
	}
	
	#endregion
	
	#region GameObject Instantiation and Parenting Utility
	
	/// <summary>
	/// Creates a gameobject with a parent transform set to the calling object.
	/// </summary>
	/// <returns><c>true</c>, if game object with parent was created, <c>false</c> otherwise.</returns>
	/// <param name="name">Name.</param>
	public static GameObject CreateGameObjectWithParent( string name, Component parent )
	{
		GameObject go = new GameObject( name );
		
		// The new object starts at the world origin. Parenting keeps that world position, so its
		// local offset depends on the parent.
		go.ParentTo( parent.transform );
		
		return go;
	}
	
	/// <summary>
	/// Creates a gameobject with a specified component (autocast with templatetype T).
	/// </summary>
	/// <returns><c>true</c>, if game object with component was created, <c>false</c> otherwise.</returns>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T CreateGameObjectWithComponent<T>( string name ) where T : Component
	{
		return CreateGameObjectWithComponent<T>( name, (Transform)null );
	}
	
	/// <summary>
	/// Creates the game object with component.
	/// </summary>
	/// <returns><c>true</c>, if game object with component was created, <c>false</c> otherwise.</returns>
	/// <param name="name">Name.</param>
	/// <param name="parent">Parent.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T CreateGameObjectWithComponent<T>( string inName, GameObject inParent ) where T : Component
	{
		// The implicit bool test sends a destroyed parent through as null, so the object stays at
		// the root.
		return CreateGameObjectWithComponent<T>( inName, inParent ? inParent.transform : null );
	}
	
	/// <summary>
	/// Creates the game object with component.
	/// </summary>
	/// <param name="inName">In name.</param>
	/// <param name="inParent">In parent.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T CreateGameObjectWithComponent<T>( string inName, Transform inParent ) where T : Component
	{
		GameObject go = new GameObject( inName );
		
		// After parenting, the local position is zeroed so the object sits on the parent. Local
		// rotation and scale are left as Unity sets them.
		if ( inParent != null )
		{
			go.transform.parent = inParent;
			go.transform.localPosition = Vector3.zero;
		}
		
		return go.AddComponent<T>();
	}
	
	/// <summary>
	/// Instantiate the specified prefabObject as prefab, and parents it to the passed-in parent.
	/// </summary>
	/// <param name="prefabObject">Prefab object.</param>
	/// <param name="parent">Parent.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T Instantiate<T>( T prefabObject, GameObject parent ) where T : Component
	{
		return Instantiate( prefabObject, parent != null ? parent.transform : null );
	}
	
	/// <summary>
	/// Instantiate the specified prefabObject as prefab, and parents it to the passed-in parent.
	/// </summary>
	/// <param name="prefabObject">Prefab object.</param>
	/// <param name="parent">Parent.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T Instantiate<T>( T prefabObject, Component parent = null ) where T : Component
	{
		if ( prefabObject == null )
		{
			return null;
		}
		
		T newObj = (T)UnityEngine.Object.Instantiate( prefabObject );
		
		if ( newObj != null )
		{
			GameObject newGO = null;

			if ( newObj.GetType() == typeof( GameObject ) )
			{
				newGO = (object)newObj as GameObject;
			}
			else if ( typeof( Component).IsAssignableFrom( newObj.GetType() ) )
			{
				newGO = ( newObj as Component ).gameObject;
			}

			if ( newGO != null )
			{
				// The clone suffix is stripped before parenting, so hierarchy paths use the
				// prefab's name.
				newGO.name = newGO.name.RemoveCloneSuffix();
				
				if ( parent != null )
				{
					// Parenting after Instantiate keeps the world pose the clone was created with.
					newGO.ParentTo( parent.transform );
				}
			}
		}
		
		return newObj;
	}
	
	/// <summary>
	/// Instantiate the specified prefabObject as prefab, parenting it to the passed-in parent, and returning the component contained therein.
	/// </summary>
	/// <param name="prefabObject">Prefab object.</param>
	/// <param name="parent">Parent.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T Instantiate<T>( GameObject prefabObject, GameObject parent ) where T : Component
	{
		return Instantiate<T>( prefabObject, parent != null ? parent.transform : null );
	}
	
	/// <summary>
	/// Instantiate the specified prefabObject as prefab, parenting it to the passed-in parent, and returning the component contained therein.
	/// </summary>
	/// <param name="prefabObject">Prefab object.</param>
	/// <param name="parent">Parent.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T Instantiate<T>( GameObject prefabGameObject, Component parent = null ) where T : Component
	{
		T newObj = null;
		
		if ( prefabGameObject == null )
		{
			return newObj;
		}
		
		GameObject newGo =  UnityEngine.Object.Instantiate( prefabGameObject ) as GameObject;

		if ( newGo != null )
		{
			newGo.name = newGo.name.RemoveCloneSuffix();
			
			if ( parent != null )
			{
				newGo.ParentTo( parent );
			}
			
			// The first T anywhere in the new hierarchy, inactive ones included. When there is
			// none the method returns null, but the instance still remains in the scene.
			newObj = newGo.GetComponentInChildren<T>(true);
		}
		
		return newObj;
	}
	
	/// <summary>
	/// Instantiate the specified gameObject as prefab, parenting it to the passed-in parent, and returning the GameObject itself, not a comp within that GameObject.
	/// </summary>
	/// <param name="prefabGameObject">Prefab game object.</param>
	/// <param name="parent">Parent.</param>
	public static GameObject InstantiateGameObject( GameObject prefabGameObject, GameObject parent )
	{
		return Utilities.InstantiateGameObject( prefabGameObject, parent.transform );
	}
	
	/// <summary>
	/// Instantiate the specified gameObject as prefab, parenting it to the passed-in parent, and returning the GameObject itself, not a comp within that GameObject.
	/// </summary>
	/// <param name="prefabGameObject">Prefab game object.</param>
	/// <param name="parent">Parent.</param>
	public static GameObject InstantiateGameObject( GameObject prefabGameObject, Transform parent = null )
	{
		if ( prefabGameObject == null )
		{
			return null;
		}
		
		GameObject newGO = UnityEngine.Object.Instantiate( prefabGameObject ) as GameObject;
		
		if ( newGO != null )
		{
			newGO.name = newGO.name.RemoveCloneSuffix();
			
			// With a null parent, ParentTo leaves the object at the scene root.
			newGO.ParentTo( parent );
		}
		
		return newGO;
	}
	
	/// <summary>
	/// Instantiates a prefab gameObject, then copies the public property and field values
	/// from the prefab GameObject's components onto the instance's components, walking the
	/// whole hierarchy. Only components whose type is assignable to one of the types in
	/// the passed-in list are copied.
	/// </summary>
	/// <param name="prefabGameObject">Prefab game object.</param>
	/// <param name="componentTypesToCopyList">Component types to copy.</param>
	public static GameObject InstantiateDeepClone( GameObject prefabGameObject, List< Type > componentTypesToCopyList )
	{
		GameObject newGo = UnityEngine.Object.Instantiate( prefabGameObject ) as GameObject;
		
		// Instantiate has already copied serialized state. This pass also carries over public
		// non-serialized values from the prefab.
		DeepCopyHierarchyUnserialized( prefabGameObject.transform, newGo.transform, componentTypesToCopyList );
		
		return newGo;
	}
	
	private static void DeepCopyHierarchyUnserialized( Transform src, Transform dst, List< Type > componentTypesToCopyList )
	{
		// Components are paired by index and children by child index. This assumes the fresh
		// instance has the same component order and child order as the prefab at every level.
		Component[] srcComponents = src.GetComponents<Component>();
		Component[] dstComponents = dst.GetComponents<Component>();
		
		// copy all children that are in the valid list, expecting that both arrays are of the same length & ordered identically
		for ( int i = 0; i < srcComponents.Length; ++i )
		{
			Type sct = srcComponents[i].GetType();
			
			// A component is copied when its type equals, or derives from, any entry in the list.
			// Passing typeof(MonoBehaviour) therefore selects every script.
			if ( !IsTypeAssignableFromAny( sct, componentTypesToCopyList ) )
			{
				continue;
			}
			
			DeepCopyComponentUnserialized( srcComponents[i], dstComponents[i] );
		}
		
		// descend deeper in the Transform Hierarchy
		for ( int i = 0; i < src.childCount; ++i )
		{
			DeepCopyHierarchyUnserialized( src.GetChild( i ), dst.GetChild( i ), componentTypesToCopyList );
		}
	}
	
	private static bool IsTypeAssignableFromAny( Type testing, List<Type> types )
	{
		foreach ( Type t in types )
		{
			if ( t.IsAssignableFrom( testing ) )
			{
				return true;
			}
		}
		
		return false;
	}
	
	private static void DeepCopyComponentUnserialized( Component src, Component dst )
	{
		Type type = src.GetType();
		Type dstType = dst.GetType();
		
		// Source and destination must be exactly the same type, otherwise nothing is copied. This
		// also guards against a misaligned index pairing.
		if ( type != dstType )
		{
			return;
		}
		
		BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
		PropertyInfo[] properties = type.GetProperties( flags );
		
		// set を持っているプロフィールのみ Copy です。
		foreach ( PropertyInfo prop in properties )
		{
			UnityEngine.SerializeField[] ignoreAttributes = prop.GetCustomAttributes(typeof(UnityEngine.SerializeField), false) as UnityEngine.SerializeField[];
			
			bool shouldIgnore = ignoreAttributes.Length > 0;
			
			// Members holding Unity objects are skipped, not copied, so the instance keeps the
			// references Instantiate gave it instead of pointing back into the prefab.
			if ( typeof( UnityEngine.Object ).IsAssignableFrom( prop.PropertyType ) )
			{
				Debug.LogWarning( "DeepCopyComponent ignoring property " + prop.Name + " on " + dst + " because it is a Unity Object." , dst );
			}
			else
			{
				// Members marked SerializeField only get a warning here. They are still copied
				// below.
				if ( shouldIgnore )
				{
					Debug.LogWarning( "DeepCopyComponent ignoring property " + prop.Name + " on " + dst + " because it is should have been automatically serialized." , dst );
				}
				
				// Read-only properties are skipped. Any exception from a getter or setter is
				// swallowed, so one failing property does not stop the others.
				if ( prop.CanWrite )
				{
					try
					{
						prop.SetValue( dst, prop.GetValue( src, null ), null );
					}
					catch
					{}
				}
			}
		}
		
		// clone all fields and private fields
		foreach ( FieldInfo f in GetAllFields( type, flags ) )
		{
			UnityEngine.SerializeField[] ignoreAttributes = f.GetCustomAttributes(typeof(UnityEngine.SerializeField), false) as UnityEngine.SerializeField[];
			
			bool shouldIgnore = ignoreAttributes.Length > 0;
			
			if ( typeof( UnityEngine.Object ).IsAssignableFrom( f.FieldType ) )
			{
				Debug.LogWarning( "DeepCopyComponent ignoring field " + f.Name + " on " + dst + " because it's a Unity Object" , dst );
			}
			else
			{
				if ( shouldIgnore )
				{
					Debug.LogWarning( "DeepCopyComponent ignoring field " + f.Name + " on " + dst + " because it is should have been automatically serialized." , dst );
				}
				
				// Prevent an exception where the target type is not a property
				if ( f.Name == "m_UnityRuntimeReferenceData" || f.Name == "m_UnityRuntimeErrorString" )
					continue;
				
				// Reference-typed values are assigned, not cloned, so source and destination end
				// up sharing the same object.
				f.SetValue( dst, f.GetValue( src ) );
			}
		}
	}
	
	static IEnumerable<FieldInfo> GetAllFields( Type t, BindingFlags flags )
	{
		if ( t == null )
		{
			return Enumerable.Empty<FieldInfo>() ;
		}
		
		// DeclaredOnly limits each level to its own fields, so an inherited field is not reported
		// again by every subclass level. The recursion stops when BaseType is null above
		// System.Object.
		flags |= BindingFlags.DeclaredOnly ;
		return t.GetFields( flags ).Concat( GetAllFields( t.BaseType, flags ) );
	}
	
	#endregion
	
	#region String Utility
	/// <summary>
	/// Given a string, will remove a certain token up to and including the first instance of it. If the token is the last thing in the string, this function will not remove it.
	/// </summary>
	/// <param name="str">The string.</param>
	/// <param name="token">The search token to cut this string off after.</param>
	public static string RemoveUpToAndIncluding( this string str, string token )
	{
		int findIndex = str.IndexOf( token );
		int endFindIndex = findIndex + token.Length;
		// Example: "a/b/c" with "/" gives "b/c". When the token ends the string, as in "abc/", the
		// input comes back unchanged. An empty token matches at 0, which also returns the whole
		// string.
		if ( findIndex != -1 && endFindIndex < str.Length )
		{
			return str.Substring( endFindIndex );
		}

		return str;
	}

	/// <summary>
	/// Determines if the HierarchyObject instance is a transient scene object or a prefab object or an object in a Prefab Scene.
	/// </summary>
	/// <returns><c>true</c> if this instance is a scene object; otherwise, <c>false</c>.</returns>
	/// <param name="obj">HierarchyObject.</param>
	public static bool IsSceneInstance( UnityEngine.Object obj )
	{
		if ( obj == null )
		{
			return false;
		}
		
		// This depends on instance IDs being negative for objects created in the scene or at
		// runtime and positive for loaded assets.
		return obj.GetInstanceID() < 0;
	}
	
	public static void SafeDestroy( UnityEngine.Object inObject )
	{
		// The implicit bool check also rejects objects that are already destroyed.
		if ( inObject )
		{
			// Edit mode cannot use the deferred Destroy, so DestroyImmediate runs instead. Its
			// false argument refuses to destroy assets.
			if ( Application.isPlaying )
			{
				UnityEngine.Object.Destroy( inObject );
			}
			else
			{
				UnityEngine.Object.DestroyImmediate( inObject, false );
			}
		}
		
		return;
	}
	
	/// <summary>
	/// Given a suffix string, removes said suffix from the end of a string if found.
	/// </summary>
	/// <returns>The suffix.</returns>
	/// <param name="str">String.</param>
	/// <param name="suffix">Suffix.</param>
	public static string RemoveSuffix( this string str, string suffix )
	{
		string ret = str;
		// Example: "Enemy(Clone)" with "(Clone)" gives "Enemy". An empty suffix always matches and
		// removes nothing.
		if ( ret.EndsWith( suffix ) )
		{
			ret = ret.Substring( 0, ret.Length - ( suffix.Length ) );
		}
		
		return ret;
	}
	
	/// <summary>
	/// Given a prefix, removes that prefix from the string if found.
	/// </summary>
	/// <returns>The prefix.</returns>
	/// <param name="str">String.</param>
	/// <param name="prefix">Prefix.</param>
	public static string RemovePrefix( this string str, string prefix )
	{
		string ret = str;
		if ( ret.StartsWith( prefix ) )
		{
			// Example: "btn_Play" with "btn_" gives "Play". An empty prefix always matches and
			// removes nothing.
			ret = ret.Substring( prefix.Length, ret.Length - prefix.Length );
		}
		
		return ret;
	}
	
	/// <summary>
	/// Finds a token in the string, and removes everything before and including it.
	/// </summary>
	/// <returns>The up to.</returns>
	/// <param name="str">String.</param>
	/// <param name="token">Token.</param>
	public static string RemoveUpTo( this string str, string token )
	{		
		int findIndex = str.IndexOf( token );
		if ( findIndex != -1 && findIndex < str.Length )
		{
			return str.Substring( findIndex + token.Length );
		}
		
		return str;
	}
	
	/// <summary>
	/// Finds a token in the string, and removes everything before it, keeping the token itself.
	/// </summary>
	/// <returns>The string starting at the token.</returns>
	/// <param name="str">String.</param>
	/// <param name="token">Token.</param>
	public static string RemovePreceding( this string str, string token )
	{
		int findIndex = str.IndexOf( token );
		if ( findIndex != -1 && findIndex < str.Length )
		{
			// The token is kept. Example: "path/to" with "/" gives "/to".
			return str.Substring( findIndex );
		}
		
		return str;
	}
	
	/// <summary>
	/// Given a string, if it finds the string "(Clone)" removes it and all characters following in the string.
	/// This is used to make clean logs with Instantiate( clonableGO ) calls.
	/// </summary>
	/// <returns>The clone suffix.</returns>
	/// <param name="name">Name.</param>
	public static string RemoveCloneSuffix( this string name )
	{
		// Only a suffix at the very end is removed, and only once. "Enemy(Clone)(Clone)" becomes
		// "Enemy(Clone)".
		return RemoveSuffix( name, "(Clone)" );
	}
	
	/// <summary>
	/// Given a string, remove all characters from the point in which the specified sub-string is found.
	/// </summary>
	/// <returns>Remaining string.</returns>
	/// <param name="str">Original string.</param>
	/// <param name="sliceStr">String a sub-string found within the original string from the point in which to remove the characters.</param>
	public static string RemoveStartingAt( this string str, string sliceStr )
	{
		string returnStr = str;
		
		int index = returnStr.IndexOf( sliceStr );
		if ( index != -1 )
		{
			// Example: "name_01" with "_" gives "name". A match at index 0 gives the empty string.
			return returnStr.Substring( 0, index );
		}
		
		return returnStr;
	}

	/// <summary>
	/// This is a case insensitive verion of .EndsWith used to compare a suffix.
	/// </summary>
	/// <returns>The current or false.</returns>
	/// <param name="str">Main String.</param>
	/// <param name="suffix">Suffix.</param>
	public static bool EndsWithInsensitive( this string str, string suffix )
	{
		return ( str.ToLower().EndsWith( suffix.ToLower() ) );
	}
    
    /// <summary>
	/// Adds a space between all of the letters in a certain string.
	/// </summary>
	/// <returns>The format.</returns>
	/// <param name="baseString">Base string.</param>
	public static string FriendlyFormat( this string baseString )
    {
        // Expects a non-empty string, since index 0 is read unconditionally. Example:
        // "playerHealth2" becomes "Player Health 2". A space goes in only after a lowercase
        // letter, so "HTMLParser" stays "HTMLParser".
        string returnValue = string.Empty;
    
        // first char always upper
        returnValue += Char.ToUpper( baseString[0] );
    
        //loop over characters after the first
        for ( int i = 1; i < baseString.Length; i++ )
        {
            if ( Char.IsUpper( baseString[i] ) || Char.IsNumber( baseString[i] ) )
            {
                if ( Char.IsLower( returnValue[returnValue.Length - 1] ) )
                {
                    returnValue += " ";
                }
            }
        
            returnValue += baseString[i];
        }
    
        return returnValue;
    }
    
    /// <summary>
	/// Counts the character use.
    /// This function is specifcally useful for when you have a string of value such
	/// as password, that are sent in a string like that; it will count the number of times
	/// a specified character (such as any of these: "123#$%^!@)then we can return a numeric
	/// value for the strenght of the password. This is often done (subtraction or addition based
	/// on odd or evens) in basic password systems and can be functional to create a visual representation
	/// of these kinds of things as well. 
	/// </summary>
	/// <returns>The use count.</returns>
	/// <param name="baseString">Base string.</param>
	/// <param name="lookFor">Look for.</param>
	public static int CharacterUseCount( this string baseString, char lookFor )
    {
        int returnValue = 0;
    
        //loop over all characters
        for ( int i = 0; i < baseString.Length; i++ )
        {
            // Example: "a#b#" counting '#' gives 2.
            if ( baseString[i] == lookFor )
            {
                returnValue++;
            }
        }
    
        return returnValue;
    }
    
    /// <summary>
	/// Removes the name or fileName from a string.
	/// </summary>
	/// <returns>The file name.</returns>
	/// <param name="inString">In string.</param>
	public static string RemoveFileName( this string inString )
	{
		if (!string.IsNullOrEmpty( inString ) )
		{
			// Only '/' is treated as a separator. Example: "Assets/Art/tree.png" gives
			// "Assets/Art". A string without '/' comes back unchanged.
			int lastSlash = inString.LastIndexOf( "/" );
			if ( lastSlash != -1 )
			{
				string tempString = inString.Substring( 0, lastSlash );
				return tempString;
			}
		}
		return inString;
	}
    
    /// <summary>
	/// Gets the name of the file. This is used in conjunction with extention functions quite often.
	/// </summary>
	/// <returns>The file name.</returns>
	/// <param name="inString">In string.</param>
	public static string GetFileName( this string inString )
	{
		if ( !string.IsNullOrEmpty( inString ) )
		{
			// Example: "Assets/Art/tree.png" gives "tree.png". A trailing '/' gives the empty
			// string.
			int lastSlash = inString.LastIndexOf( "/" );
			if ( lastSlash != -1 )
			{
				string tempString = inString.Substring( lastSlash + 1 );
				return tempString;
			}
		}
		
		return inString;
	}
    
    /// <summary>
	/// Removes the extension from a string. This is used in conjunction with functions that will have
	/// file.something names that are just like a function header and use these file naming to remove unwanted
	/// characters within a name header to be used for functions or to view string values such as .resource removal.
	/// </summary>
	/// <returns>The extension.</returns>
	/// <param name="inString">In string.</param>
	public static string RemoveExtension( this string inString )
	{
		// GetExtension includes the dot, so "tree.png" becomes "tree". A name without an extension
		// yields "" and is left unchanged.
		return RemoveSuffix( inString, System.IO.Path.GetExtension( inString ) );
	}
    
    /// <summary>
	/// Adds the suffix to file name.
	/// This was a costom function created to help resolve issues with path names
	/// as translated into .resource and plist names for language sorting and name generation of strings.
	/// Uses the removal of the prefix of .resign and the addition of a new string as per need.
	/// </summary>
	/// <returns>The suffix to file name.</returns>
	/// <param name="basePath">Base path.</param>
	/// <param name="suffixToInsert">Suffix to insert.</param>
	/// <param name="replacementExtension">Replacement extension.</param>
	public static string AddSuffixToFileName( string basePath, string suffixToInsert, string replacementExtension = null )
	{
		// Example: "Assets/tree.png" with "_hd" gives "Assets/tree_hd.png". With replacement "jpg"
		// it gives "Assets/tree_hd.jpg", because a missing dot is added.
		string ext = System.IO.Path.GetExtension( basePath );
		string fileName = RemoveSuffix( basePath, ext );
	
		if ( !string.IsNullOrEmpty( replacementExtension ) )
		{
			ext = replacementExtension;
			if ( ext[0] != '.' )
				ext = "." + ext;
		}
	
		return fileName + suffixToInsert + ext;
	}
    
    /// <summary>
	/// Removs the suffix from file name. Again costom function following the same rules as that above.
	/// Adds the suffix to file name.
	/// This was a costom function created to help resolve issues with path names
	/// as translated into .resource and plist names for language sorting and name generation of strings.
	/// Uses the removal of the prefix of .resign and the addition of a new string as per need.
	/// <returns>The suffix to file name.</returns>
	/// <param name="basePath">Base path.</param>
	/// <param name="suffixToInsert">Suffix to insert.</param>
	/// <param name="replacementExtension">Replacement extension.</param>
	public static string RemoveSuffixFromFileName( string basePath, string suffixToRemove, string replacementExtension = null )
	{
		// Example: "Assets/tree_hd.png" with "_hd" and replacement "jpg" gives "Assets/tree.jpg".
		// A suffix that is not present leaves the name unchanged.
		string ext      = System.IO.Path.GetExtension( basePath );
		string fileName = RemoveSuffix( basePath, ext );
		string bareName = RemoveSuffix( fileName, suffixToRemove );
	
		if ( !string.IsNullOrEmpty( replacementExtension ) )
		{
			ext = replacementExtension;
			if ( ext[0] != '.' )
				ext = "." + ext;
		}
	
		return bareName + ext;
	}
    
    /// <summary>
	/// Splits the camel case.
 	/// Adds a space before any capital, so Camel_Case becomes Camel_ Case.
	/// Mainly useful for editor purposes.
	/// </summary>
	/// <returns>The camel case.</returns>
	/// <param name="str">String.</param>
	public static string SplitCamelCase( this string str )
	{
		// First pass splits before the last capital of a run followed by lowercase: "HTMLParser"
		// becomes "HTML Parser". Second pass splits a lowercase letter from any following
		// non-lowercase character: "camelCase" becomes "camel Case". Digits and symbols count as
		// non-lowercase.
		return Regex.Replace( Regex.Replace( str, @"(\P{Ll})(\P{Ll}\p{Ll})", "$1 $2" ), @"(\p{Ll})(\P{Ll})", "$1 $2" );
	}
    
    /// <summary>
	/// Uppercases the first letter. Used in conjunction with split camel case but mostly for
	/// name optimization for notification handling header use.
	/// </summary>
	/// <returns>The first.</returns>
	/// <param name="s">S.</param>
	public static string UppercaseFirst( this string s )
	{
		if ( string.IsNullOrEmpty( s ) )
		{
			// Null comes back as the empty string, not null. Example: "hello" gives "Hello".
			return string.Empty;
		}
		return char.ToUpper( s[0] ) + s.Substring( 1 );
	}
	
	/// <summary>
	/// Tries the parse. This is a costom enum in order to parse emun of a specific type
	/// without needing to include much run-time code within the main code header files.
	/// </summary>
	/// <returns><c>true</c>, if parse was tryed, <c>false</c> otherwise.</returns>
	/// <param name="theEnum">The enum.</param>
	/// <param name="valueToParse">Value to parse.</param>
	/// <param name="returnValue">Return value.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
    public static bool TryParse< T >( this System.Enum theEnum, string valueToParse, out T returnValue )
    {
        returnValue = default( T );
        
        // IsDefined with a string matches member names exactly, case included. Numeric text such
        // as "1" is not a defined name, so it returns false.
        if ( System.Enum.IsDefined( typeof( T ), valueToParse ) )
        {
            var converter = System.ComponentModel.TypeDescriptor.GetConverter( typeof( T ) );
            returnValue = ( T )converter.ConvertFromString( valueToParse );
            return true;
        }
        return false;
    }
    #endregion
    
    #region Transform Accessors
    
    // Utility methods that allow for quick manipulation of individual axes and rotations
	// in lieu of writing all the Vector3 stuff. The way the get/sets are written is by
	// calling their respective Unity native methods plus the other vectors to get that axis.

	// Position

	/// <summary>
	/// Gets the x position.
	/// </summary>
	/// <param name="t">T.</param>
    public static float GetX( this Transform t ) 
	{ 
		return t.position.x; 
	}

	/// <summary>
	/// Gets the y position.
	/// </summary>
	/// <param name="t">T.</param>
    public static float GetY( this Transform t ) 
	{ 
		return t.position.y; 
	}

	/// <summary>
	/// Gets the z position.
	/// </summary>
	/// <param name="t">T.</param>
    public static float GetZ( this Transform t ) 
	{ 
		return t.position.z; 
	}

	/// <summary>
	/// Sets the x axis.
	/// </summary>
	/// <param name="t">T.</param>
	/// <param name="x">The x coordinate.</param>
    public static void SetX( this Transform t, float x )
    { 
		t.position = new Vector3( x, t.position.y, t.position.z ); 
	}

	/// <summary>
	/// Sets the y axis.
	/// </summary>
	/// <param name="t">T.</param>
	/// <param name="y">The y coordinate.</param>
    public static void SetY( this Transform t, float y )
    { 
		t.position = new Vector3( t.position.x, y, t.position.z ); 
	}

	/// <summary>
	/// Sets the z axis.
	/// </summary>
	/// <param name="t">T.</param>
	/// <param name="z">The z coordinate.</param>
    public static void SetZ( this Transform t, float z )
    { 
		t.position = new Vector3( t.position.x, t.position.y, z ); 
	}

	/// <summary>
	/// Sets the XY axis.
	/// </summary>
	/// <param name="t">T.</param>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
    public static void SetXY( this Transform t, float x, float y )
    { 
		t.position = new Vector3( x, y, t.position.z ); 
	}

	/// <summary>
	/// Sets the XY position when passed a Vector2XY.
	/// </summary>
	/// <param name="t">T.</param>
	/// <param name="vec2xy">The 2xy coordinates in Vector2 format.</param>
    public static void SetXY( this Transform t, Vector2 vec2xy )
    { 
		t.position = new Vector3( vec2xy.x, vec2xy.y, t.position.z ); 
	}

	/// <summary>
	/// Sets the XY position when passed a Vector3XY.
	/// </summary>
	/// <param name="t">T.</param>
	/// <param name="vec3xy">The 3xy coordinates in Vector3 format.</param>
    public static void SetXY( this Transform t, Vector3 vec3xy )
    { 
		t.position = new Vector3( vec3xy.x, vec3xy.y, t.position.z ); 
	}

	// Local Position

	/// <summary>
	/// Gets the local x value.
	/// </summary>
	/// <param name="t">T.</param>
    public static float GetLocalX( this Transform t ) 
	{ 
		return t.localPosition.x; 
	}
	
	/// <summary>
	/// Gets the local y value.
	/// </summary>
	/// <param name="t">T.</param>
	public static float GetLocalY( this Transform t ) 
	{ 
		return t.localPosition.y; 
	}
	
	/// <summary>
	/// Gets the local z value.
	/// </summary>
	/// <param name="t">T.</param>
    public static float GetLocalZ( this Transform t ) 
	{ 
		return t.localPosition.z; 
	}
	
	/// <summary>
	/// Sets the local x value.
	/// </summary>
	/// <param name="t">T.</param>
	/// <param name="x">The local x value.</param>
    public static void SetLocalX( this Transform t, float x ) 
	{ 
		t.localPosition = new Vector3( x, t.GetLocalY(), t.GetLocalZ() ); 
	}
	
	/// <summary>
	/// Sets the local y value.
	/// </summary>
	/// <param name="t">T.</param>
	/// <param name="y">The local y value.</param>
    public static void SetLocalY( this Transform t, float y ) 
	{ 
		t.localPosition = new Vector3( t.GetLocalX(), y, t.GetLocalZ() ); 
	}
	
	/// <summary>
	/// Sets the local z value.
	/// </summary>
	/// <param name="t">T.</param>
	/// <param name="z">The local z value.</param>
	public static void SetLocalZ( this Transform t, float z ) 
	{ 
		t.localPosition = new Vector3( t.GetLocalX(), t.GetLocalY(), z ); 
	}
	
	/// <summary>
	/// Sets the local xy values.
	/// </summary>
	/// <param name="t">T.</param>
	/// <param name="x">The local x value.</param>
	/// <param name="y">The local y value.</param>
    public static void SetLocalXY( this Transform t, float x, float y ) 
	{ 
		t.localPosition = new Vector3( x, y, t.localPosition.z ); 
	}

	// Local Scale

	/// <summary>
	/// Gets the X local scale.
	/// </summary>
	/// <param name="t">T.</param>
    public static float GetLocalScaleX( this Transform t ) 
	{ 
		return t.localScale.x; 
	}
	
	/// <summary>
	/// Gets the Y local scale.
	/// </summary>
	/// <param name="t">T.</param>
	public static float GetLocalScaleY( this Transform t ) 
	{ 
		return t.localScale.y;
	}
	
	/// <summary>
	/// Gets the Z local scale.
	/// </summary>
	/// <param name="t">T.</param>
    public static float GetLocalScaleZ( this Transform t ) 
	{ 
		return t.localScale.z;
	}
	
	/// <summary>
	/// Sets the X local scale.
	/// </summary>
	/// <param name="t">T.</param>
	/// <param name="x">The x coordinate value.</param>
    public static void SetLocalScaleX( this Transform t, float x ) 
	{ 
		t.localScale = new Vector3( x, t.localScale.y, t.localScale.z ); 
	}
	
	/// <summary>
	/// Sets the Y local scale.
	/// </summary>
	/// <param name="t">T.</param>
	/// <param name="y">The y coordinate value.</param>
	public static void SetLocalScaleY( this Transform t, float y ) 
	{ 
		t.localScale = new Vector3( t.localScale.x, y, t.localScale.z ); 
	}
	
	/// <summary>
	/// Sets the Z local scale.
	/// </summary>
	/// <param name="t">T.</param>
	/// <param name="z">The z coordinate value.</param>
    public static void SetLocalScaleZ( this Transform t, float z ) 
	{ 
		t.localScale = new Vector3( t.localScale.x, t.localScale.y, z ); 
	}
	
	/// <summary>
	/// Sets the local scale uniformly.
	/// </summary>
	/// <param name="t">T.</param>
	/// <param name="scale">Scale that should be uniform via x, y, and z values (ex. (3,3,3) instead of (3,2,4)).</param>
	public static void SetUniformLocalScale( this Transform t, float scale )
	{
		t.localScale = new Vector3( scale, scale, scale );
	}

	// Rotation

	/// <summary>
	/// Gets the X rotation from the euler angles.
	/// </summary>
	/// <param name="t">T.</param>
    public static float GetXRotation( this Transform t ) 
	{ 
		return t.rotation.eulerAngles.x; 
	}
	
	/// <summary>
	/// Gets the Y rotation from the euler angles.
	/// </summary>
	/// <param name="t">T.</param>
	public static float GetYRotation( this Transform t ) 
	{ 
		return t.rotation.eulerAngles.y; 
	}
	
	/// <summary>
	/// Gets the Z rotation from the euler angles.
	/// </summary>
	/// <param name="t">T.</param>
    public static float GetZRotation( this Transform t ) 
	{ 
		return t.rotation.eulerAngles.z; 
	}
	
	/// <summary>
	/// Sets the X rotation Euler angle.
	/// </summary>
	/// <param name="t">T.</param>
	/// <param name="xDegrees">The X degree angle.</param>
    public static void SetXRotation( this Transform t, float xDegrees )
    { 
		// The other two angles are read back from eulerAngles. Unity may return a different but
		// equivalent triple (for example after a pitch past 90 degrees), so the kept axes can
		// change numerically while the orientation stays the same.
		t.rotation = Quaternion.Euler( xDegrees, t.rotation.eulerAngles.y, t.rotation.eulerAngles.z ); 
	}

	/// <summary>
	/// Sets the Y rotation Euler angle.
	/// </summary>
	/// <param name="t">T.</param>
	/// <param name="yDegrees">The Y degree angle.</param>
    public static void SetYRotation( this Transform t, float yDegrees )
    { 
		// Same round-trip through eulerAngles as SetXRotation. The x and z values read back may be
		// an equivalent form rather than the ones last assigned.
		t.rotation = Quaternion.Euler( t.rotation.eulerAngles.x, yDegrees, t.rotation.eulerAngles.z ); 
	}

	/// <summary>
	/// Sets the Z rotation Euler angle.
	/// </summary>
	/// <param name="t">T.</param>
	/// <param name="zDegrees">The Z degree angle.</param>
    public static void SetZRotation( this Transform t, float zDegrees )
    { 
		// Same round-trip through eulerAngles as SetXRotation. The x and y values read back may be
		// an equivalent form rather than the ones last assigned.
		t.rotation = Quaternion.Euler( t.rotation.eulerAngles.x, t.rotation.eulerAngles.y, zDegrees ); 
	}
	
	// Zero Z Position
	
	/// <summary>
	/// Gets the zero z position. Doesn't actually change ZPosition.
	/// </summary>
	/// <returns>The zero z position.</returns>
	/// <param name="t">T.</param>
	public static Vector3 GetZeroZPosition( this Transform t )
	{
		// Reads the world position without changing the transform. Only the returned copy has z
		// set to 0.
		return ( new Vector3( t.position.x, t.position.y, 0.0f ) );
	}
	
	/// <summary>
	/// Defaults the local vectors.
	/// </summary>
	/// <param name="c">C.</param>
	public static void DefaultLocals( this Component c ) 
	{ 
		c.transform.DefaultLocals();
	}
	
	/// <summary>
	/// Defaults the locals of a gameObject.
	/// </summary>
	/// <param name="go">Go.</param>
	public static void DefaultLocals( this GameObject go ) 
	{ 
		go.transform.DefaultLocals();
	}
	
	public static void DefaultLocals( this Transform t )
	{
		// Resets the local pose to the parent's origin, with no rotation and unit scale.
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Sets the local position to zero and local rotation to identity, but does not change local scale.
	/// </summary>
	/// <param name="go">Go.</param>
	public static void DefaultLocalPR( this GameObject go )
	{
		go.transform.DefaultLocalPR();
	}
	
	/// <summary>
	/// Sets the local position to zero and local rotation to identity, but does not change local scale.
	/// </summary>
	/// <param name="c">C.</param>
	public static void DefaultLocalPR( this Component c )
	{
		c.transform.DefaultLocalPR();
	}
	
	/// <summary>
	/// Sets the local position to zero and local rotation to identity, but does not change local scale.
	/// </summary>
	/// <param name="t">T.</param>
	public static void DefaultLocalPR( this Transform t )
	{
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
	}
	
	/// <summary>
	/// Sets the local position to zero and local rotation to identity, but does not change local scale. Also leaves the local Z position intact.
	/// </summary>
	/// <param name="t">T.</param>
	public static void DefaultLocalPRButLeaveZ( this Transform t )
	{
		// Only x and y are zeroed. Keeping z preserves the depth used for ordering in 2D setups.
		t.localPosition = new Vector3( 0.0f, 0.0f, t.localPosition.z );
		t.localRotation = Quaternion.identity;
	}
	
	/// <summary>
	/// Gets the total number of nodes in the hierarchy, which by proxy is the number of children and children's children + 1 (self).
	/// </summary>
	/// <returns>Family count.</returns>
	/// <param name="t">Transform inputting self to function. Will return total children + childrens' children + 1 .</param>
	public static int FamilyCount( this Transform t )
	{
		// Each leaf counts 1. Example: a root with two children, one of which has a child of its
		// own, gives 4.
		int returnValue = 0;
		
		for ( int i = 0; i < t.childCount; i++ )
		{
			returnValue += t.GetChild( i ).FamilyCount();
		}
		
		return ( returnValue + 1 );
	}
	
	/// <summary>
	/// Gets the hash of this transform and its descendants. The hash being the sum of all their instanceIDs.
	/// </summary>
	/// <returns>The hash.</returns>
	/// <param name="t">Transform being used to test.</param>
	public static int FamilyHash( this Transform t )
	{
		// The sum wraps on overflow under default unchecked arithmetic. Instance IDs can be
		// negative, so different hierarchies can sum to the same value.
		int returnValue = t.GetInstanceID();
		
		for ( int i = 0; i < t.childCount; i++ )
		{
			returnValue += t.GetChild( i ).FamilyHash();
		}
		return returnValue;
	}
	
	#endregion
	
	#region Hierarchy Utility

	/// <summary>
	/// Parents the component to a new parent component.
	/// </summary>
	/// <param name="component">Component.</param>
	/// <param name="newParent">New parent.</param>
	public static void ParentTo( this Component component, GameObject newParent )
	{
		component.ParentTo( ( newParent == null ) ? null : newParent.transform );
	}
	
	/// <summary>
	/// Parents the gameObject to a new parent game object.
	/// </summary>
	/// <param name="gameObject">Game object.</param>
	/// <param name="newParent">New parent.</param>
	public static void ParentTo( this GameObject gameObject, Component newParent )
	{
		gameObject.transform.ParentTo( newParent );
	}
	
	/// <summary>
	/// Parents the gameObject to a new parent gameobject.
	/// </summary>
	/// <param name="gameObject">Game object.</param>
	/// <param name="newParent">New parent.</param>
	public static void ParentTo( this GameObject gameObject, GameObject newParent )
	{
		gameObject.transform.ParentTo( ( newParent == null ) ? null : newParent.transform );
	}
	
	/// <summary>
	/// Parents the component to a new parent component.
	/// </summary>
	/// <param name="component">Component.</param>
	/// <param name="newParent">New parent.</param>
	public static void ParentTo( this Component component, Component newParent )
	{
		// Assigning transform.parent keeps the world position, rotation and scale, so local values
		// change to match the new parent. A null parent moves the object to the scene root.
		component.transform.parent = ( newParent == null ) ? null : newParent.transform;
	}

	/// <summary>
	/// Instantly sets the parent GameObject's Vector3 position to that of the calling GameObject's Vector3 position.
	/// </summary>
	/// <param name="mover">Mover.</param>
	/// <param name="locator">Locator.</param>
	/// <param name="axes">Axes that the warp will be applied to.</param>
	public static void WarpTo( this GameObject mover, Component locator, AxisFlags axes = AxisFlags.XYZ )
	{
		if ( locator == null )
		{
			return;
		}
		
		WarpTo( mover.transform, locator, axes );
	}
	
	/// <summary>
	/// Warps to a specified Vector3 location.
	/// </summary>
	/// <param name="mover">Mover.</param>
	/// <param name="locator">Locator.</param>
	/// <param name="axes">Axes.</param>
	public static void WarpTo( this GameObject mover, Vector3 locator, AxisFlags axes = AxisFlags.XYZ )
	{
		WarpTo( mover.transform, locator, axes );
	}
	
	/// <summary>
	/// Instantly sets the parent GameObject's Vector3 position to that of the calling GameObject's Vector3 position.
	/// </summary>
	/// <param name="mover">Mover.</param>
	/// <param name="locator">Locator.</param>
	/// <param name="axes">Axes that the warp will be applied to.</param>
	public static void WarpTo( this Component mover, GameObject locator, AxisFlags axes = AxisFlags.XYZ )
	{
		if ( locator == null )
		{
			return;
		}
		
		mover.WarpTo( locator.transform.position, axes );
	}
	
	/// <summary>
	/// Instantly sets the parent GameObject's Vector3 position to that of the passed-in GameObject's Vector3 position.
	/// </summary>
	/// <param name="go">Go.</param>
	/// <param name="otherGO">Other go.</param>
	public static void WarpTo( this GameObject mover, GameObject locator, AxisFlags axes = AxisFlags.XYZ )
	{
		if ( locator == null )
		{
			return;
		}
		
		WarpTo( mover.transform, locator.transform.position, axes );
	}
	
	/// <summary>
	/// Instantly sets the parent GameObject's Vector3 position to that passed-in Transform's Vector3 position.
	/// </summary>
	/// <param name="c">C.</param>
	/// <param name="anyComponent">Any component.</param>
	public static void WarpTo( this Component mover, Component locator, AxisFlags axes = AxisFlags.XYZ )
	{
		if ( locator == null )
		{
			return;
		}
		
		mover.WarpTo( locator.transform.position, axes );
	}
	
	/// <summary>
	/// Instantly sets the parent GameObject's Vector3 position to that passed-in Vector3.
	/// </summary>
	/// <param name="c">C.</param>
	/// <param name="anyComponent">Any component.</param>
	public static void WarpTo( this Component mover, Vector3 toPosition, AxisFlags axes = AxisFlags.XYZ )
	{
		Vector3 moverPos = mover.transform.position;
		Vector3 tarPos = toPosition;

		// Each axis is copied only when its flag is set. Unset axes keep the mover's current world
		// coordinate.
		if ( ( axes & AxisFlags.X ) > 0 )
		{
			moverPos.x = tarPos.x;
		}

		if ( ( axes & AxisFlags.Y ) > 0 )
		{
			moverPos.y = tarPos.y;
		}

		if ( ( axes & AxisFlags.Z ) > 0 )
		{
			moverPos.z = tarPos.z;
		}

		// The world position is written once, after all selected axes are merged.
		mover.transform.position = moverPos;
	}
	
	/// <summary>
	/// Returns a list of all the transforms that are children of the passed-in Transform.
	/// Of itself, its children, those childrens' children, etc.
	/// </summary>
	/// <returns>The all descendents.</returns>
	/// <param name="transform">Transform.</param>
	public static List<Transform> GetAllDescendents( this Transform transform )
	{
		// Self comes first, followed by descendants in depth-first pre-order. Example: A with
		// children B (which has child C) and D gives A, B, C, D.
		List<Transform> descendents = new List<Transform>() { transform };
		
		GetAllDescendents_Recurse( transform, descendents );
		
		return descendents;
	}
	
	private static void GetAllDescendents_Recurse( Transform parent, List<Transform> descendents )
	{
		foreach ( Transform child in parent )
		{
			descendents.Add( child );
			GetAllDescendents_Recurse( child, descendents );
		}
	}
	
	/// <summary>
	/// Gets the all descendents string.
	/// </summary>
	/// <returns>The all descendents string.</returns>
	/// <param name="transform">Transform.</param>
	public static string GetAllDescendentsString( this Transform transform )
	{
		List<Transform> transforms = transform.GetAllDescendents();
		
		// Names joined in descendant order. The example above gives "A->B->C->D".
		return string.Join( "->", ( from t in transforms select t.name ).ToArray() );
	}
	
	/// <summary>
	/// Gets the all ancestors string.
	/// </summary>
	/// <returns>The all ancestors string.</returns>
	/// <param name="transform">Transform.</param>
	public static string GetAllAncestorsString( this Transform transform )
	{
		List<Transform> transforms = transform.GetAllAncestors();
		
		// Names run from this transform up to the root, for example "C->B->A".
		return string.Join( "->", ( from t in transforms select t.name ).ToArray() );
	}
	
	/// <summary>
	/// Returns a list of all the transforms that are ancestors of the passed-in Transform;
	/// </summary>
	/// <returns>The all ancestors.</returns>
	/// <param name="transform">Transform.</param>
	public static List<Transform> GetAllAncestors( this Transform transform )
	{
		// Self comes first, then each parent up to the root.
		List<Transform> ancestors = new List<Transform>() { transform };
		
		GetAllAncestors_Recurse( transform, ancestors );
		
		return ancestors;
	}
	
	private static void GetAllAncestors_Recurse( Transform transform, List<Transform> ancestors )
	{
		Transform parent = transform.parent;
		if ( parent != null )
		{
			ancestors.Add( parent );
			GetAllAncestors_Recurse( parent, ancestors );
		}
	}
	
	/// <summary>
	/// Find the Transform in the children.
	/// </summary>
	/// <returns>The in children.</returns>
	/// <param name="transform">Transform.</param>
	/// <param name="search">Search.</param>
	/// <param name="fuzzy">If set to <c>true</c> fuzzy.</param>
	public static Transform FindInChildren( this Transform transform, string search, bool fuzzy = false )
	{
		if ( fuzzy )
		{
			// Fuzzy matching is a case-sensitive substring test. Exact matching compares the whole
			// name. Self is checked before any child.
			if ( transform.name.Contains( search ) )
			{
				return transform;
			}
		}
		else if ( transform.name == search )
		{
			return transform;
		}
		
		Transform t = null;
		
		foreach ( Transform child in transform )
		{
			t = child.FindInChildren( search, fuzzy );
			if ( t != null )
			{
				return t;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Find the Transform in ancestors.
	/// </summary>
	/// <returns>The in ancestors.</returns>
	/// <param name="transform">Transform.</param>
	/// <param name="search">Search.</param>
	/// <param name="fuzzy">If set to <c>true</c> fuzzy.</param>
	public static Transform FindInAncestors( this Transform transform, string search, bool fuzzy = false )
	{
		if ( fuzzy )
		{
			// Self is checked first, then each parent in turn up to the root.
			if ( transform.name.Contains( search ) )
			{
				return transform;
			}
		}
		else if ( transform.name == search )
		{
			return transform;
		}
		
		if ( transform.parent != null )
		{
			return transform.parent.FindInAncestors( search, fuzzy );
		}
		
		return null;
	}
	
	/// <summary>
	/// Determines if the current component is parented to inOther.
	/// </summary>
	/// <returns><c>true</c> if self is parented to other; otherwise, <c>false</c>.</returns>
	/// <param name="component">Component.</param>
	/// <param name="inOther">In other.</param>
	public static bool IsParentedTo( this Component component, Component inOther )
	{
		// Only strict ancestors count. A transform is not treated as parented to itself.
		if ( component.transform.parent == inOther.transform )
		{
			return true;
		}
		else if ( component.transform.parent != null )
		{
			return IsParentedTo( component.transform.parent, inOther );
		}
		else return false;
	}
	
	public static bool IsRelated( this Transform self, Transform other )
	{
		// The implicit bool check returns false when either side is null or destroyed.
		if ( self && other )
		{
			// IsChildOf is also true for the same transform, so a transform counts as related to
			// itself.
			return ( self.IsChildOf( other ) || other.IsChildOf( self ) );
		}
		
		return false;
	}
	
	public static bool IsRelated( this Component self, Component other )
	{
		if ( self && other )
		{
			return self.transform.IsRelated( other.transform );
		}
		
		return false;
	}
	
	/// <summary>
	/// Destroy all GameObject children.
	/// </summary>
	/// <param name="transform">Transform.</param>
	public static void DestroyChildren( this Transform transform )
	{
		foreach ( Transform t in transform )
		{
			// Destroy is deferred to the end of the frame, so enumerating while destroying visits
			// every child. childCount is unchanged until then.
			UnityEngine.Object.Destroy( t.gameObject );
		}
	}
	
	/// <summary>
	/// Sets the HideFlags of this transform, its GameObject and its children's GameObjects
	/// </summary>
	/// <param name="transform">Transform.</param>
	/// <param name="flags">Flags.</param>
	public static void SetHideFlagsRecursively( this Transform transform, HideFlags flags )
	{
		transform.gameObject.hideFlags = flags;
		
		foreach ( Transform child in transform )
		{
			// Only GameObjects receive the flags. The components on them keep their own hideFlags.
			SetHideFlagsRecursively( child, flags );
		}
	}
	
	/// <summary>
	/// Sets the dont destroy on load recursively.
	/// </summary>
	/// <param name="transform">Transform.</param>
	public static void SetDontDestroyOnLoadRecursively( this Transform transform )
	{
		UnityEngine.Object.DontDestroyOnLoad( transform.gameObject );
		
		foreach ( Transform child in transform )
		{
			SetDontDestroyOnLoadRecursively( child );
		}
	}
	
	/// <summary>
	/// Returns the object's distance from the passed-in Transform via its Vector3 position.
	/// </summary>
	/// <returns>The to.</returns>
	/// <param name="self">Self.</param>
	/// <param name="other">Other.</param>
	public static float DistanceTo( this Transform self, Transform other )
	{
		return ( self.position - other.position ).magnitude;
	}
	
	/// <summary>
	/// Gets the root objects.
	/// </summary>
	/// <returns>The root objects.</returns>
	public static Transform[] GetRootObjects()
	{
		Dictionary<int, Transform> outputDic = new Dictionary<int, Transform>();
        
		// FindObjectsOfType lists active objects only, so inactive roots are left out.
		Transform[] transformsInScene = UnityEngine.Object.FindObjectsOfType( typeof( Transform ) ) as Transform[];
		
		foreach ( Transform t in transformsInScene )
		{
			// Keying on the instance ID keeps each root once. The output follows dictionary order,
			// which is not hierarchy order.
			if ( t.parent == null && !outputDic.ContainsKey( t.GetInstanceID() ) )
			{
				outputDic.Add( t.GetInstanceID(), t );
			}
		}
        
        Transform[] outputArray = new Transform[outputDic.Count];
        outputDic.Values.CopyTo( outputArray, 0 );
        
        return outputArray;
    }
    
    /// <summary>
	/// Finds the anywhere within a scene.
	/// </summary>
	/// <returns>The anywhere.</returns>
	/// <param name="search">Search.</param>
	/// <param name="fuzzy">If set to <c>true</c> fuzzy.</param>
	public static Transform FindAnywhere( string search, bool fuzzy = false )
	{
		Transform[] rootObjects = GetRootObjects();
		
		foreach ( Transform t in rootObjects )
		{
			Transform found = t.FindInChildren( search, fuzzy );
			if ( found )
			{
				return found;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Gets the random child.
	/// </summary>
	/// <returns>The random child.</returns>
	/// <param name="transform">Transform.</param>
	public static Transform GetRandomChild( this Transform transform )
	{
		// Needs at least one child: with none, Range(0,0) gives 0 and GetChild(0) has nothing to
		// return.
		return transform.GetChild( UnityEngine.Random.Range( 0, transform.childCount ) );
	}
	#endregion
}
