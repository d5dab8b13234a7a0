using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Mirrors player meters, level and coins each frame and plays effects when a meter rises or fills,
/// but only in the CoreGame scene.
/// </summary>
public class HudController : MonoBehaviour {

	public UISlider loveMeter, hungerMeter, sunMeter, waterMeter, expMeter;
	public UILabel coins, level;
	
	public bool isInternetConnected = false;

	private PlayerDataController pManager;
	
	/// <summary>
	/// One flag per meter, in order love, hunger, sun, water, so each full effect plays once until
	/// the meter drops below full again.
	/// </summary>
	bool[] fullVFXplayed;
	
	GameObject tempParticle;
	
	// Use this for initialization
	void Start () {
		pManager = GameObject.Find ("PlayerDataManager").GetComponent<PlayerDataController> ();
		
		fullVFXplayed = new bool[4];
		
		// loop and set the list of bool to false, as default starting value
		for(int i = 0; i < fullVFXplayed.Length; i++) {
			fullVFXplayed[i] = false;
		}
		
		// Connectivity is checked once at start; isInternetConnected stays false until the ping
		// succeeds.
		StartCoroutine(TestInternet());
	}
	
	// Update is called once per frame
	void Update () {
		UpdatePlayerData();
		
		bool isInCoreGame = false;
		
		if(Application.loadedLevelName == "CoreGame") {
			isInCoreGame = true;
		}
		
		if(isInCoreGame) {
			if(loveMeter.value >= 1f) {
				if(!fullVFXplayed[0]) {	// play only once per cycle
					NGUITools.AddChild(loveMeter.gameObject, RoomController.FX_MeterFull_Love);
					
					fullVFXplayed[0] = true;
				}
			} else {	// reset trigger, if value goes below 1f
				if(fullVFXplayed[0]) {	// play only once per cycle
					fullVFXplayed[0] = false;
				}
			}
	
			if(hungerMeter.value >= 1f) {
				if(!fullVFXplayed[1]) {	// play only once per cycle
					NGUITools.AddChild(hungerMeter.gameObject, RoomController.FX_MeterFull_Hunger);
					
					fullVFXplayed[1] = true;
				}
			} else {	// reset trigger, if value goes below 1f
				if(fullVFXplayed[1]) {	// play only once per cycle
					fullVFXplayed[1] = false;
				}
			}
		
			if(sunMeter.value >= 1f) {
				if(!fullVFXplayed[2]) {	// play only once per cycle
					NGUITools.AddChild(sunMeter.gameObject, RoomController.FX_MeterFull_Energy);
					
					fullVFXplayed[2] = true;
				}
			} else {	// reset trigger, if value goes below 1f
				if(fullVFXplayed[2]) {	// play only once per cycle
					fullVFXplayed[2] = false;
				}
			}
		
			if(waterMeter.value >= 1f) {
				if(!fullVFXplayed[3]) {	// play only once per cycle
					NGUITools.AddChild(waterMeter.gameObject, RoomController.FX_MeterFull_Water);
					
					fullVFXplayed[3] = true;
				}
			} else {	// reset trigger, if value goes below 1f
				if(fullVFXplayed[3]) {	// play only once per cycle
					fullVFXplayed[3] = false;
				}
			}
		}
			
		
	}
	
	// Test the internet connection by pinging the server
	public IEnumerator TestInternet() {
		// The random query value makes each request URL differ so a cached response is not reused.
		WWW pingwww = new WWW("http://web.gamehost.example/tp/pingResponse.html?t="+UnityEngine.Random.Range(0, 99999));
		yield return pingwww;
		if(pingwww.error != null) {
			isInternetConnected = false;
			
			Debug.Log("Not connected to the internet!");
		} else {
			isInternetConnected = true;
		}
	}
	
	public void UpdatePlayerData() {
		bool isInCoreGame = false;
		
		if(Application.loadedLevelName == "CoreGame") {
			isInCoreGame = true;
		}		
		
		if(isInCoreGame) {
			// Comparing the stored level to the slider's previous value detects a rise, so this
			// must run before the sliders are updated below.
			if(pManager.GetSunLevel() > sunMeter.value && isInCoreGame) {		// on increase
				NGUITools.AddChild(sunMeter.gameObject, RoomController.FX_MeterIncrease_Energy);		// Play FX upon increase
				pManager.PlayAudio(pManager.sfx_meter_full);
			}
			if(pManager.GetLoveLevel() > loveMeter.value) {		// on increase
				NGUITools.AddChild(loveMeter.gameObject, RoomController.FX_MeterIncrease_Love);		// Play FX upon increase
				pManager.PlayAudio(pManager.sfx_meter_full);
			}
			if(pManager.GetWaterLevel() > waterMeter.value) {		// on increase
				NGUITools.AddChild(waterMeter.gameObject, RoomController.FX_MeterIncrease_Water);		// Play FX upon increase
				pManager.PlayAudio(pManager.sfx_meter_full);
			}
			if(pManager.GetHungerLevel() > hungerMeter.value) {		// on increase
				NGUITools.AddChild(hungerMeter.gameObject, RoomController.FX_MeterIncrease_Hunger);		// Play FX upon increase
				pManager.PlayAudio(pManager.sfx_meter_full);
			}
		}
		
		hungerMeter.value = pManager.GetHungerLevel();
		sunMeter.value = pManager.GetSunLevel();
		loveMeter.value = pManager.GetLoveLevel();
		waterMeter.value = pManager.GetWaterLevel();
		expMeter.value = pManager.GetExpMeter ();
		
		level.text = "LV." + pManager.GetLevel ().ToString ();
		coins.text = pManager.GetCoins ().ToString ();
	}
}
