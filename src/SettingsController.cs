/*
 * Lets the player cycle the UI language and shows the notification and vibration settings. Start
 * maps the stored language to an index, defaulting to English. The next and previous methods wrap
 * that index around the languages array, save the choice, and refresh the room scroller when
 * CoreGame is loaded.
 */
using UnityEngine;
using ZKWCryptoPlayerPrefs;

public class SettingsController : MonoBehaviour {

	public UIToggle notificationToggle;
	public UIToggle vibrateToggle;

	public UILabel languageName;
	public string[] languages = { "English", "Spanish", "Portuguese"};
	private int languageIndex;
	// Use this for initialization
	void Start () {
		// Any stored value other than Spanish or Portuguese, including no value, selects index 0.
		if (CryptoPlayerPrefs.GetString ("Language") == "Spanish") {
			languageIndex = 1;
		} else if (CryptoPlayerPrefs.GetString ("Language") == "Portuguese") {
			languageIndex = 2;
		} else {
			languageIndex = 0;
		}

		languageName.text = Localization.Get(languages[languageIndex]);

		// The toggles are set from the controller's flags; nothing in this class writes them back.
		notificationToggle.value = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>().isNotificationOn;
		vibrateToggle.value = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>().isVibrationOn;
	}
	public void SetupNextLanguage()
	{
		languageIndex++;
		// Wraps forward: from the last entry, index 2 in the default array, the index returns to
		// 0.
		if (languageIndex > languages.Length-1)
		{
			languageIndex = 0;
		}
		
		Localization.language = languages[languageIndex];
		CryptoPlayerPrefs.SetString("Language", Localization.language);
		languageName.text = Localization.Get(languages[languageIndex]);
		
		// In the CoreGame scene, the room scroller text is rebuilt so that it shows the new
		// language.
		if (Application.loadedLevelName == "CoreGame")
		{
			GameObject.Find("UI Root").GetComponent<RoomController>().RefreshRoomScrollerText();
		}
	}
	
	public void SetupPrevLanguage ()
	{
		languageIndex--;
		// Wraps backward from 0 to the last index.
		if (languageIndex < 0)
		{
			languageIndex = languages.Length - 1;
		}
		
		Localization.language = languages[languageIndex];
		CryptoPlayerPrefs.SetString("Language", Localization.language);
		languageName.text = Localization.Get(languages[languageIndex]);
		
		if (Application.loadedLevelName == "CoreGame")
		{
			GameObject.Find("UI Root").GetComponent<RoomController>().RefreshRoomScrollerText();
		}
	}

	public void CloseMenu()
	{
		gameObject.SetActive(false);
	}


}
