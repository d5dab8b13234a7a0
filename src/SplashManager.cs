/*
 * Runs the startup splash: a logo fade, then a title fade, followed by asset downloads and the
 * MyGrove scene once something calls OnLoadNextLevel. The login handlers and CheckForInternet all
 * lead to OnLoadNextLevel, and its loading flag lets only the first accepted call start loadAsync.
 * loadAsync downloads the core tree asset bundle and every special tree bundle that is switched
 * on, drives the progress slider, and hands each bundle to the AssetBundleManager for extraction.
 * It reports the download time to Swrve when the core bundle was not cached, and only then
 * activates the next scene. Any download error ends the coroutine without loading the scene.
 */
using System.Collections;
using System.Collections.Generic;
using Swrve.ResourceManager;
using UnityEngine;

public class SplashManager : MonoBehaviour {
	public GameObject playerDataManager;
	[HideInInspector]
	public PlayerDataController pManager;

	/// <summary>
	/// Set by the first OnLoadNextLevel call that starts loadAsync and never cleared here, so later
	/// calls start nothing.
	/// </summary>
	private bool loading = false;
	private AsyncOperation async = null;
	private float loadProgress = 0f;

	public GameObject logoScreen;
	public GameObject splashScreen;
	public GameObject loadingPanel;
	public UISlider downloadProgressBar;
	public AssetBundleManager myABM;
	public GameObject m_Z3LoginButton;
	private AndroidJavaObject z3example;
	private AndroidJavaObject activityContext;
	private AndroidJavaClass activityClass;
	/// <summary>
	/// When false, OnLoadNextLevel does nothing.
	/// </summary>
	public bool splashOn = true;
	
	void Start() {

		Application.targetFrameRate = 60;

		// Whenever the FirstPlay key exists, FirstTimeStep is set to 9 on this launch.
		if (CryptoPlayerPrefs.HasKey("FirstPlay")) {
			CryptoPlayerPrefs.SetInt("FirstTimeStep", 9);
		}

		// IntroFlow waits on LogoScreen, which starts LegalScreen, which starts TitleScreen. None
		// of these later steps is waited on by the step that started it.
		StartCoroutine(IntroFlow());

		//AppsFlyer SDK
		AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
		AppsFlyer.trackAppLaunch();
	}

	public void OnZ3LoginComplete() {
		// LoadScreen runs up to its first yield inside StartCoroutine. The loading panel's fade
		// therefore starts before the fixed Z3ID is stored and saved and before the scene load
		// begins.
		StartCoroutine(LoadScreen());
		CryptoPlayerPrefs.SetString ("Z3ID", "TS0000");
		CryptoPlayerPrefs.Save ();
		this.OnLoadNextLevel();
	}

	public void OnZ3AutoLoginComplete(bool isLoggedIn) {
		// Shows the loading panel at once by setting its alpha instead of tweening it.
		loadingPanel.GetComponent<UIPanel>().alpha = 1f;
		this.OnLoadNextLevel();
	}

