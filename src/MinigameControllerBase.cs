/*
 * Base class for a timed minigame scene. It loads the shared UI scene and wires its pause, results
 * and ad buttons to its own methods, then runs a click-to-start Ready/Set/Go countdown and counts
 * a timer down each frame. Subclasses report progress through IncrementScore, IncrementCoins and
 * AddTimer. When a subclass starts the MinigameComplete coroutine, the score, coins and XP are
 * saved to encrypted prefs and the results panel is shown. From there the player can watch a
 * reward ad, replay by reloading the scene, or quit to the core game scene. The fields _paused,
 * _running and _minigameCompleteRan gate every stage, and the Android back button is rebound at
 * each stage to pause, unpause or quit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;


public class MinigameControllerBase : MonoBehaviour
{
    /// <summary>
    /// Appended to the type-derived prefix from GetPrefPrefix to form the per-minigame pref keys
    /// read and written by UpdateHighScore and SaveScore.
    /// </summary>
    private const string kHighScorePrefSuffix = "HighScore";
    private const string kPlayCountPrefSuffix = "PlayCount";
    public delegate void PauseChangedEventHandler(bool paused);
    /// <summary>
    /// Raised only from SetPause, and only when the paused state actually changes, with the new
    /// state as its argument.
    /// </summary>
    public event PauseChangedEventHandler PauseChanged;

    /// <summary>
    /// Length of one round in seconds. UpdateTimer cuts it to 30% when the time boost kicks in, so
    /// it changes during a round; reloading the scene restores the serialized value.
    /// </summary>
    [SerializeField] private float maxTime = 45;
    [SerializeField] private AudioClip _sfxSpecialPickup;
    [SerializeField] private AudioClip _sfxTap;

	/// <summary>
	/// Taken from the Z3Connector object in Start. It supplies the payout weights and multiples
	/// that ChooseRandomCoinGift draws from.
	/// </summary>
	private AdExtras m_adManager;

    /// <summary>
    /// True while the countdown runs. Update skips UpdateTimer entirely when this is false, which
    /// StopTimer sets during the intro, pauses and the results screen.
    /// </summary>
    private bool _running;
    /// <summary>
    /// Set once by MinigameComplete so its body runs a single time. Restart, ActuallyLoadLevel and
    /// Quit read it to tell a finished round from one left through the pause menu.
    /// </summary>
    private bool _minigameCompleteRan;
    /// <summary>
    /// Seconds left on the active timer; the HUD bar shows it as a fraction of maxTime.
    /// </summary>
    private float _currentTime;

    /// <summary>
    /// Playing time since the countdown began, not scaled by GetTimeScale. It is reset to 0 when
    /// the time boost starts, so after that it counts from the boost.
    /// </summary>
    protected float _gameTimeElapsed;
    public float GameTimeElapsed { get { return _gameTimeElapsed; } }

    private int score;
    private int coins;
    private int highScore;
    private bool newHighscore;
    public PlayerDataController pManager;

    /// <summary>
    /// Becomes true once the main timer has run out and the equipped boost has started the extra
    /// timer. From then on UpdateTimer just keeps counting down.
    /// </summary>
    bool timeBoostActivated = false;
    /// <summary>
    /// The slider that UpdateTimer fills. It is HUD_Timer during normal play and HUD_ExtraTimer
    /// after the boost starts.
    /// </summary>
    UISlider currentlyUsedTimer = null;


    /// <summary>
    /// Set by SetPause and by the intro countdown. UpdateTimer does nothing while it is true, even
    /// if _running is set.
    /// </summary>
    private bool _paused;

    public GameObject coin;
    public GameObject clock;

    protected MinigameUIController _minigameUIController;
    public MinigameUIController MinigameUIController {
        get { return _minigameUIController; }
    }

    /// <summary>
    /// Kept so that ShowNotification can stop the notification already on screen before starting a
    /// new one; both share the single HUD label.
    /// </summary>
    private IEnumerator _notificationCoroutine;

    private bool _debugStopTimer;

	/// <summary>
	/// Timer bar colours: UpdateTimer uses the low one once less than a quarter of maxTime remains.
	/// </summary>
	Color timerColor_normal = new Color(0.55f, 0.55f, 1f);
	Color timerColor_low = new Color(1f, 0.3f, 0.3f);
    
    /// <summary>
    /// Stops the high-score sound in UpdateHighScore from playing more than once per run, since
    /// UpdateHighScore runs on every score change.
    /// </summary>
    private bool _highscoreBeat = false;

    /// <summary>
    /// Static, so it keeps counting across scene reloads (Restart reloads the level); Start
    /// increments it each time.
    /// </summary>
    private static int startCount = 0;
    
    // Music
    private AudioSource musicSource;
    
    // ad
    public int adTrigger = 0;

    // Camera
    private Camera _camera;
    /// <summary>
    /// Looks up Camera.main once and caches it. The lookup runs again only if the cached camera has
    /// been destroyed or was never found.
    /// </summary>
    public Camera MainCamera {
        get {
            if (_camera == null) {
                _camera = Camera.main;
            }
            return _camera;
        }
    }
    private Camera _uiCamera;
    /// <summary>
    /// The UI camera is the first Camera found on the direct children of the UI controller's
    /// parent, so _minigameUIController must be set before this is first read.
    /// </summary>
    public Camera UICameraUnityCamera {
        get {
            if (_uiCamera == null) {
                _uiCamera = Utilities.GetComponentInImmediateChildren<Camera>(MinigameUIController.transform.parent);
            }
            return _uiCamera;
        }
    }
    private CameraShake _cameraShake;
    /// <summary>
    /// Adds a CameraShake to the main camera the first time it is needed. Returns null when there
    /// is no main camera, which the ShakeCamera overloads check for.
    /// </summary>
    private CameraShake CameraShake {
        get {
            if (_cameraShake == null && MainCamera != null) {
                _cameraShake = Utilities.GetOrAddComponent<CameraShake>(MainCamera);
            }
            return _cameraShake;
        }
    }

    // Sfx
    Dictionary<AudioClip, AudioSource> _clipToSource = new Dictionary<AudioClip, AudioSource>();

	//vibration variable
	protected bool isVibrationOn  = true;  

    /// <summary>
    /// The UI scene is loaded additively here, so its MinigameUIController exists by the time Start
    /// runs FindObjectOfType.
    /// </summary>
    protected virtual void Awake() {
        Application.targetFrameRate = 60;
        Application.LoadLevelAdditive("UIScene");
    }

	/// <summary>
	/// The order matters here. The UI controller must be found before any button is wired, and
	/// pManager is read right after that for the boost, paid and audio settings. The intro
	/// coroutine starts last, once the HUD state and music are in place.
	/// </summary>
	protected virtual void Start () {
        
        _running = false;
        _highscoreBeat = false;
		// Needs an object named Z3Connector with an AdExtras component in the loaded scenes; Find
		// or GetComponent failing here stops the rest of Start.
		m_adManager = GameObject.Find("Z3Connector").GetComponent<AdExtras>();
        _minigameCompleteRan = false;
        
        // Maps each child AudioSource by its clip so that PlaySound reuses it. When two children
        // share a clip, the first one found is kept.
        foreach (AudioSource source in gameObject.GetComponentsInChildren<AudioSource>()) {
            if (source.clip == null) {
                continue;
            }
            if (!_clipToSource.ContainsKey(source.clip)) {
                _clipToSource.Add(source.clip, source);
            }
        }
        GameObject pm = GameObject.Find("PlayerDataManager");
        if(pm){
			pManager = pm.GetComponent<PlayerDataController>();
		}

        // The UI comes from the additively loaded scene, so it is found by type rather than by
        // reference. The panels are hidden until ReadySetGo shows the HUD.
        _minigameUIController = MinigameUIController.FindObjectOfType<MinigameUIController>();
        _minigameUIController.pause.SetActive(false);
        _minigameUIController.results.SetActive(false);
        _minigameUIController.hud.SetActive(false);
        _minigameUIController.Fade.Begin(0.77f, .0001f, false);
        
        _minigameUIController.HUD_PauseButton.onClick.Add(new EventDelegate(Pause));
        // The extra timer bar is shown up front only when a time boost is equipped; UpdateTimer
        // switches to it when the main timer runs out.
        if (pManager.timeBoostEquipped) {
            _minigameUIController.HUD_ExtraTimer.gameObject.SetActive(true);
        }
        timeBoostActivated = false;
        
        if (_minigameUIController.Pause_ResumeButton) {
		    _minigameUIController.Pause_ResumeButton.onClick.Add(new EventDelegate(UnPause));
        }
        if (_minigameUIController.Pause_CloseButton) {
            _minigameUIController.Pause_CloseButton.onClick.Add(new EventDelegate(UnPause));
        }
        if (_minigameUIController.Pause_QuitButton) {
            _minigameUIController.Pause_QuitButton.onClick.Add(new EventDelegate(Quit));
        }
        if (_minigameUIController.Pause_RestartButton) {
            _minigameUIController.Pause_RestartButton.onClick.Add(new EventDelegate(Restart));
        }
		_minigameUIController.Pause_MusicToggle.onChange.Add(new EventDelegate(ToggleAudio));
		_minigameUIController.Pause_VibrateToggle.onChange.Add(new EventDelegate(ToggleVibration));
        

        _minigameUIController.Results_PlayAgainButton.onClick.Add(new EventDelegate(Restart));
		_minigameUIController.Results_QuitButton.onClick.Add(new EventDelegate(Quit));
        _minigameUIController.Results_QuitLabel.text = Localization.Get("buttonQuit");
        _minigameUIController.Pause_QuitLabel.text = Localization.Get("buttonQuit");
        
        // Only unpaid players get an ad handler on the results button. The button itself stays
        // hidden below until MinigameComplete finds an ad ready.
        if (!pManager.paid)
            _minigameUIController.Results_AdButton.onClick.Add(new EventDelegate(ShowAd));
        else
            _minigameUIController.Results_AdButton.gameObject.SetActive(false);
        _minigameUIController.Results_SocialIOS.onClick.Add(new EventDelegate(MGBase_Score));
        _minigameUIController.Results_SocialAndroid.onClick.Add(new EventDelegate(MGBase_Score));
        
        _minigameUIController.Results_QuitButton.enabled = false;
        Utilities.SetActive(_minigameUIController.HUD_NotificationLabel, false);
        _minigameUIController.HUD_NotificationCoinTemplate.SetActive(false);
        foreach (GameObject sparkle in _minigameUIController.HUD_NotificationCoinSparkles) {
            sparkle.SetActive(false);
        }

        CoreGameMusic cgm = GameObject.Find("CoreGameMusic").GetComponent<CoreGameMusic>();
        
        // other minigames need to set the musicLoops properly
        if (cgm.miniGameLoops!=null && cgm.miniGameLoops.Count >= 1)
        {
            musicSource = PlaySound(Utilities.RandomElement(cgm.miniGameLoops), 1f);
        } else {
            musicSource = PlaySound(_minigameUIController.defaultBGMusic, 1f);;
        }
        musicSource.loop = true;
        
        musicSource.volume = 0.6f;
        GameObject.Find("CoreGameMusic").GetComponent<CoreGameMusic>().StopBGMusic();

        // The pause toggles are set from the saved settings before the settings are applied, so
        // the toggles and the actual audio and vibration state agree.
        _minigameUIController.Pause_MusicToggle.value = pManager.isAudioOn;
        _minigameUIController.Pause_VibrateToggle.value = pManager.isVibrationOn;
        SetCorrectAudio();
        SetCorrectVibration();
        
        // ADS WIDGETS
        Debug.Log("init reward widgets");
        Utilities.SetActive(_minigameUIController.Reward_Banner, false);
        // AD ENDS

        _minigameUIController.Results_AdButton.gameObject.SetActive(false);
        
        Debug.Log("reset reward banner to hidden");
        // Rewinds the reward banner tween so that PlayForward in OnAdFinished animates it in from
        // the start.
        _minigameUIController.Reward_Banner.GetComponent<UITweener>().ResetToBeginning();

        // Shows the stored high score and a zero score before play begins.
        UpdateHighScore();
        UpdateScoreUI();
            
        StartCoroutine(LoadRandomTreeFact());
        StartCoroutine(ReadySetGo());
        
        // During the intro and in play the back button opens the pause menu. SetPause and
        // MinigameComplete swap this handler as the state changes.
        PlayerDataController.AndroidBackMethod = () => {
            Pause();
        };

        startCount++;
        SwrveComponent.Instance.SDK.NamedEvent("minigame.timetokenused",  new Dictionary<string, string>{{"minigamename", GetPrefPrefix()}});
	}


    /// <summary>
    /// Waits for the first mouse button press, then shows Ready, Set and Go about one second apart
    /// in real time, then starts the timer. Real time is used so the steps are not tied to
    /// Time.timeScale. _paused stays true until Go, so UpdateTimer cannot run down the clock during
    /// the intro.
    /// </summary>
    public IEnumerator ReadySetGo()
    {
        Utilities.SetActive(_minigameUIController.ReadySetGoGO, true);
        _paused = true;
        StopTimer();
        _minigameUIController.hud.SetActive(true);
        _minigameUIController.HUD_Timer.value = 1;
        Utilities.SetActive(_minigameUIController.HUD_PauseButton, false);
        
        
        // wait for click
        while (!Input.GetMouseButtonDown(0)) {
            yield return null;
        }
        
        _minigameUIController.ReadySetGoGO.text = Localization.Get("miniGames_ready"); // "Ready"; begin button clicked
        AudioSource.PlayClipAtPoint(MinigameUIController.Game_ReadySetGoSFX._audioClip, Vector3.zero, MinigameUIController.Game_ReadySetGoSFX._volume); // play the READY announcer audio
        float pauseEndTime = Time.realtimeSinceStartup + 1f;
        while(Time.realtimeSinceStartup < pauseEndTime) {
            yield return null;
        }

        _minigameUIController.ReadySetGoGO.text =  Localization.Get("miniGames_set"); // "Set";
        // Adding to the previous deadline instead of reading the clock again keeps Set ending two
        // seconds after Ready was shown, however late the frame that ended Ready ran.
        pauseEndTime = pauseEndTime + 1f;
        while (Time.realtimeSinceStartup < pauseEndTime) {
            yield return null;
        }

        
        _minigameUIController.ReadySetGoGO.text = Localization.Get("miniGames_go"); //"Go!"

        // The timer is refilled only at Go, so time added or removed before this point is
        // overwritten.
        _currentTime = maxTime; // start the timer at the very beginning
        
        _minigameUIController.pause.SetActive(false);
        _minigameUIController.results.SetActive(false);
        _minigameUIController.hud.SetActive(true);
        
        _paused = false;
        StartTimer();
        SwrveComponent.Instance.SDK.NamedEvent("minigame.start", new Dictionary<string, string>{{"minigamename", GetPrefPrefix()}});
        Utilities.SetActive(_minigameUIController.HUD_PauseButton, true);
        _minigameUIController.Fade.Begin(0f, .01f, false);

        StartCoroutine(ReadySetGoFadeOut());
	}

    /// <summary>
    /// Lowers the label's alpha by 0.01 per step, and each step waits at least 10 ms of real time.
    /// From full alpha that is about 100 steps, so the fade takes at least a second.
    /// </summary>
    public IEnumerator ReadySetGoFadeOut()
    {
        while (_minigameUIController.ReadySetGoGO.alpha > 0) {
            float fadeOutTime = Time.realtimeSinceStartup + .01f;
            _minigameUIController.ReadySetGoGO.alpha -= .01f;
            while (Time.realtimeSinceStartup < fadeOutTime) {
                yield return null;
            }
        }
        Utilities.SetActive(_minigameUIController.ReadySetGoGO, false);
    }
    
    /// <summary>
    /// Subclasses that override Update must call this base version, or the timer never advances.
    /// </summary>
    protected virtual void Update () {
        if (_running) {
            UpdateTimer();
        }
    }

    
    /// <summary>
    /// Counts the timer down by deltaTime times GetTimeScale. If the next step would reach zero and
    /// a boost is equipped, it switches to an extra timer instead of hitting zero. Example with
    /// maxTime 45: the main bar empties, then _currentTime and maxTime both become 13.5, so the
    /// extra bar starts full. Without a boost the timer is held at exactly 0.
    /// </summary>
    private void UpdateTimer() {
        
        if (!_paused) {
            // we are not paused = we are playing game, so we do xp, timer and other stuff 
            if (!timeBoostActivated) {
                if (_currentTime - Time.deltaTime * GetTimeScale() > 0) {
                    _currentTime -= Time.deltaTime * GetTimeScale();
                    currentlyUsedTimer = _minigameUIController.HUD_Timer;
                } else if (pManager.timeBoostEquipped) {
                    timeBoostActivated = true;
                    _gameTimeElapsed = 0;
                    // _currentTime is set before maxTime is cut, so both take 30% of the original
                    // value.
                    _currentTime = .3f * maxTime;
                    maxTime = .3f * maxTime;
                    _minigameUIController.HUD_Timer.gameObject.SetActive(false);
                    currentlyUsedTimer=_minigameUIController.HUD_ExtraTimer;
                } else {
                    _currentTime = 0;
                }
            } else {
                _currentTime -= Time.deltaTime * GetTimeScale();
            }
            
            // The bar is filled only while HUD_Timer is enabled, so ToggleTimerSprite, which
            // toggles active state, does not stop the fill.
            if(_minigameUIController.HUD_Timer.enabled==true)
                currentlyUsedTimer.value = _currentTime / maxTime;
            
            _gameTimeElapsed += Time.deltaTime;
            
            // Below a quarter of the timer the music speeds up to pitch 1.25 and the bar turns
            // red. With maxTime 45 that happens with under 11.25 seconds left.
            if (_currentTime / maxTime < 0.25f) {
                musicSource.pitch = 1.25f;

                _minigameUIController.HUD_Timer.foregroundWidget.color = timerColor_low;
            } else {
                musicSource.pitch = 1.0f;

                _minigameUIController.HUD_Timer.foregroundWidget.color = timerColor_normal;
            }
        }
    }
    
    public void ToggleTimerSprite(bool inState) {
        if (_minigameUIController.HUD_Timer) {
            Utilities.SetActive(_minigameUIController.HUD_Timer, inState);
        }
    }


    /// <summary>
    /// Multiplier on how fast the countdown drains. Subclasses override it to speed up or slow down
    /// the clock without changing _gameTimeElapsed.
    /// </summary>
    protected virtual float GetTimeScale() {
        return 1f;
    }

    /// <summary>
    /// True during the intro, pauses and after the round ends, because StopTimer clears _running in
    /// each of those.
    /// </summary>
    public bool IsPaused
    {
        get { return _paused || !_running;}
    }
    
    /// <summary>
    /// Darkens the screen and shows the pause panel. Also bound to the HUD pause button and,
    /// through AndroidBackMethod, to the back button.
    /// </summary>
    public virtual void Pause() {
        MinigameUIController.Fade.Begin(.9f, .1f, true);
        SetPause(true, true);
    }

    public virtual void UnPause() {
        MinigameUIController.Fade.Begin(0f, .1f, true);
        SetPause(false, true);
        SwrveComponent.Instance.SDK.NamedEvent("minigame.pausemenu", new Dictionary<string, string>{{"choice", "resume"}});
    }

    /// <summary>
    /// A no-op when the state is unchanged. Otherwise it hides any leftover intro text, sets the
    /// global Time.timeScale to near zero or back to 1, and stops or starts the timer. It then
    /// rebinds the back button so that it reverses the pause.
    /// </summary>
    public void SetPause(bool state, bool showPauseMenu) {
        if (_paused == state) {
            return;
        }
        
        Utilities.SetActive(_minigameUIController.ReadySetGoGO, false);

        _paused = state;
        Time.timeScale = state ? 0.0000000001f : 1f;
        
        if (showPauseMenu) {
            MinigameUIController.pause.SetActive(_paused);
        }
        
        if (_paused) {
            StopTimer();
            PlayerDataController.AndroidBackMethod = () => {
                UnPause();
            };

        } else {
            StartTimer();
            PlayerDataController.AndroidBackMethod = () => {
                Pause();
            };
        }
        
        if (PauseChanged != null) {
            PauseChanged(_paused);
        }
    }

    /// <summary>
    /// Only one notification shows at a time. A new call stops the running coroutine, and the new
    /// one moves the same label to the new spot.
    /// </summary>
    public void ShowNotification(string text, Vector3 worldPos, Color? inColor = null) {
        if (_notificationCoroutine != null) {
            StopCoroutine(_notificationCoroutine);
        }
        _notificationCoroutine = ShowNotificationCoroutine(text, worldPos, inColor);
        StartCoroutine(_notificationCoroutine);
    }

    /// <summary>
    /// Projects the world position through the main camera into the UI camera's space at the
    /// label's own depth. The label then floats up 0.3 units over 1.6 seconds. Its scale rises to
    /// 1.2 within about the first 17% of that time, with a wobble that dies away as it goes. Alpha
    /// is 5 - 5*pct, which stays above 1 until pct 0.8 (about 1.28 s) and then fades to 0.
    /// </summary>
    private IEnumerator ShowNotificationCoroutine(string text, Vector3 worldPos, Color? inColor = null) {
        UILabel notificationLabel = _minigameUIController.HUD_NotificationLabel;
        float previousZ = notificationLabel.transform.GetZ();
        notificationLabel.text = "[i]"+text+"[/i]";
        Utilities.SetActive(notificationLabel, true);
        Vector3 newPosition = UICameraUnityCamera.ScreenToWorldPoint(MainCamera.WorldToScreenPoint(worldPos));
        newPosition.z = previousZ;
        notificationLabel.cachedTransform.position = newPosition;

        Vector3 basePos = notificationLabel.cachedTransform.position;


        // set appropriate placement
        Vector2 viewportPoint = MainCamera.WorldToViewportPoint(worldPos);
        // Labels near the screen edges are pinned on their outer side so the text grows inward.
        // For example, a point at viewport x 0.8 gets a right pivot.
        if (viewportPoint.x > 0.7f) {
            notificationLabel.pivot = UIWidget.Pivot.Right;
        } else if (viewportPoint.x < 0.3f) {
            notificationLabel.pivot = UIWidget.Pivot.Left;
        } else {
            notificationLabel.pivot = UIWidget.Pivot.Center;
        }
        
        
        const float duration = 1.5f + .1f;
        float t = 0;
        while (t < duration) {
            t+=Time.deltaTime;
            float pct = t / duration;
            newPosition = basePos + Vector3.up * pct * 0.3f;
            newPosition.z = previousZ;
            notificationLabel.cachedTransform.position = newPosition;
            notificationLabel.cachedTransform.SetUniformLocalScale(Mathf.Min(1.2f,pct * 7f) + .3f * Mathf.Sin(Time.timeSinceLevelLoad * 10f) * (1 - pct));

            float alpha = 5 - (5 * pct);
            notificationLabel.alpha = alpha;
            if (!inColor.HasValue) {
                // With no colour given, each channel cycles on its own sine wave during the
                // animation.
                notificationLabel.color = new Color(Mathf.Sin(pct * 8) + 1.3f, Mathf.Sin(pct * 12 + 1) + 1.3f, Mathf.Sin(pct * 21 + 2) + 1.3f);
            } else {
                Color newColor = inColor.Value;
                newColor.a = alpha;
                notificationLabel.color = newColor;
            }
            // The outline uses the inverse of the current text colour so the text stays readable
            // against it.
            notificationLabel.effectColor = new Color(1 - notificationLabel.color.r, 1 - notificationLabel.color.g, 1 - notificationLabel.color.b);

            yield return null;
        }
        
        Utilities.SetActive(notificationLabel, false);
    }
    
    /// <summary>
    /// Spawns count coin icons from the hidden template, spread to the right of worldPos across 0.7
    /// world units. With count 3 the offsets are 0.175, 0.35 and 0.525. Each coin gets a copy of
    /// every sparkle template, set to follow the coin's CoinSprite child. The loop runs zero times
    /// for a count of 0 or less.
    /// </summary>
    public void ShowCoinNotification(Vector3 worldPos, int count) {
        for (int i = 0; i < count; i++) {
            float offset = (float)(i+1) / (float)(count+1) * 0.7f;
            Vector3 spawnPos = UICameraUnityCamera.ScreenToWorldPoint(MainCamera.WorldToScreenPoint(worldPos + Vector3.right * offset));
            spawnPos.z = MinigameUIController.bottomMatte.cachedTransform.GetZ();
            GameObject notification = Instantiate(_minigameUIController.HUD_NotificationCoinTemplate, spawnPos, Quaternion.identity) as GameObject;
            notification.transform.parent = _minigameUIController.HUD_NotificationCoinTemplate.transform.parent;
            notification.transform.SetUniformLocalScale(1.0f);
            notification.SetActive(true);
            
            foreach (GameObject sparkle in _minigameUIController.HUD_NotificationCoinSparkles) {
                GameObject newSparkle = Instantiate(sparkle, spawnPos, Quaternion.identity) as GameObject;
                newSparkle.transform.parent = sparkle.transform.parent;
                newSparkle.transform.SetUniformLocalScale(1.0f);
                newSparkle.GetComponent<ObjectFollower>().objectToFollow = notification.transform.Find("CoinSprite").gameObject;
                newSparkle.SetActive(true);
            }
        }
    }
    
    /// <summary>
    /// Unlike the other overload, this one does not project through the cameras. worldPos is used
    /// as a local position under the template's parent, all coins stack at the same spot, and the
    /// coin is scaled by scale while the sparkles stay at 1.
    /// </summary>
    public void ShowCoinNotification(Vector3 worldPos, int count, float scale) {
        for (int i = 0; i < count; i++) {
            Vector3 spawnPos = worldPos;
            spawnPos.z = MinigameUIController.bottomMatte.cachedTransform.GetZ();
            GameObject notification = Instantiate(_minigameUIController.HUD_NotificationCoinTemplate, spawnPos, Quaternion.identity) as GameObject;
            notification.transform.parent = _minigameUIController.HUD_NotificationCoinTemplate.transform.parent;
            notification.transform.localPosition = spawnPos;
            notification.transform.SetUniformLocalScale(scale);
            notification.SetActive(true);
            
            foreach (GameObject sparkle in _minigameUIController.HUD_NotificationCoinSparkles) {
                GameObject newSparkle = Instantiate(sparkle, spawnPos, Quaternion.identity) as GameObject;
                newSparkle.transform.parent = sparkle.transform.parent;
                newSparkle.transform.SetUniformLocalScale(1.0f);
                newSparkle.GetComponent<ObjectFollower>().objectToFollow = notification.transform.Find("CoinSprite").gameObject;
                newSparkle.SetActive(true);
            }
        }
    }
    
    /// <summary>
    /// Subclasses start this when a round ends. On the first run it stops the music and the timer,
    /// saves the score and coins, updates lifetime coins and the leaderboard, and decides whether
    /// to offer an ad. After 1.5 seconds it shows the results panel. Later runs do nothing, so
    /// ending a round twice cannot add coins twice.
    /// </summary>
    public IEnumerator MinigameComplete() {
        if (!_minigameCompleteRan) {
            _minigameCompleteRan = true;
            
            PlayerDataController.AndroidBackMethod = () => {
                Quit();
            };

            // Equipping the time boost lasts for one round only.
            pManager.timeBoostEquipped = false; //if timeBoost is equipped, set it to false so that it is not automatically equipped again next time you load bird house

			//stop minigame music
            musicSource.Stop();

            AudioSource.PlayClipAtPoint(MinigameUIController.Results_EndSFX._audioClip, Vector3.zero, MinigameUIController.Results_EndSFX._volume); // play sound when showing results

            StopTimer();
            SaveScore();
            
			//increment lifetime coin score for birdhouse
			pManager.AddLifetimeWonCoins(coins);

            MinigameUIController.Fade.Begin(.8f, 1f, false);
            
            StartCoroutine(SlightQuitButtonDelay());
            
            // Lifetime coins grow here by the round's coins, and OnAdFinished adds any ad bonus
            // later. The leaderboard gets the new total, submitted under a separate ID for paid
            // and unpaid builds.
            CryptoPlayerPrefs.SetInt("LifetimeCoins",CryptoPlayerPrefs.GetInt("LifetimeCoins") + coins);

            if(pManager.paid)
            {
                GameObject.Find("Z3Connector").GetComponent<Z3Manager>().Z3SubmitScore("com.treestorypaid.lb.coins", CryptoPlayerPrefs.GetInt("LifetimeCoins"));
            }
            else
            {
                GameObject.Find("Z3Connector").GetComponent<Z3Manager>().Z3SubmitScore("com.treestory.lb.coins", CryptoPlayerPrefs.GetInt("LifetimeCoins"));
            }

            if (!pManager.paid) {
                if (Z3AdColonyManager.IsAdAvailable() || Z3UnityAdsManager.IsReady()) {
                    Debug.Log("setting ad button ON");
                    _minigameUIController.Results_AdButton.gameObject.SetActive(true);
                    _minigameUIController.Results_AdButton.isEnabled = true;
                } else {
                    _minigameUIController.Results_AdButton.gameObject.SetActive(false);
                }
            }
            
            yield return new WaitForSeconds(1.5f);
            
            MinigameUIController.pause.SetActive(false);
            MinigameUIController.hud.SetActive(false);
            MinigameUIController.results.SetActive(true);

            if (CryptoPlayerPrefs.GetInt("MiniGameTickets")>0) {
                
            }
            else {
				// With no tickets left and not enough sun for another round (sun minus cost of 0
				// or less), Play Again is swapped for an out-of-energy label and its button is
				// rebound to Quit.
				if (pManager.GetSunLevel() - pManager.miniGameCost <= 0) {
                    MinigameUIController.Results_PlayAgainLabel.SetActive(false);
                    MinigameUIController.Results_PlayAgainSprite.SetActive(false);
                    MinigameUIController.Results_PlayAgainLabel_OOE.SetActive(true);
					pManager.wantsEnergyForMinigame = true;
					
					// redirecting all inputs
					MinigameUIController.Results_PlayAgainButton.onClick.Clear();
					MinigameUIController.Results_PlayAgainButton.onClick.Add(new EventDelegate(Quit));
                }
            }

            MinigameUIController.Results_ScoreNumeral.text = score.ToString();
            MinigameUIController.Results_HighScoreLabel.text = (Localization.Get("miniGames_highScore")+highScore);
            MinigameUIController.Results_CoinsLabel.gameObject.GetComponent<CoinsCounter>().StartCountingTo(coins);

			// Same XP formula as SaveScore: coins times the XP rate, then a multiplier for forests
			// of 0, 1 or 2 trees. With 3 or more trees no multiplier applies. Only the integer
			// part is shown.
			float addXP = coins * (pManager == null ? 1.0f : (pManager.XPMiniGameRate));

			if(pManager.numTreesInMyForest == 0)
				addXP *= pManager.ZeroTreeMult;
			else if(pManager.numTreesInMyForest == 1)
				addXP *= pManager.OneTreeMult;
			else if(pManager.numTreesInMyForest == 2)
				addXP *= pManager.TwoTreeMult;

            MinigameUIController.Results_XPLabel.text = ((int)addXP).ToString();

            MinigameUIController.Results_NewRecordIcon.SetActive(newHighscore);
            MinigameUIController.Results_BGVfx.SetActive(true);
            SwrveComponent.Instance.SDK.NamedEvent("minigame.played", new Dictionary<string, string>{{"minigamename", GetPrefPrefix()}});
        }
    }
    
    /// <summary>
    /// Reads the tree-facts XML for the current language code (ES, PT, or the default file), pauses
    /// one frame, then puts a random fact on the results panel. Random.Range's upper bound is
    /// exclusive, so the index is always below Count.
    /// </summary>
    public IEnumerator LoadRandomTreeFact() {
        Debug.Log("Localization code for Minigame :"+ Localization.Get("Code"));
        string conts;
        if (Localization.Get("Code")=="ES")
            conts = File.ReadAllText(RoomController.treeFactsSpanishLocalPath);
        else if (Localization.Get("Code")=="PT")
            conts = File.ReadAllText(RoomController.treeFactsPortugueseLocalPath);

        else
            conts = File.ReadAllText(RoomController.treeFactsLocalPath);
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(conts);
        
        yield return xmlDoc;
        
        XmlNodeList factsList = xmlDoc.SelectNodes("TreeFactData/treefact/treefact");
        if (factsList != null) {
            int factsLength = factsList.Count;
            MinigameUIController.Results_TreeFactLabel.text = factsList[UnityEngine.Random.Range(0, factsList.Count)].InnerText;
            
        } else {
            MinigameUIController.Results_TreeFactLabel.text = "A study of 10 cities found community forests save an average of one life each year."; // fallback
        }
    }
    
    /// <summary>
    /// After a finished round, a replay costs one ticket if any are left, otherwise the minigame's
    /// sun cost, and plays a minus-energy effect. A restart from the pause menu is free. timeScale
    /// is reset because a pause leaves it near zero.
    /// </summary>
    public void Restart() {
        if (_minigameCompleteRan) {
            SwrveComponent.Instance.SDK.NamedEvent("minigame.replay",  new Dictionary<string, string>{{"minigamename", GetPrefPrefix()}});
        } else {
            SwrveComponent.Instance.SDK.NamedEvent("minigame.pausemenu", new Dictionary<string, string>{{"choice", "restart"}});
        }
        
        if (_minigameCompleteRan) {
            GameObject fx = NGUITools.AddChild(MinigameUIController.Results_PlayAgainButton.gameObject, RoomController.FX_MinusEnergy);
            fx.transform.localPosition += new Vector3(-188f,0f,0f);
            if (CryptoPlayerPrefs.GetInt("MiniGameTickets") > 0) { // if we have tickets, use a ticket to pay
                CryptoPlayerPrefs.SetInt("MiniGameTickets", CryptoPlayerPrefs.GetInt("MiniGameTickets")-1);    
            } else { // tickets = 0 ==> charge regular sunshine
				pManager.SetSunLevel(pManager.GetSunLevel() - pManager.miniGameCost);    
            }
        }
        
        Time.timeScale = 1f;
        StartCoroutine(ActuallyLoadLevel());
    }

    /// <summary>
    /// After a finished round the reload waits one second so the minus-energy effect can be seen. A
    /// restart from the pause menu waits one frame.
    /// </summary>
    private IEnumerator ActuallyLoadLevel() {
        if (_minigameCompleteRan) {
            yield return new WaitForSeconds(1f);
        } else {
            yield return null;
        }
        Application.LoadLevel(Application.loadedLevel);
    }
    
    public void DisplayAchievements() {
    }
    
    /// <summary>
    /// Restores gravity and fixed timestep from the saved originals, since a minigame may change
    /// them. It then shows a loading label and may play a passive ad before going to the core game.
    /// That ad plays only if fewer than 2 have been shown, the delay since the last one has passed,
    /// and one is available; in every other case the core game loads at once.
    /// </summary>
    public void Quit() {
        Physics.gravity = PlayerDataController.superOriginalGravity;
        Time.fixedDeltaTime = PlayerDataController.superOriginalFixedDelta;
        
        if (!_minigameCompleteRan) {
            SwrveComponent.Instance.SDK.NamedEvent("minigame.pausemenu", new Dictionary<string, string>{{"choice", "quit"}});
        }
        
        _minigameUIController.Results_QuitLabel.text = Localization.Get("buttonLoading");
        _minigameUIController.Pause_QuitLabel.text = Localization.Get("buttonLoading");
        _minigameUIController.Results_QuitButton.enabled = false;
        Time.timeScale = 1f;

        if (pManager.passiveAdsShownCount < 2)
        {
            if ((System.DateTime.Now - pManager.lastPassiveAdCheckpoint).TotalSeconds >= pManager.delayForPassiveAd)
            {
                if (Z3AdColonyManager.IsAdAvailable())
                {
                    Z3AdColonyManager.PlayAVideo(OnAdFinished);
                    // adTrigger 1 tells OnAdFinished that this ad came from quitting, so it counts
                    // the ad and loads the core game instead of granting coins.
                    adTrigger = 1;
                }
                else
                    ActuallyLoadCoreGame();
            }
            else
                ActuallyLoadCoreGame();
        }
        else
            ActuallyLoadCoreGame();
        
    }

    public void ActuallyLoadCoreGame()
    {
        Application.LoadLevel("CoreGame");
    }
    
    /// <summary>
    /// Reward ad from the results button. It tries the first ad provider, then falls back to the
    /// second. The ad button and quit button are disabled while the ad plays. adTrigger 0 sends the
    /// finish callback down the reward path.
    /// </summary>
    public void ShowAd() 
    {
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			AppsFlyer.trackEvent("ShowAd", pManager.GetName());
		}	

        if (Z3AdColonyManager.IsAdAvailable())
        {
            Z3AdColonyManager.PlayAVideo(OnAdFinished);
        }
        else if (Z3UnityAdsManager.IsReady())
        {
            Z3UnityAdsManager.ShowAd(OnUnityAdsFinished);
        }
        _minigameUIController.Results_QuitButton.enabled = false;
        StopCoroutine("SlightButtonDelay");
        _minigameUIController.Results_AdButton.gameObject.SetActive(false);

        adTrigger = 0;
    }

    /// <summary>
    /// This callback takes no result argument, so a finished ad from this provider always counts as
    /// rewarded.
    /// </summary>
    public void OnUnityAdsFinished()
    {
        OnAdFinished(true);
    }

    /// <summary>
    /// adTrigger 0 means a reward ad from the results screen: a rewarded finish multiplies the
    /// round's coins and saves the bonus. adTrigger 1 means a passive ad on quit: it is counted,
    /// the ad timer restarts, and the core game loads. Either way the passive-ad delay restarts
    /// from now.
    /// </summary>
    public void OnAdFinished(bool isReward)
    {
        if (adTrigger == 0)
        {
            Debug.Log ("received OnAdFinished");

            pManager.lastPassiveAdCheckpoint = System.DateTime.Now;
            
            if (isReward)
            {
                float coinMultiple = ChooseRandomCoinGift();
                
                if (coinMultiple < 2) {
                    // Multiples under 2 show one decimal, for example 1.5 as "1.5x". Larger ones
                    // are floored, for example 3 as "3x".
                    _minigameUIController.Reward_Label.text = coinMultiple.ToString("F1")+"x";
                } else {
                    _minigameUIController.Reward_Label.text = Mathf.FloorToInt(coinMultiple).ToString()+"x";
                }
                
                // The bonus is the extra on top of the coins already earned. For example, 1.5x on
                // 20 coins gives floor(0.5 * 20) = 10 more, so the counter runs up to 30. A
                // multiple of 1 gives nothing.
                float coinBonus = ((coinMultiple-1) * coins);
                int cBonus = Mathf.FloorToInt(coinBonus);
                
                IncrementCoins(cBonus);
                PlayCoinSFX(); // don't assume that increment coins will play a sound
                
                MinigameUIController.Results_CoinsLabel.gameObject.GetComponent<CoinsCounter>().StartCountingTo(coins);
                CryptoPlayerPrefs.SetInt("LifetimeCoins",CryptoPlayerPrefs.GetInt("LifetimeCoins") + cBonus);
                Utilities.SetActive(_minigameUIController.Reward_Banner,true);
                _minigameUIController.Reward_Banner.GetComponent<UITweener>().PlayForward();
                _minigameUIController.m_rewardParticles.Play();
                _minigameUIController.Results_AdButton.gameObject.SetActive(false);
                pManager.AddCoins(cBonus);   //Add Coins to tree

                RoomController.adswatched_minigame ++;
                SwrveComponent.Instance.SDK.UserUpdate(new Dictionary<string, string>{{"adswatched_minigame",RoomController.adswatched_minigame.ToString()}});
                CryptoPlayerPrefs.SetInt("adswatched_minigame",RoomController.adswatched_minigame);
            }
            
            // Re-enables the quit button after the delay, since ShowAd disabled it.
            StartCoroutine(SlightQuitButtonDelay());
            
            if(pManager.paid)
            {
                GameObject.Find("Z3Connector").GetComponent<Z3Manager>().Z3SubmitScore("com.treestorypaid.lb.coins", CryptoPlayerPrefs.GetInt("LifetimeCoins"));
            }
            else
            {
                GameObject.Find("Z3Connector").GetComponent<Z3Manager>().Z3SubmitScore("com.treestory.lb.coins", CryptoPlayerPrefs.GetInt("LifetimeCoins"));
            }
        }
        else if (adTrigger == 1)
        {
            pManager.passiveAdsShownCount ++;
            pManager.lastPassiveAdCheckpoint = System.DateTime.Now;
            ActuallyLoadCoreGame();
        }
    }
    

    /// <summary>
    /// Keeps the results quit button disabled for 2.25 seconds so that an early tap does not leave
    /// the results screen.
    /// </summary>
    private IEnumerator SlightQuitButtonDelay() {
        yield return new WaitForSeconds(2.25f);
    
        _minigameUIController.Results_QuitButton.enabled = true;
    }
    
    /// <summary>
    /// Unity calls this on both pause and resume of the app, and each time it enables the quit
    /// button. That lets the player leave if an ad callback never arrives.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        _minigameUIController.Results_QuitButton.enabled = true;
    }
    
    /// <summary>
    /// Weighted pick: one integer is rolled in [0, total weight), and the first index whose running
    /// sum exceeds it wins. Example with weights 50, 30, 20: a roll of 65 passes 50, falls under
    /// 80, and returns the second multiple. If the weights sum to 0, no index matches and 1x is
    /// returned.
    /// </summary>
    private float ChooseRandomCoinGift()
    {
        int totProbability = 0;
       
        for (int i = 0; i < m_adManager.m_miniGameAdPayoutProbability.Count; i++)
        {
            totProbability += m_adManager.m_miniGameAdPayoutProbability[i];
        }

        int generatedProbability = UnityEngine.Random.Range(0, totProbability);

        int p = 0;

        for (int i = 0; i < m_adManager.m_miniGameAdPayoutProbability.Count; i++)
        {
            p += m_adManager.m_miniGameAdPayoutProbability[i];
            if (generatedProbability < p)
            {
                return m_adManager.m_miniGameAdPayoutMultiple[i];
            }
        }

        return 1f; // default to 1x
    }
    
    public void FBShare() {
    }
  
    
    public void StartTimer() {
        _running = true;
    }
    
    public void StopTimer() {
        _running = false;
    }
    
    public float GetTime() {
        return _currentTime;
    }

    /// <summary>
    /// Positive amounts are capped so the timer never goes above maxTime, and they play the pickup
    /// sound. Negative amounts lower the timer silently, with no floor applied here.
    /// </summary>
    public void AddTimer(float time) {
        _currentTime += time;
        _currentTime = Mathf.Min(_currentTime, maxTime);
        if (time > 0f) {
            PlaySpecialPickupSFX();
        }
    }

    public void IncrementCoins(int increment)
    {
        IncrementCoins(increment, Vector3.zero);
    }
    
    /// <summary>
    /// Coins never go below zero after an increment. The floating coin icons appear only when a
    /// position is given, so Vector3.zero (including a real pickup at the world origin) means no
    /// icons. Icons appear only for positive amounts, since the loop runs increment times.
    /// </summary>
    public void IncrementCoins(int increment, Vector3 worldPos)
    {
        if (increment == 0) {
            return;
        }
        coins += increment;
        coins = Mathf.Max(0, coins);
        if (worldPos != Vector3.zero) {
            ShowCoinNotification(worldPos, increment);            
        }

        MinigameUIController.HUD_Coins_Sprite.Play(); // adding a sparkle effect over the coin icon
        UpdateScoreUI();
    }
    
    public void IncrementCoins(int increment, Vector3 worldPos, float scale) {
        if (increment == 0) {
            return;
        }
        coins += increment;
        coins = Mathf.Max(0, coins);
        if (worldPos != Vector3.zero) {
            ShowCoinNotification(worldPos, increment, scale);            
        }

        MinigameUIController.HUD_Coins_Sprite.Play(); // adding a sparkle effect over the coin icon
        UpdateScoreUI();
    }
    
    /// <summary>
    /// Clamps the score at zero, then refreshes the high-score display, which can set a new record.
    /// </summary>
    public void IncrementScore(int increment = 1) {
        score += increment;
        score = Mathf.Max(0, score);
        UpdateHighScore();
        UpdateScoreUI();
    }
    
    public int GetScore() {
        return score;
    }
    
    public void SetScore(int newScore) {
        score = newScore;
        score = Mathf.Max(0, score); // can't be negative
        UpdateHighScore();
        UpdateScoreUI();
    }
    
    /// <summary>
    /// Writes the score and coin totals to the HUD. Every method that changes score or coins calls
    /// this.
    /// </summary>
    private void UpdateScoreUI() {
        MinigameUIController.HUD_Score.text = score.ToString();
        MinigameUIController.HUD_Coins.text = coins.ToString();
    }
    
    /// <summary>
    /// Reads the stored best score each time. If the current score is higher, it shows the current
    /// score as the best and plays the record sound once per run. It also records this minigame's
    /// name on the player data. Nothing is saved here; SaveScore writes the record.
    /// </summary>
    private void UpdateHighScore() {
        highScore = CryptoPlayerPrefs.GetInt(GetHighScorePref());
        if (score > highScore) {
            if (!_highscoreBeat) {
                AudioSource.PlayClipAtPoint(MinigameUIController.Results_HighScoreSFX._audioClip, Vector3.zero, MinigameUIController.Results_HighScoreSFX._volume);
                _highscoreBeat = true;
            }
            highScore = score;
            
			if(pManager){
				pManager.MinigameAchievement = GetPrefPrefix();
			}
        }
        _minigameUIController.HUD_HighScore.text = Localization.Get("miniGames_highScore")+highScore;
    }

    /// <summary>
    /// Runs once from MinigameComplete. It adds the round's coins to the total and raises the
    /// challenge score only if the new score beats it. The high score is saved only when beaten,
    /// and that result sets the new-record icon. It also adds the round's XP and bumps the play
    /// count, which starts at 1 the first time. A final Save writes all of this at once.
    /// </summary>
    public void SaveScore() {
        CryptoPlayerPrefs.SetInt("Coins", CryptoPlayerPrefs.GetInt("Coins") + coins);

		pManager.ChallengeMinigameName = GetPrefPrefix();

		if(score > pManager.ChallengeMinigameScore) {
			pManager.ChallengeMinigameScore = score;
		}

        if(coins > 0)
            RoomController.playVFX[1] = true;
        
        Debug.Log(GetHighScorePref());

        newHighscore = score > CryptoPlayerPrefs.GetInt(GetHighScorePref());

        
        if (newHighscore) {
            CryptoPlayerPrefs.SetInt(GetHighScorePref(), score);
            AudioSource.PlayClipAtPoint(MinigameUIController.Results_HighScoreSFX._audioClip, Vector3.zero, MinigameUIController.Results_HighScoreSFX._volume);
        }

		float addXP = coins * (pManager == null ? 1.0f : (pManager.XPMiniGameRate));

		if(pManager.numTreesInMyForest == 0)
			addXP *= pManager.ZeroTreeMult;
		else if(pManager.numTreesInMyForest == 1)
			addXP *= pManager.OneTreeMult;
		else if(pManager.numTreesInMyForest == 2)
			addXP *= pManager.TwoTreeMult;

		CryptoPlayerPrefs.SetInt("MinigameXP", ((int)addXP) + CryptoPlayerPrefs.GetInt("MinigameXP"));

        if (CryptoPlayerPrefs.HasKey(GetPlayCountPref())) {
            CryptoPlayerPrefs.SetInt(GetPlayCountPref(), CryptoPlayerPrefs.GetInt(GetPlayCountPref())+1);
        } else {
            CryptoPlayerPrefs.SetInt(GetPlayCountPref(), 1);            
        }
            
        CryptoPlayerPrefs.Save();
    }

    private string GetPrefPrefix() {
        string name = GetType().Name;
        // Strips the trailing "Controller" from the concrete type name, then title-cases the rest,
        // so a FooBarController yields "Foobar" (BeetleAttackGameManager loses "GameManager": "Beetleattack", the key
        // the room and achievements read). A subclass name must end in one of these and be longer than it, or Remove
        // throws. This prefix keys high scores, play counts and every analytics event, so renaming a subclass starts
        // its stored stats afresh.
        name = name.Remove(name.Length - (name.EndsWith("GameManager") ? "GameManager" : "Controller").Length);
        // Title-cases the stripped name; for example "FooBar" becomes "Foobar".
        return name.Substring(0,1).ToUpper()+name.Substring(1).ToLower();
    }

    private string GetHighScorePref() {
        return GetPrefPrefix() + kHighScorePrefSuffix;
    }
    
    private string GetPlayCountPref() {
        return GetPrefPrefix() + kPlayCountPrefSuffix;
    }
    
	public void MGBase_Score()
	{
        Debug.Log ("MGBase_Score");


		SwrveComponent.Instance.SDK.NamedEvent("share.minigame",  new Dictionary<string, string>{{"minigamename", GetPrefPrefix()}});
		pManager.m_socController.Share_ScoreMinigame(GetPrefPrefix(), this.GetScore());
	}

    /// <summary>
    /// Reuses one AudioSource per clip, taking it from the map built in Start or creating a new
    /// object named after the clip. inVolume is applied only when a source is created, so a later
    /// call with another volume keeps the first one. Returns null for a null clip.
    /// </summary>
    public AudioSource PlaySound(AudioClip inClip, float inVolume) {
        if (inClip) {
            if (!_clipToSource.ContainsKey(inClip)) {
                AudioSource newSource = Utilities.CreateGameObjectWithComponent<AudioSource>(inClip.name);
                newSource.clip = inClip;
                newSource.volume = inVolume;
                _clipToSource.Add(inClip, newSource);
            }
            
            AudioSource source = _clipToSource[inClip];
            source.Play();
            return source;
        }
        return null;
    }

    private void StopSound(AudioClip inClip) {
        if (inClip && _clipToSource.ContainsKey(inClip)) {
            AudioSource source = _clipToSource[inClip];
            source.Stop();
        }
    }
    
    private bool IsPlayingSound(AudioClip inClip) {
        if (inClip && _clipToSource.ContainsKey(inClip)) {
            AudioSource source = _clipToSource[inClip];
            return source.isPlaying;
        }
        return false;
    }
    
    public void PlayTapSFX(float inVolume) {
        PlaySound(_sfxTap, inVolume); // 1f
    }
    
    public void PlayCoinSFX() {
        // Int Random.Range excludes its upper bound, so rand is 0, 1 or 2 and one of three coin
        // sounds plays.
        int rand = UnityEngine.Random.Range(0,3);
        switch (rand) {
            case 0:
                AudioSource.PlayClipAtPoint(MinigameUIController.Game_CoinSFX_1._audioClip, Vector3.zero, MinigameUIController.Game_CoinSFX_1._volume);
                break;
            case 1:
                AudioSource.PlayClipAtPoint(MinigameUIController.Game_CoinSFX_2._audioClip, Vector3.zero, MinigameUIController.Game_CoinSFX_2._volume);
                break;
            case 2:
                AudioSource.PlayClipAtPoint(MinigameUIController.Game_CoinSFX_3._audioClip, Vector3.zero, MinigameUIController.Game_CoinSFX_3._volume);
                break;
            default:
                AudioSource.PlayClipAtPoint(MinigameUIController.Game_CoinSFX_4._audioClip, Vector3.zero, MinigameUIController.Game_CoinSFX_4._volume);
                break;
        }
    }
    
    public void PlaySpecialPickupSFX() {
        PlaySound(_sfxSpecialPickup, 1f);
    }

    /// <summary>
    /// Does nothing when there is no main camera to attach a shake to.
    /// </summary>
    public void ShakeCamera(CameraShakeParameters inParameters) {
        if (CameraShake) {
            Debug.Log("CAMERA SHAKE!!!");
            CameraShake.Shake(inParameters);
        }
    }

    public void ShakeCamera(float intensity, float duration, float sharpness = 1f) {
        if (CameraShake) {
            CameraShake.Shake(intensity, duration, sharpness);
        }
    }
	
	public void SetCorrectVibration()
	{ 
		isVibrationOn = pManager.isVibrationOn;
	}

	/// <summary>
	/// Sets the global listener volume, so turning audio off also mutes one-shot PlayClipAtPoint
	/// sounds.
	/// </summary>
	public void SetCorrectAudio()
	{
		AudioListener.volume = pManager.isAudioOn ? 1f : 0f;
	}

	/// <summary>
	/// Bound to the pause-menu toggle's change event. It writes the toggle value to the saved
	/// player setting first, then copies it into isVibrationOn.
	/// </summary>
	public void ToggleVibration()
	{
		if(MinigameUIController.Pause_VibrateToggle)
		{
			Debug.Log("ToggleVibration");

			pManager.isVibrationOn = MinigameUIController.Pause_VibrateToggle.value;
			SetCorrectVibration();
		}
	}

	/// <summary>
	/// Bound to the pause-menu toggle. It saves the new setting on the player data and then applies
	/// it through SetCorrectAudio.
	/// </summary>
	public void ToggleAudio()
	{
		if(MinigameUIController.Pause_MusicToggle)
		{
			Debug.Log("ToggleAudio");
			
			pManager.isAudioOn = MinigameUIController.Pause_MusicToggle.value;
            
			SetCorrectAudio();
		}
	}

    #region AndroidBack
    
    /// <summary>
    /// Opens the pause menu, the same as the back-button handler set in Start.
    /// </summary>
    void aml()
    {
        Pause();
    }
    
    #endregion
}
