using UnityEngine;
using System.Collections.Generic;

public static class TimeManager
{
	private static List<TimeRequestHandle> requestList = new List<TimeRequestHandle>(2);	//List to keep track of requests
	private static bool paused = false;
	private static float globalTimeScale = 1.0f;

	
	public static bool Paused
	{
		get { return paused; }
		set
		{
			if(value == paused)
				return;
			
			paused = value;
			
			if(paused)
			{
				Time.timeScale = 0;
			}
			else 
			{
				// Unpausing rebuilds timeScale from the requests instead of restoring a stored
				// value.
				EvaluateRequests();
			}
		}
	}

	//LEAVE TIMESCALE AT DEFAULT VALUE(1.0f) IN CASE OF GAMEPAUSE! BETTER USE time.Paused 
	public static float GlobalTimeScale
	{
		get { return globalTimeScale; }
		set 
		{ 
			globalTimeScale = value;
			EvaluateRequests();
		}
	}

	public static TimeRequestHandle RequestTimeScale(float timeScale, Object context)
	{
		return RequestTimeScale(timeScale, context, ScaleType.Instant, 0);
	}
	
	public static TimeRequestHandle RequestTimeScale(float timeScale, Object context, ScaleType scaleType, float fadeInDuration)
	{
		if(context == null)
		{
			Debug.LogError("TimeManager:RequestTimeScale: context was null, ignoring request!");
			return null;
		}
		
		TimeRequestHandle newTRH = new TimeRequestHandle(timeScale, context, scaleType, fadeInDuration);
		
		requestList.Add(newTRH);
		
		EvaluateRequests();
		
		return newTRH;	//If someone needs this handle it's up to him to keep track of it.
	}

	public static void EndTimeRequest(TimeRequestHandle trh, float fadeOutDuration = 0)
	{
		// A null context means the request already ended or its context Object was destroyed, so
		// there is nothing to remove.
		if(trh == null || trh.context == null)	//Request has already been ended or handle never was assigned
			return;
		
		if(requestList.Contains(trh))
		{
			if(fadeOutDuration <= 0)
			{
				requestList.Remove(trh);
				trh.context = null;
				EvaluateRequests();
			}
			else 
			{
				// Ending with a fade turns the request into a linear fade-out; UpdateRamps removes
				// it once t reaches fadeOutDuration.
				trh.scaleType = ScaleType.Linear;
				trh.t = 0;
				trh.fadingIn = false;
				trh.fadeDuration = fadeOutDuration;
			}
		}
		else
		{
			Debug.LogError("TimeManager.EndTimeRequest: cannot end the passed request, it's not in the list!?");
		}
	}
	
	/// <summary>
	/// Checks all time requests to figure out the final timeScale (taking fadings into account)
	/// </summary>
	private static void EvaluateRequests()
	{
		requestList.RemoveAll(r => r.context == null);
		if(requestList.Count > 10)
		{
			Debug.LogError("TimeManager.EvaluateRequests: there are more than 10 requests, is something wrong?!");
		}

		float minInstantRequest = float.MaxValue;
		//First evaluate all instant requests
		foreach(TimeRequestHandle trh in requestList)
		{
			if(trh.scaleType == ScaleType.Linear)	//Linear request (ramps), skip here
				continue;
			//Instant
			if(trh.scale < minInstantRequest) 
				minInstantRequest = trh.scale;
		}
		
		// With no instant requests the base scale is 1.0, so linear ramps lerp from normal speed.
		if(minInstantRequest == float.MaxValue) //Still max - no instant requests found!
		{
			minInstantRequest = 1.0f;
		}
		
		float minArrivalScale = minInstantRequest;
		foreach(TimeRequestHandle trh in requestList)
		{
			if(trh.scaleType != ScaleType.Linear)	//Instant request already evaluated
				continue;
			
			//Linear
			float fade = Mathf.Clamp01(trh.t / trh.fadeDuration);
			float fadeScale = 0.0f;
			if(trh.fadingIn)
			{
				// A fade-in starts at the current instant minimum and reaches the requested scale
				// when fade hits 1.
				fadeScale = Mathf.Lerp(minInstantRequest, trh.scale, fade);
			}
			else //fading out
			{
				// A fade-out moves from the request's scale back to the instant minimum. Example:
				// scale 0.2, instant 1.0, fade 0.5 gives 0.6.
				fadeScale = Mathf.Lerp(trh.scale, minInstantRequest, fade);
			}

			if(fadeScale < minArrivalScale)
			{
				minArrivalScale = fadeScale;
			}
		}
		
		// Pausing overrides every request and the global multiplier, so time stays frozen while
		// paused.
		if(Paused)	//Overrides all!
			Time.timeScale = 0; 
		else 
			Time.timeScale = minArrivalScale * globalTimeScale;
	}

