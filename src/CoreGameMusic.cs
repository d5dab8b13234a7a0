/*
 * Plays the background music and can replace its clips with loops from a downloaded asset bundle.
 * Start creates the loop lists and launches CheckForBundleAndPlay, which loads the bundle from
 * cache or network and passes it to ExtractLoopAssets. ExtractLoopAssets sorts the clips by name
 * and may replace the default and sun clips with a matching pair. SunMusicChange fades out,
 * switches between the default and sun clip, then fades back in. TriggerVolumeTransition lowers or
 * restores the volume, and both of these restart their coroutine by name, so a new request
 * replaces one already running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CoreGameMusic : MonoBehaviour 
{
	public AudioSource coreGameAudio;
	public AudioClip defaultMusic;
	public AudioClip sunMusic;
	bool intoSun = true;
	bool intoLowMic;
	[HideInInspector]
	public AssetBundle loopAssets;
	string loopAssetsURL = "https://cdn.example/android/extraloops.unity3d";
	List<AudioClip> mainGameLoops_default;
	List<AudioClip> mainGameLoops_sun;

	public List<AudioClip> miniGameLoops{ get; private set;}

	static bool started = false;

	void Start () 
	{
		// Keeps this object alive across scene loads so the music carries on between scenes.
		DontDestroyOnLoad(this);
		intoSun = true;
		mainGameLoops_default = new List<AudioClip>();
		mainGameLoops_default.Clear();
		mainGameLoops_sun = new List<AudioClip>();
		mainGameLoops_sun.Clear();
		miniGameLoops = new List<AudioClip>();
		miniGameLoops.Clear();
		
		// The lists must exist before this runs, because ExtractLoopAssets adds to them.
		StartCoroutine(CheckForBundleAndPlay());
	}
	
	public IEnumerator CheckForBundleAndPlay()
	{
		yield return null;
		// When version 1 is cached, playback waits until the bundle is loaded, so a matched pair
		// can be the first clip heard; if loading fails, the default plays instead. Otherwise the
		// default starts at once. ExtractLoopAssets swaps clips only while nothing plays, so a
		// fresh download fills the lists but keeps the current clip unless the music was stopped
		// in the meantime.
		if(Caching.IsVersionCached(loopAssetsURL, 1))
		{
			yield return null;

			WWW dldLoopsAssetWWW = WWW.LoadFromCacheOrDownload(loopAssetsURL, 1);
			yield return null;

			
			while (!dldLoopsAssetWWW.isDone)
			{
				yield return null;
			}
			if(dldLoopsAssetWWW.error != null)
			{
				Debug.Log ("CoreGameMusic error on cached: " + dldLoopsAssetWWW.error);
				coreGameAudio.Play();
			}
			else
			{
				while (!dldLoopsAssetWWW.isDone)
				{
					yield return null;
				}
				
				loopAssets = dldLoopsAssetWWW.assetBundle;
				
				ExtractLoopAssets();
			}
		}
		else
		{
			Debug.Log ("CoreGameMusic IsVersionCached NOT");
			coreGameAudio.Play();
			yield return null;
			
			WWW dldLoopsAssetWWW = WWW.LoadFromCacheOrDownload(loopAssetsURL, 1);
			yield return null;

			
			while (!dldLoopsAssetWWW.isDone)
			{
				yield return null;
			}
			if(dldLoopsAssetWWW.error != null)
			{
				Debug.Log ("CoreGameMusic error on download: " + dldLoopsAssetWWW.error);
			}
			else
			{
				while (!dldLoopsAssetWWW.isDone)
				{
					yield return null;
				}
				
				loopAssets = dldLoopsAssetWWW.assetBundle;
				
				ExtractLoopAssets();
			}
		}
	}
	
	public void PlayBGMusic()
	{
		if(!coreGameAudio.isPlaying)
			coreGameAudio.Play();
	}
	
	public void StopBGMusic()
	{
		if(coreGameAudio.isPlaying)
			coreGameAudio.Stop ();
	}
	
	public void TriggerVolumeTransition(bool inDownwards)
	{
		intoLowMic = inDownwards;
		// Stopping by name only finds coroutines that were started by name, so the new target
		// replaces any ramp in progress.
		StopCoroutine("MicMusicTransition");
		StartCoroutine("MicMusicTransition");
	}
	
	IEnumerator MicMusicTransition()
	{
		float duration = 0.5f;
		float targetVol = intoLowMic ? 0.15f : 1.0f;
		
		while(coreGameAudio.volume != targetVol)
		{
			// Moves 1.85 volume units per second toward the target, then snaps to it once within
			// 0.001. For example, going from 1.0 to 0.15 takes about 0.46 s.
			coreGameAudio.volume += Mathf.Sign(targetVol - coreGameAudio.volume) * (1.85f * Time.deltaTime);
			
			if(Mathf.Abs(targetVol - coreGameAudio.volume) < 0.001f)
				coreGameAudio.volume = targetVol;
			
			yield return null;
		}
		coreGameAudio.volume = targetVol;
	}
	
	
	public void SunMusicChange(bool intoSunMusic)
	{
		intoSun = intoSunMusic;
		StopCoroutine("SunMusicChangeCoroutine");
		StartCoroutine("SunMusicChangeCoroutine");
	}
	
	IEnumerator SunMusicChangeCoroutine()
	{
		float duration = 2.0f;
		
		while(coreGameAudio.volume > 0.0f)
		{
			// Falls 0.5 per second, so a fade from full volume lasts 2 s. The clip is then swapped
			// and starts again at full volume after a 0.5 s pause.
			coreGameAudio.volume -= (1/duration) * Time.deltaTime;
			
			if(Mathf.Abs(coreGameAudio.volume) < 0.001f)
				coreGameAudio.volume = 0.0f; 
			
			yield return null;
		}
		StopBGMusic();
		coreGameAudio.clip = intoSun ? sunMusic : defaultMusic;
		yield return new WaitForSeconds(0.5f);
		coreGameAudio.volume = 1.0f;
		PlayBGMusic();
	}
	
	
	void ExtractLoopAssets()
	{
		AudioClip[] loadedLoops = loopAssets.LoadAllAssets<AudioClip>();
		if(loadedLoops.Length >= 1)
		{
			foreach(AudioClip aClip in loadedLoops)
			{
				// Names are compared in lower case. A name containing maingame goes to the sun
				// list if it also contains sun, and otherwise to the default list; minigame clips
				// go to miniGameLoops.
				if(aClip.name.ToLower ().Contains("maingame"))
				{
					if(aClip.name.ToLower().Contains("sun"))
						mainGameLoops_sun.Add(aClip);
					else mainGameLoops_default.Add(aClip);
				}
				else if(aClip.name.ToLower ().Contains("minigame"))
				{
					miniGameLoops.Add(aClip);
				}
			}
			
			// The inspector clips join the candidates, so the pair search always has them to try.
			mainGameLoops_default.Add(defaultMusic);
			mainGameLoops_sun.Add(sunMusic);
			
			bool validPairFound = false;
			// This is the same list, not a copy, so each failed candidate is removed from
			// mainGameLoops_default. A pick named MainGame_A is kept only if a sun clip is named
			// exactly MainGame_A_sun or MainGame_A_Sun.
			List<AudioClip> defaultClipList = mainGameLoops_default;
			AudioClip checkClip = null;
			AudioClip sunClip = null;
			while(!validPairFound && defaultClipList.Count >= 1)
			{
				checkClip = defaultClipList.RandomElement();
				sunClip = mainGameLoops_sun.Find(delegate(AudioClip cClip)
				{
					return (cClip.name == (checkClip.name + "_sun") || cClip.name == (checkClip.name + "_Sun"));
				});
				
				if(sunClip != null)
				{
					validPairFound = true;
					break;
				}
				else 
				{
					defaultClipList.Remove(checkClip);
				}
			}
			
			if(validPairFound && checkClip != null && sunClip != null && !coreGameAudio.isPlaying)
			{
				defaultMusic = checkClip;
				sunMusic = sunClip;
				coreGameAudio.clip = defaultMusic;
			}
		}
		
		if(!coreGameAudio.isPlaying)
			coreGameAudio.Play ();
	}
}
