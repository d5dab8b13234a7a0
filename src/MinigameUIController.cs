/*
 * Holds the Inspector-assigned references to a minigame's pause, HUD and results panels, along
 * with their widgets, sounds and default music, so that other code can reach them through one
 * component. Awake only logs warnings for a subset of those references that are unassigned and
 * never stops setup. Start then fills the two ad button labels from the PlayerDataController on
 * the scene object named "PlayerDataManager". Apart from those two labels, the shown code only
 * reads references and never changes them.
 */
using UnityEngine;
using System.Collections.Generic;

public class MinigameUIController : MonoBehaviour {
	public GameObject pause;
	public GameObject hud;
	public GameObject results;
	public UIWidget topMatte;
	public UIWidget bottomMatte;
	
	public WidgetFade Fade;

	/// <summary>
	/// HUD widgets shown during play: score, coins, high score, the two timer sliders and the coin
	/// notification parts.
	/// </summary>
	public UIButton HUD_PauseButton;
	public UILabel HUD_Score;
	public UILabel HUD_Coins;
	public UI2DSpriteAnimation HUD_Coins_Sprite;
	public UILabel HUD_HighScore;
	public UISlider HUD_Timer;
	public UISlider HUD_ExtraTimer;
	public UILabel HUD_NotificationLabel;
	public GameObject HUD_NotificationCoinTemplate;
	public List<GameObject> HUD_NotificationCoinSparkles;
	public UILabel ReadySetGoGO;

	/// <summary>
	/// Results screen controls and labels, including the reward display and the social buttons kept
	/// apart for iOS and Android.
	/// </summary>
	public UIButton Results_AchievementsButton;
	public UIButton Results_PlayAgainButton;
	public GameObject Results_PlayAgainLabel;
	public GameObject Results_PlayAgainSprite;
	public GameObject Results_PlayAgainLabel_OOE;
	public UIButton Results_QuitButton;
	public UILabel Results_QuitLabel;
	public UIButton Results_AdButton;
	public UIButton Results_SocialIOS;
	public UIButton Results_SocialAndroid;
	public ParticleSystem m_rewardParticles;
	public UILabel Reward_Label;
	public UISprite Reward_Icon;
	public UISprite Reward_Banner;

	public UILabel Results_TreeFactLabel;
	public UILabel Results_ScoreLabel;
	public UILabel Results_ScoreNumeral;
	public UILabel Results_HighScoreLabel;
	public UILabel Results_CoinsLabel;
	public UILabel Results_XPLabel;
	public GameObject Results_NewRecordIcon;
	public GameObject Results_BGVfx;
	
	/// <summary>
	/// Pause menu controls. Of this group, Awake checks the four buttons and the music toggle but
	/// not the vibrate toggle or the quit label.
	/// </summary>
	public UIButton Pause_ResumeButton;
	public UIButton Pause_CloseButton;
	public UIButton Pause_RestartButton;
	public UIButton Pause_QuitButton;
	public UILabel Pause_QuitLabel;
	public UIToggle Pause_MusicToggle;
	public UIToggle Pause_VibrateToggle;
	public UILabel AdButtonTitle;
	public UILabel AdButtonSubTitle;
	
	/// <summary>
	/// Sound effects and music used by the minigame flow; Awake does not check any of them.
	/// </summary>
	public SFX Game_ReadySetGoSFX;
	public SFX Game_CoinSFX_1;
	public SFX Game_CoinSFX_2;
	public SFX Game_CoinSFX_3;
	public SFX Game_CoinSFX_4;
	public SFX Results_EndSFX;
	public SFX Results_HighScoreSFX;
	
	public AudioClip defaultBGMusic;
	
	/// <summary>
	/// Checks the panel roots, most HUD widgets and the pause controls. Results widgets, the
	/// mattes, the sounds and the ad labels are left unchecked. A missing reference produces only a
	/// warning.
	/// </summary>
	public void Awake ()
	{
		
		if(pause == null) { Debug.LogWarning("pause missing?"); }
		if(hud == null) { Debug.LogWarning("hud missing?"); }
		if(results == null) { Debug.LogWarning("results missing?"); }
		if(HUD_PauseButton == null) { Debug.LogWarning("HUD_PauseButton missing?"); }
		if(HUD_Score == null) { Debug.LogWarning("HUD_Score missing?"); }
		if(HUD_Coins == null) { Debug.LogWarning("HUD_Coins missing?"); }
		if(HUD_Coins_Sprite == null) { Debug.LogWarning("HUD_Coins_Sprite missing?"); }
		if(HUD_HighScore == null) { Debug.LogWarning("HUD_HighScore missing?"); }
		if(HUD_Timer == null) { Debug.LogWarning("HUD_Timer missing?"); }
		if(HUD_NotificationLabel == null) { Debug.LogWarning("HUD_Notification missing?"); }
		if(HUD_NotificationCoinTemplate == null) { Debug.LogWarning("HUD_NotificationCoinTemplate missing?"); }
		if(HUD_NotificationCoinSparkles == null) { Debug.LogWarning("HUD_NotificationCoinSparkles missing?"); }
		if(Pause_ResumeButton == null) { Debug.LogWarning("Pause_ResumeButton missing?"); }
		if(Pause_CloseButton == null) { Debug.LogWarning("Pause_CloseButton missing?"); }
		if(Pause_RestartButton == null) { Debug.LogWarning("Pause_RestartButton missing?"); }
		if(Pause_QuitButton == null) { Debug.LogWarning("Pause_QuitButton missing?"); }
		if(Pause_MusicToggle == null) { Debug.LogWarning("Pause_MusicToggle missing?"); }
	}
	
	/// <summary>
	/// Requires an object named "PlayerDataManager" that carries a PlayerDataController, and both
	/// ad labels must be assigned. Unity runs Start after the Awake calls of objects active at
	/// load.
	/// </summary>
	public void Start()
	{
		// The same lookup is repeated for each label, so both lines depend on the same object
		// being found.
		AdButtonTitle.text = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>().AdButtonTitle;
		AdButtonSubTitle.text = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>().AdButtonSubTitle;
	}


}