	public IEnumerator CheckForInternet() {
		Debug.Log ("CheckForInternet");
		// The random t value makes each ping URL differ, so a cached reply is not reused.
		WWW pingwww = new WWW ("http://web.sapling.example/tp/pingResponse.html?t=" + Random.Range (0, 99999));
		yield return pingwww;
		// A null error means the server answered. The login button is then relabelled Play! and
		// enabled rather than loading going on.
		if (pingwww.error == null) {
			Debug.Log ("Connected to the internet but login failed!");
			if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) {
				m_Z3LoginButton.GetComponentInChildren<UILabel>().text = "Play!";
				m_Z3LoginButton.GetComponent<UIButton>().enabled = true;
			} else {
				m_Z3LoginButton.GetComponentInChildren<UILabel>().text = "Play!";
				m_Z3LoginButton.GetComponent<UIButton>().enabled = true;
			}
		} else {
			// When the ping fails, the flow carries straight on to loading the next level.
			loadingPanel.GetComponent<UIPanel>().alpha = 1f;
			this.OnLoadNextLevel();
		}
	}
	IEnumerator PostLoginFlow() {
		this.OnLoadNextLevel();
	    yield return null;
	}

	IEnumerator IntroFlow() {

		yield return StartCoroutine(LogoScreen());
	}

	IEnumerator LogoScreen() {
		yield return new WaitForSeconds(2f);
		// After two seconds the logo fade starts, and the title screen follows without waiting for
		// that fade to finish.
		logoScreen.GetComponent<TweenAlpha>().PlayForward();
		StartCoroutine(LegalScreen());
	}

	IEnumerator LegalScreen() {
		yield return new WaitForSeconds(0f);
		StartCoroutine(TitleScreen());
	}

	IEnumerator TitleScreen() {
		splashScreen.GetComponent<TweenAlpha>().PlayForward();
		
		yield return new WaitForSeconds(2f);

		yield return new WaitForSeconds(0f);

		// Assigning the static delegate replaces any back-button handler set before this point.
		PlayerDataController.AndroidBackMethod = delegate {
			this.ReenableStartButton("Tree Story Android- native back-button pressed");
		};
	}

	public void ReenableStartButton(string info) {
	}

	IEnumerator LoadScreen() {
		loadingPanel.GetComponent<TweenAlpha>().PlayForward();
		yield return new WaitForSeconds(0f);
	}

	IEnumerator WelcomeScreen() {
		yield return new WaitForSeconds(1f);
	}

	public void OnZ3LoginButton() {

		this.OnZ3LoginComplete();
    }

	public void OnLoadNextLevel() {
		if (splashOn) {
			
			// The stored values True and False both start loading MyGrove. Any other stored string
			// starts nothing; for example, a lower-case "false" would not match.
			if (CryptoPlayerPrefs.HasKey ("SeedPlanting")) {
				if ((CryptoPlayerPrefs.GetString ("SeedPlanting") == "False") && !loading) {
					loading = true;
					StartCoroutine (loadAsync ("MyGrove"));
				} else if ((CryptoPlayerPrefs.GetString ("SeedPlanting") == "True") && !loading) {
					loading = true;
					StartCoroutine (loadAsync ("MyGrove"));
				}
			} else {
				// A missing key counts as a first run, so SeedPlanting is set to True before
				// loading.
				if (!loading) {
					loading = true;
					CryptoPlayerPrefs.SetString ("SeedPlanting", "True");
					StartCoroutine (loadAsync ("MyGrove"));
				}
			}
			
		}
	}
	IEnumerator loadAsync(string levelName) {
        Debug.Log("Downloading CoreAssets before moving to next scene...");

		//Download
		float startTime = -1;
		// startTime stays -1 when version 1 of this bundle is already cached, so the timing event
		// is only sent after a real download.
		if (!Caching.IsVersionCached("https://bundles.sapling.example/android/treespeciesassets.unity3d", 1)) {
			startTime = Time.realtimeSinceStartup;
		}
		// The cache entry is keyed by this URL and version 1, and changing either one forces a
		// fresh download.
		WWW dldAssetBundleWWW = WWW.LoadFromCacheOrDownload("https://bundles.sapling.example/android/treespeciesassets.unity3d",1);
		if (dldAssetBundleWWW.error != null) {
			Debug.LogError(dldAssetBundleWWW.error);
			yield break;
		}
		while (!dldAssetBundleWWW.isDone) {
			// progress runs from 0 to 1 and moves the slider each frame.
			downloadProgressBar.value = dldAssetBundleWWW.progress;
			yield return null;
		}
		// An error or a missing bundle ends the coroutine. The scene is not loaded, and because
		// loading stays true, later OnLoadNextLevel calls start nothing.
		if (dldAssetBundleWWW.error != null || dldAssetBundleWWW.assetBundle == null) {
			Debug.LogError(dldAssetBundleWWW.error);
			yield break;
		}

			myABM.coreAssets = dldAssetBundleWWW.assetBundle;
			myABM.ExtractNecessaryAssets();
		
		// Forces the bar full once the core bundle is extracted.
		downloadProgressBar.value = 1;

		if (startTime != -1) {
			// The duration is sent as seconds in text form: a start at 3.2 and a current time of
			// 10.7 give "7.5".
			SwrveComponent.Instance.SDK.NamedEvent("assetbundle.downloadtime",
				new Dictionary<string,string>() { {"download_duration", (Time.realtimeSinceStartup - startTime).ToString() }} );
		}

		// GET SWRVE RELEASE VARIABLES
		SwrveResourceManager resourceManager = SwrveComponent.Instance.SDK.ResourceManager;
		// Each attribute falls back to "-1" when Swrve has no value, and only the exact string "1"
		// switches a tree on.
		string swrve_release_balsam = resourceManager.GetResourceAttribute<string>("trees.releases",
			"balsam", "-1");
		string swrve_release_cherry = resourceManager.GetResourceAttribute<string>("trees.releases",
			"cherry", "-1");
		string swrve_release_dogwood = resourceManager.GetResourceAttribute<string>("trees.releases",
			"dogwood", "-1");
		string swrve_release_jacaranda = resourceManager.GetResourceAttribute<string>("trees.releases",
			"jacaranda", "-1");
		string swrve_release_japaneseMaple = resourceManager.GetResourceAttribute<string>("trees.releases",
			"japaneseMaple", "-1");
		string swrve_release_tulip = resourceManager.GetResourceAttribute<string>("trees.releases",
			"tulip", "-1");

		// SECOND DOWNLOAD FOR SPECIAL TREE RELEASES
		if (CryptoPlayerPrefs.GetInt("swrve_release_balsam", -1) == 1 || swrve_release_balsam == "1") {
			Debug.LogWarning("swrve_release_balsam WORKS NOW!!");
			//Download
			
			string specialTreeURL = "https://bundles.sapling.example/android/ts_balsamassets.unity3d";
			// The progress slider is reused, so it starts again from this bundle's own progress.
			WWW dldSpecialAssetBundleWWW = WWW.LoadFromCacheOrDownload(specialTreeURL,1);
			if (dldSpecialAssetBundleWWW.error != null) {
				Debug.LogError(dldSpecialAssetBundleWWW.error);
				// An error here ends the whole coroutine, skipping the later trees and the scene
				// load.
				yield break;
			}
			while (!dldSpecialAssetBundleWWW.isDone) {
				downloadProgressBar.value = dldSpecialAssetBundleWWW.progress;
				yield return null;
			}
			if (dldSpecialAssetBundleWWW.error != null || dldSpecialAssetBundleWWW.assetBundle == null) {
				Debug.LogError(dldSpecialAssetBundleWWW.error);
				yield break;
			}
			
					myABM.assets_balsam = dldSpecialAssetBundleWWW.assetBundle;
					myABM.ExtractAssets_balsam();
			// Saved only after the bundle downloaded and was extracted.
			CryptoPlayerPrefs.SetInt("swrve_release_balsam", 1);
		}
		
		// Same pattern as balsam, using the cherry bundle, fields and flag.
		if (CryptoPlayerPrefs.GetInt("swrve_release_cherry", -1) == 1 || swrve_release_cherry == "1") {
			Debug.LogWarning("CHERRYTREE WORKS NOW!!");
			//Download
			
			string specialTreeURL = "https://bundles.sapling.example/android/ts_cherryassets.unity3d";
			WWW dldSpecialAssetBundleWWW = WWW.LoadFromCacheOrDownload(specialTreeURL,1);
			if (dldSpecialAssetBundleWWW.error != null) {
				Debug.LogError(dldSpecialAssetBundleWWW.error);
				yield break;
			}
			while (!dldSpecialAssetBundleWWW.isDone) {
				downloadProgressBar.value = dldSpecialAssetBundleWWW.progress;
				yield return null;
			}
			if (dldSpecialAssetBundleWWW.error != null || dldSpecialAssetBundleWWW.assetBundle == null) {
				Debug.LogError(dldSpecialAssetBundleWWW.error);
				yield break;
			}
			
					myABM.assets_cherry = dldSpecialAssetBundleWWW.assetBundle;
					myABM.ExtractAssets_cherry();
			CryptoPlayerPrefs.SetInt("swrve_release_cherry", 1);
		}

		// Same pattern, using the dogwood bundle and flag.
		if (CryptoPlayerPrefs.GetInt("swrve_release_dogwood", -1) == 1 || swrve_release_dogwood == "1") {
			Debug.LogWarning("swrve_release_dogwood WORKS NOW!!");
			//Download
			
			string specialTreeURL = "https://bundles.sapling.example/android/ts_dogwoodassets.unity3d";
			WWW dldSpecialAssetBundleWWW = WWW.LoadFromCacheOrDownload(specialTreeURL,1);
			if (dldSpecialAssetBundleWWW.error != null) {
				Debug.LogError(dldSpecialAssetBundleWWW.error);
				yield break;
			}
			while (!dldSpecialAssetBundleWWW.isDone) {
				downloadProgressBar.value = dldSpecialAssetBundleWWW.progress;
				yield return null;
			}
			if (dldSpecialAssetBundleWWW.error != null || dldSpecialAssetBundleWWW.assetBundle == null) {
				Debug.LogError(dldSpecialAssetBundleWWW.error);
				yield break;
			}
			
					myABM.assets_dogwood = dldSpecialAssetBundleWWW.assetBundle;
					myABM.ExtractAssets_dogwood();
			CryptoPlayerPrefs.SetInt("swrve_release_dogwood", 1);
		}
		
		// Same pattern, using the jacaranda bundle and flag.
		if (CryptoPlayerPrefs.GetInt("swrve_release_jacaranda", -1) == 1 || swrve_release_jacaranda == "1") {
			Debug.LogWarning("jacaranda WORKS NOW!!");
			//Download
			
			string specialTreeURL = "https://bundles.sapling.example/android/ts_jacarandaassets.unity3d";
			WWW dldSpecialAssetBundleWWW = WWW.LoadFromCacheOrDownload(specialTreeURL,1);
			if (dldSpecialAssetBundleWWW.error != null) {
				Debug.LogError(dldSpecialAssetBundleWWW.error);
				yield break;
			}
			while (!dldSpecialAssetBundleWWW.isDone) {
				downloadProgressBar.value = dldSpecialAssetBundleWWW.progress;
				yield return null;
			}
			if (dldSpecialAssetBundleWWW.error != null || dldSpecialAssetBundleWWW.assetBundle == null) {
				Debug.LogError(dldSpecialAssetBundleWWW.error);
				yield break;
			}
			
					myABM.assets_jacaranda = dldSpecialAssetBundleWWW.assetBundle;
					myABM.ExtractAssets_jacaranda();
			CryptoPlayerPrefs.SetInt("swrve_release_jacaranda", 1);
		}
		
		// Same pattern, using the japaneseMaple bundle and flag.
		if (CryptoPlayerPrefs.GetInt("swrve_release_japaneseMaple", -1) == 1 || swrve_release_japaneseMaple == "1") {
			Debug.LogWarning("japaneseMaple WORKS NOW!!");
			//Download
			
			string specialTreeURL = "https://bundles.sapling.example/android/ts_japanesemapleassets.unity3d";
			WWW dldSpecialAssetBundleWWW = WWW.LoadFromCacheOrDownload(specialTreeURL,1);
			if (dldSpecialAssetBundleWWW.error != null) {
				Debug.LogError(dldSpecialAssetBundleWWW.error);
				yield break;
			}
			while (!dldSpecialAssetBundleWWW.isDone) {
				downloadProgressBar.value = dldSpecialAssetBundleWWW.progress;
				yield return null;
			}
			if (dldSpecialAssetBundleWWW.error != null || dldSpecialAssetBundleWWW.assetBundle == null) {
				Debug.LogError(dldSpecialAssetBundleWWW.error);
				yield break;
			}
			
					myABM.assets_japaneseMaple = dldSpecialAssetBundleWWW.assetBundle;
					myABM.ExtractAssets_japaneseMaple();
			CryptoPlayerPrefs.SetInt("swrve_release_japaneseMaple", 1);
		}
		// Same pattern, using the tulip bundle and flag; this is the last step before the scene
		// load.
		if (CryptoPlayerPrefs.GetInt("swrve_release_tulip", -1) == 1 || swrve_release_tulip == "1") {
			Debug.LogWarning("tulip WORKS NOW!!");
			//Download
			
			string specialTreeURL = "https://bundles.sapling.example/android/ts_tulipassets.unity3d";
			WWW dldSpecialAssetBundleWWW = WWW.LoadFromCacheOrDownload(specialTreeURL,1);
			if (dldSpecialAssetBundleWWW.error != null) {
				Debug.LogError(dldSpecialAssetBundleWWW.error);
				yield break;
			}
			while (!dldSpecialAssetBundleWWW.isDone) {
				downloadProgressBar.value = dldSpecialAssetBundleWWW.progress;
				yield return null;
			}
			if (dldSpecialAssetBundleWWW.error != null || dldSpecialAssetBundleWWW.assetBundle == null) {
				Debug.LogError(dldSpecialAssetBundleWWW.error);
				yield break;
			}
			
					myABM.assets_tulip = dldSpecialAssetBundleWWW.assetBundle;
					myABM.ExtractAssets_tulip();
			CryptoPlayerPrefs.SetInt("swrve_release_tulip", 1);
		}

		//Load Level
		AsyncOperation status = Application.LoadLevelAsync (levelName);
		// While activation is held off, progress stops at 0.9 once loading is done, so the loop
		// waits for that point before letting the scene switch.
		status.allowSceneActivation= false;
		while (status.progress < 0.9f) {
			yield return null;
		}
		status.allowSceneActivation = true;
		// Waits until the scene has been activated.
		yield return status;
	}
}