	/// <summary>
	/// Must be called once per frame for linear fades to advance and finish.
	/// </summary>
	public static void UpdateRamps()
	{
		List<TimeRequestHandle> unusedHandles = new List<TimeRequestHandle>();
		
		bool ramps = requestList.RemoveAll(r => r.context == null) > 0;
		foreach(TimeRequestHandle trh in requestList)
		{
			// Skipping when timeScale is zero keeps the division below from dividing by zero.
			if(trh.scaleType != ScaleType.Linear || Time.timeScale == 0)	//No eval needed when timeScale is already zero (means game is paused)
				continue;
			
			ramps = true;

			// Adding deltaTime / timeScale recovers unscaled seconds, so fades run at real speed.
			// Example: timeScale 0.5, deltaTime 0.01 gives t += 0.02.
			trh.t += Time.deltaTime / Time.timeScale;	//Calculate an UNSCALED value when we need this for a ramp request

			if((trh.t / trh.fadeDuration) >= 1)	//fade is over
			{
				if(trh.fadingIn)
				{
					// A finished fade-in stays as an instant request at its full scale until it is
					// ended.
					trh.scaleType = ScaleType.Instant;
				}
				else //fading out
				{
					unusedHandles.Add(trh);
				}
			}
		}
		
		// Handles are ended after the loop because EndTimeRequest removes them from requestList,
		// which would break the running foreach.
		foreach(TimeRequestHandle trh in unusedHandles)
		{
			EndTimeRequest(trh, 0);
		}
		
		if(ramps)
			EvaluateRequests();
	}
	 
	//This property returns the unscaled time between the last update and this
	//one in seconds, modified with the current global timescale setting.
	public static float realDeltaTime
	{
		// This ignores slow-motion and pause, but the global multiplier still applies.
		get{ return Time.unscaledDeltaTime * globalTimeScale; }
	}

	//ScaleType to change instantly or to fade in/out the Time request.
	public enum ScaleType
	{
		None,
		Instant,
		Linear
	}
	
	/// <summary>
	/// Represents a TimeRequest that the game makes which are stored by the TimeManager
	/// </summary>
	public class TimeRequestHandle
	{
		public TimeRequestHandle(float inScale, Object inContext)
		{
			scale = inScale;
			context = inContext;
		}
		
		public TimeRequestHandle(float inScale, Object inContext, ScaleType inScaleType, float inFadeInDuration)
		{
			scale = inScale;
			context = inContext;
			scaleType = inScaleType;
			fadeDuration = inFadeInDuration;
			fadingIn = true;
		}
		
		//returns if this TimeRequest is still valid:
		//it gets invalid automatically if the context Object is destroyed (there is no need to recall EndTimeRequest in this case)
		public bool IsValid()
		{
			return context != null;
		}
		
		internal float scale;
		internal Object context;
		
		internal ScaleType scaleType = ScaleType.Instant;
		
		//Var for lerping
		internal float t;
		internal float fadeDuration;
		
		//Tell us which lerp we need
		internal bool fadingIn = true;
	}
}
