/*
 * Loads gameplay tuning at startup as a coroutine. It pings a server to decide whether it is
 * online, then either downloads a config text into persistent storage or copies a bundled fallback
 * there. Afterwards it reads each setting from the resource manager, with a hard-coded default,
 * into PlayerDataController, AdExtras' two payout lists and TickerData's timing, dividing
 * percent-style integers by 100 along the way. Ticker entries and payout lists are cleared first,
 * and AdExtras is validated only after its lists are filled. Tree release flags come from
 * CryptoPlayerPrefs, and the component then destroys its own GameObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine.Advertisements.MiniJSON;
using System.Globalization;

/// <summary>
/// All the work happens once, in the Start coroutine, which ends by destroying this object.
/// </summary>
public class GetGameConfigData : MonoBehaviour
{
  
  public GameObject TickerObject;
  private string path;
  /// <summary>
  /// Only getPath reads this name; Start uses gameConfigLocalPath instead.
  /// </summary>
  private string fileName = "gameconfig";
  /// <summary>
  /// Remote source of the config text; on a successful download its bytes are written unchanged to
  /// gameConfigLocalPath.
  /// </summary>
  private string defaultGameConfigURL = "https://s3.amazonaws.com/bundle.game.example/gameconfig.txt";
  
  /// <summary>
  /// Name of a TextAsset under Resources that LoadOfflineGameConfig copies to disk when the
  /// download is skipped or fails.
  /// </summary>
  private string gameConfigOffline = "gameConfigOffline";



  /// <summary>
  /// Found by object name in Start; nearly every setting read below is written onto this
  /// controller.
  /// </summary>
  private PlayerDataController pManager;
  private System.Collections.Generic.List<string> m_tickerData;

  /// <summary>
  /// Set at the top of Start before any read or write, so LoadOfflineGameConfig depends on Start
  /// having set it first.
  /// </summary>
  private string gameConfigLocalPath;

  /// <summary>
  /// Unity runs an IEnumerator Start as a coroutine, so each yield below lets frames continue while
  /// the ping and the download are pending.
  /// </summary>
  IEnumerator Start()
  {
    Debug.Log("GetGameConfigData Start");
    // The download and the offline copy both write to this one path, so whichever runs leaves its
    // content there for the read further down.
    gameConfigLocalPath = Application.persistentDataPath + "/gameConfig.txt";
    
    // GameObject.Find returns null when no object named Z3Connector exists, and the GetComponent
    // call would then throw, so that object must be in the scene before this runs.
    TickerData td = GameObject.Find("Z3Connector").GetComponent<TickerData>();
    // Ticker entries are cleared here; later in this method only the Delay and Speed of td are
    // set.
    td.ClearAllEntries();

    AdExtras adman = GameObject.Find("Z3Connector").GetComponent<AdExtras>();
    // Both payout lists are emptied so the JSON parse below appends into clean lists; without
    // this, running the loader again would stack a second set of entries onto the first.
    adman.m_miniGameAdPayoutMultiple.Clear();
    adman.m_miniGameAdPayoutProbability.Clear();
    pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();

    bool isInternetConnected = false;
    // The random query value, 0 to 99998 because the integer Range excludes its upper bound, makes
    // each ping URL differ, which keeps a cached reply from passing as a live connection.
    WWW pingWWW = new WWW("http://web.game.example/tp/pingResponse.html?t=" + UnityEngine.Random.Range(0, 99999));
    yield return pingWWW;
    // Any error from the ping, whatever its cause, is treated as being offline; the response body
    // is not examined.
    if (pingWWW.error == null)
    {
      isInternetConnected = true;
      Debug.Log("Connected to the internet!");
    }
    else
    {
      isInternetConnected = false;
      Debug.Log("Not connected to the internet!");
    }

    if (isInternetConnected)
    {
      yield return new WaitForEndOfFrame();

      WWW gameConfigWWW = new WWW(defaultGameConfigURL);

      yield return gameConfigWWW;
      // A failed download falls back to the bundled copy, so the local file is still written on
      // this path.
      if (gameConfigWWW.error != null)
      {
        Debug.LogError("Error downloading gameConfig: " + gameConfigWWW.error);
        LoadOfflineGameConfig();
      }
      else
      {
        if (gameConfigWWW.isDone)
        {
          // The raw bytes replace any earlier file at the local path.
          File.WriteAllBytes(gameConfigLocalPath, gameConfigWWW.bytes);
        }
      }
    }
    else
    {
      // Offline, the download is skipped entirely and the bundled text is copied instead.
      LoadOfflineGameConfig();
    }

    // Waits one frame before reading the file back.
    yield return null;

    // The whole file is read into one string.
    StreamReader sr = new StreamReader(gameConfigLocalPath);
    string gameConfigContentsString = sr.ReadToEnd();
    sr.Close();

    // Each numeric value below goes through Convert.ToInt16, so the attribute text must be a whole
    // number from -32768 to 32767; text like "1.5" or an empty string throws and ends the
    // coroutine before the remaining settings and the self-destroy run.
    Swrve.ResourceManager.SwrveResourceManager swrvRsrcMngr = SwrveComponent.Instance.SDK.ResourceManager;
    // pull values from recently downloaded config file and use them to replace the defaults
    pManager.decayRate = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("trees.values", "decay.rate", "1"));
    Debug.Log("GetGameConfigData pManager.decayRate: " + pManager.decayRate);
    pManager.decayRateMult = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("trees.values", "decay.ratemult", "2"));
    Debug.Log("GetGameConfigData pManager.decayRateMult: " + pManager.decayRateMult);
    pManager.sunChargeRate = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("trees.values", "decay.sunchargerate", "50"));
    Debug.Log("GetGameConfigData pManager.sunChargeRate: " + pManager.sunChargeRate);
    // Stored as a percentage and turned into a fraction here: the default 50 becomes 0.5. The same
    // divide-by-100 follows several values below, such as miniGameCost 10 becoming 0.1 and
    // loveStart 100 becoming 1.
    pManager.sunChargeRate /= 100f;
    
    pManager.coinStart = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("trees.values", "meterstart.coins", "500"));
    Debug.Log("GetGameConfigData pManager.coinStart: " + pManager.coinStart);
    pManager.miniGameCost = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("trees.values", "minigame.energycost", "10"));
    Debug.Log("GetGameConfigData pManager.miniGameCost: " + pManager.miniGameCost);
    pManager.miniGameCost /= 100f;
    pManager.miniGameReward = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("trees.values", "minigame.lovereward", "15"));
    Debug.Log("GetGameConfigData pManager.miniGameReward: " + pManager.miniGameReward);
    pManager.miniGameReward /= 100f;
    pManager.loveStart = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("trees.values", "meterstart.love", "100"));
    Debug.Log("GetGameConfigData pManager.loveStart: " + pManager.loveStart);
    pManager.loveStart /= 100f;
    pManager.foodStart = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("trees.values", "meterstart.food", "50"));
    Debug.Log("GetGameConfigData pManager.foodStart: " + pManager.foodStart);
    pManager.foodStart /= 100f;
    pManager.energyStart = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("trees.values", "meterstart.energy", "50"));
    Debug.Log("GetGameConfigData pManager.energyStart: " + pManager.energyStart);
    pManager.energyStart /= 100f;
    pManager.waterStart = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("trees.values", "meterstart.water", "50"));
    Debug.Log("GetGameConfigData pManager.waterStart: " + pManager.waterStart);
    pManager.waterStart /= 100f;

    pManager.XPMiniGameRate = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("exp", "xpminigamerate", "10"));
    Debug.Log("GetGameConfigData pManager.XPMiniGameRate: " + pManager.XPMiniGameRate);
    pManager.XPMiniGameRate /= 100f;
    pManager.XPAchievementsRate = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("exp", "xpachievementsrate", "20"));
    Debug.Log("GetGameConfigData pManager.XPAchievementsRate: " + pManager.XPAchievementsRate);
    pManager.XPAchievementsRate /= 100f;
    pManager.XPNurtureRate = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("exp", "xpnurturerate", "40"));
    Debug.Log("GetGameConfigData pManager.XPNurtureRate: " + pManager.XPNurtureRate);

    pManager.ZeroTreeMult = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("trees.values", "treemult.0", "50"));
    Debug.Log("GetGameConfigData pManager.ZeroTreeMult: " + pManager.ZeroTreeMult);
    // Stored as a percent bonus and converted to a multiplier: the default 50 gives (50 + 100) /
    // 100 = 1.5, 30 gives 1.3 and 10 gives 1.1.
    pManager.ZeroTreeMult = (pManager.ZeroTreeMult + 100) / 100f;
    pManager.OneTreeMult = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("trees.values", "treemult.1", "30"));
    Debug.Log("GetGameConfigData pManager.OneTreeMult: " + pManager.OneTreeMult);
    pManager.OneTreeMult = (pManager.OneTreeMult + 100) / 100f;
    pManager.TwoTreeMult = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("trees.values", "treemult.2", "10"));
    Debug.Log("GetGameConfigData pManager.TwoTreeMult: " + pManager.TwoTreeMult);
    pManager.TwoTreeMult = (pManager.TwoTreeMult + 100) / 100f;

    // Daily reward amounts are kept as whole numbers with no scaling; only days 1, 2 and 4 are
    // read here.
    pManager.day1Award = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("trees.values", "dailyreward.1", "30"));
    Debug.Log("GetGameConfigData pManager.day1Award: " + pManager.day1Award);
    pManager.day2Award = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("trees.values", "dailyreward.2", "60"));
    Debug.Log("GetGameConfigData pManager.day2Award: " + pManager.day2Award);
    pManager.day4Award = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("trees.values", "dailyreward.4", "150"));
    Debug.Log("GetGameConfigData pManager.day4Award: " + pManager.day4Award);
    
    // Lower-casing first means "True" or "TRUE" also enable it; any other text, including an empty
    // one, disables it.
    pManager.PlatformOn = swrvRsrcMngr.GetResourceAttribute<String>("trees.metas", "platformenable", "true").ToLower() == "true";
    Debug.Log("GetGameConfigData pManager.PlatformOn: " + pManager.PlatformOn);
    
    // Unlike the flag above, these sale checks are case-sensitive: only the exact text "sale"
    // turns a flag on, and "Sale" or the default "regular" leave it off.
    pManager.sale2500 = swrvRsrcMngr.GetResourceAttribute<String>("iap", "bundle.2500", "regular") == "sale";
    Debug.Log("GetGameConfigData pManager.sale2500: " + pManager.sale2500);
    pManager.sale8000 = swrvRsrcMngr.GetResourceAttribute<String>("iap", "bundle.8000", "regular") == "sale";
    Debug.Log("GetGameConfigData pManager.sale8000: " + pManager.sale8000);
    pManager.sale30000 = swrvRsrcMngr.GetResourceAttribute<String>("iap", "bundle.30000", "regular") == "sale";
    Debug.Log("GetGameConfigData pManager.sale30000: " + pManager.sale30000);
    pManager.sale200000 = swrvRsrcMngr.GetResourceAttribute<String>("iap", "bundle.200000", "regular") == "sale";
    Debug.Log("GetGameConfigData pManager.sale200000: " + pManager.sale200000);
    // Button texts are passed through unchanged, so whatever the resource holds is what gets
    // stored.
    pManager.AdButtonTitle = swrvRsrcMngr.GetResourceAttribute<String>("minigameads.values", "adbutton.title", "WIN COINS!");
    Debug.Log("GetGameConfigData pManager.AdButtonTitle: " + pManager.AdButtonTitle);
    pManager.AdButtonSubTitle = swrvRsrcMngr.GetResourceAttribute<String>("minigameads.values", "adbutton.subtitle", "WATCH ADS, WE'LL PLANT TREES!");
    Debug.Log("GetGameConfigData pManager.AdButtonSubTitle: " + pManager.AdButtonSubTitle);
    pManager.saleEucalyptus = swrvRsrcMngr.GetResourceAttribute<String>("iap", "bundle.eucalyptus", "regular") == "sale";
    Debug.Log("GetGameConfigData pManager.saleEucalyptus: " + pManager.saleEucalyptus);
    pManager.saleJapaneseMaple = swrvRsrcMngr.GetResourceAttribute<String>("iap", "bundle.japanesemaple", "regular") == "sale";
    Debug.Log("GetGameConfigData pManager.saleJapaneseMaple: " + pManager.saleJapaneseMaple);
    pManager.saleDogwood = swrvRsrcMngr.GetResourceAttribute<String>("iap", "bundle.dogwood", "regular") == "sale";
    Debug.Log("GetGameConfigData pManager.saleDogwood: " + pManager.saleDogwood);
    pManager.saleTulip = swrvRsrcMngr.GetResourceAttribute<String>("iap", "bundle.tulip", "regular") == "sale";
    Debug.Log("GetGameConfigData pManager.saleTulip: " + pManager.saleTulip);
    pManager.saleJacaranda = swrvRsrcMngr.GetResourceAttribute<String>("iap", "bundle.jacaranda", "regular") == "sale";
    Debug.Log("GetGameConfigData pManager.saleJacaranda: " + pManager.saleJacaranda);
    pManager.saleBalsam = swrvRsrcMngr.GetResourceAttribute<String>("iap", "bundle.balsam", "regular") == "sale";
    Debug.Log("GetGameConfigData pManager.saleBalsam: " + pManager.saleBalsam);
    pManager.sale2SeedPacket = swrvRsrcMngr.GetResourceAttribute<String>("iap", "bundle.packet.2.price", "regular") == "sale";
    Debug.Log("GetGameConfigData pManager.sale2SeedPacket: " + pManager.sale2SeedPacket);
    pManager.sale3SeedPacket = swrvRsrcMngr.GetResourceAttribute<String>("iap", "bundle.packet.3.price", "regular") == "sale";
    Debug.Log("GetGameConfigData pManager.sale3SeedPacket: " + pManager.sale3SeedPacket);
    pManager.sale6SeedPacket = swrvRsrcMngr.GetResourceAttribute<String>("iap", "bundle.packet.6.price", "regular") == "sale";
    Debug.Log("GetGameConfigData pManager.sale6SeedPacket: " + pManager.sale6SeedPacket);
    // Only the exact text "1" unlocks; "true" or "01" do not.
    pManager.cherryUnlock = swrvRsrcMngr.GetResourceAttribute<String>("trees.releases", "globalcherryunlock", "0") == "1";
    Debug.Log("GetGameConfigData pManager.cherryUnlock: " + pManager.cherryUnlock);
    
    // Show flags use the same lower-case comparison as PlatformOn, so their casing does not
    // matter.
    pManager.show2SeedPacket = swrvRsrcMngr.GetResourceAttribute<String>("iap", "bundle.packet.2.show", "false").ToLower() == "true";
    Debug.Log("GetGameConfigData pManager.show2SeedPacket: " + pManager.show2SeedPacket);
    pManager.show3SeedPacket = swrvRsrcMngr.GetResourceAttribute<String>("iap", "bundle.packet.3.show", "false").ToLower() == "true";
    Debug.Log("GetGameConfigData pManager.show3SeedPacket: " + pManager.show3SeedPacket);
    pManager.show6SeedPacket = swrvRsrcMngr.GetResourceAttribute<String>("iap", "bundle.packet.6.show", "false").ToLower() == "true";
    Debug.Log("GetGameConfigData pManager.show6SeedPacket: " + pManager.show6SeedPacket);

	// Levels 1 to 10 are filled in and index 0 is not touched here, so expMaxPerLevel needs at
	// least 11 slots or the assignment to index 10 throws.
	pManager.expMaxPerLevel[1] = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("exp", "lvl1xp", "25"));
    Debug.Log("GetGameConfigData pManager.expMaxPerLevel [1]: " + pManager.expMaxPerLevel [1]);
	pManager.expMaxPerLevel[2] = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("exp", "lvl2xp", "40"));
    Debug.Log("GetGameConfigData pManager.expMaxPerLevel [2]: " + pManager.expMaxPerLevel [2]);
	pManager.expMaxPerLevel[3] = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("exp", "lvl3xp", "50"));
    Debug.Log("GetGameConfigData pManager.expMaxPerLevel [3]: " + pManager.expMaxPerLevel [3]);
	pManager.expMaxPerLevel[4] = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("exp", "lvl4xp", "60"));
    Debug.Log("GetGameConfigData pManager.expMaxPerLevel [4]: " + pManager.expMaxPerLevel [4]);
	pManager.expMaxPerLevel[5] = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("exp", "lvl5xp", "70"));
    Debug.Log("GetGameConfigData pManager.expMaxPerLevel [5]: " + pManager.expMaxPerLevel [5]);
	pManager.expMaxPerLevel[6] = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("exp", "lvl6xp", "80"));
    Debug.Log("GetGameConfigData pManager.expMaxPerLevel [6]: " + pManager.expMaxPerLevel [6]);
	pManager.expMaxPerLevel[7] = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("exp", "lvl7xp", "90"));
    Debug.Log("GetGameConfigData pManager.expMaxPerLevel [7]: " + pManager.expMaxPerLevel [7]);
	pManager.expMaxPerLevel[8] = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("exp", "lvl8xp", "100"));
    Debug.Log("GetGameConfigData pManager.expMaxPerLevel [8]: " + pManager.expMaxPerLevel [8]);
	pManager.expMaxPerLevel[9] = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("exp", "lvl9xp", "110"));
    Debug.Log("GetGameConfigData pManager.expMaxPerLevel [9]: " + pManager.expMaxPerLevel [9]);
	pManager.expMaxPerLevel[10] = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("exp", "lvl10xp", "120"));
    Debug.Log("GetGameConfigData pManager.expMaxPerLevel [10]: " + pManager.expMaxPerLevel [10]);

	// Parsed as a whole number like the other numeric settings, so a value such as "1.99" would
	// throw; the default is 199.
	pManager.featuredGamePass = System.Convert.ToInt16(swrvRsrcMngr.GetResourceAttribute<String>("iap", "sunpass.feature", "199"));
	Debug.Log("GetGameConfigData pManager.featuredGamePass: " + pManager.featuredGamePass);

	// The pass settings keep their raw text, for example "off", "oneweek", "onemonth" or
	// "unlimited", and are not checked against any list here.
	pManager.gamePass99 = swrvRsrcMngr.GetResourceAttribute<String>("iap", "sunpass.099", "off");
	Debug.Log("GetGameConfigData pManager.gamePass99: " + pManager.gamePass99);
	
	pManager.gamePass199 = swrvRsrcMngr.GetResourceAttribute<String>("iap", "sunpass.199", "oneweek");
	Debug.Log("GetGameConfigData pManager.gamePass199: " + pManager.gamePass199);

	pManager.gamePass499 = swrvRsrcMngr.GetResourceAttribute<String>("iap", "sunpass.499", "onemonth");
	Debug.Log("GetGameConfigData pManager.gamePass499: " + pManager.gamePass499);

	pManager.gamePass1999 = swrvRsrcMngr.GetResourceAttribute<String>("iap", "sunpass.1999", "unlimited");
	Debug.Log("GetGameConfigData pManager.gamePass1999: " + pManager.gamePass1999);

    // Stored as a URL string; nothing here fetches it.
    pManager.motdFile = swrvRsrcMngr.GetResourceAttribute<String>("trees.metas", "motd.filename", "http://web.game.example/tp/treeNews-treelineTrails.html");
    Debug.Log("GetGameConfigData pManager.motdFile: " + pManager.motdFile);

    pManager.ImageFeedURL = swrvRsrcMngr.GetResourceAttribute<String>("trees.metas", "imagefeedURL", "http://web.game.example/tp/completedCampaigns.html");
    Debug.Log("GetGameConfigData pManager.ImageFeedURL: " + pManager.ImageFeedURL);

    {
      // The default is a JSON object whose "payouts" array holds pairs of multiple and
      // probability, both written as strings; the resource value is expected in the same shape.
      string adPayoutEntries = swrvRsrcMngr.GetResourceAttribute<String>("minigameads.values",
        "payout.values", "{ \"payouts\": [ { \"multiple\": \"1.5\", \"probability\": \"40\" }, { \"multiple\": \"2\", \"probability\": \"30\" }, { \"multiple\": \"3\", \"probability\": \"17\" }, { \"multiple\": \"5\", \"probability\": \"16\" }, { \"multiple\": \"10\", \"probability\": \"2\" } ] }");
      Debug.LogWarning("Received adPayoutEntries: " + adPayoutEntries);
      // MiniJSON yields a Dictionary for a JSON object; malformed text or a top-level array gives
      // null through the as-cast, the loop is then skipped, and both lists stay empty.
      var currJsonDict = Json.Deserialize(adPayoutEntries) as Dictionary<string, object>;
      
      if (currJsonDict != null)
        foreach (var curEntryPair in currJsonDict) {
          Debug.LogWarning("Key: " + curEntryPair.Key);

          switch (curEntryPair.Key)
          {
            case "payouts":
            // Each array item is handled as its own dictionary, and its multiple and probability
            // are appended to the two lists in item order, so index i of each list belongs to the
            // i-th payout as long as every value parses.
            var payoutEntries = curEntryPair.Value as List<object>;
            foreach (var objCur in payoutEntries) {
              var curEntryDict = objCur as Dictionary<string, object>;
              foreach (var entryKey in curEntryDict) {
                switch (entryKey.Key) {
                  case "multiple":
                  float fVal = 0;
                  // Values are turned into text and reparsed, so both quoted strings and bare JSON
                  // numbers work; a value that fails to parse is dropped from its list only.
                  if (float.TryParse(entryKey.Value.ToString(), out fVal)) {
                    adman.m_miniGameAdPayoutMultiple.Add(fVal);
                    Debug.Log("found ad payout " + fVal);
                  }
                  break;
                  case "probability":
                  int iVal = 0;
                  // Probabilities must be whole numbers; "12.5" fails int.TryParse and is left
                  // out.
                  if (int.TryParse(entryKey.Value.ToString(), out iVal)) {
                    adman.m_miniGameAdPayoutProbability.Add(iVal);
                    Debug.Log("found ad payout probability " + iVal);
                  }
                  break;
                  default:
                  Debug.LogWarning("Unknown key found");
                  break;
                }
              }

            }
          break;
          default:
          Debug.LogWarning("Unknown key found");
          break;
          }
        }
    }
    // Called only after both lists are filled, so whatever it checks sees the complete parsed set.
    adman.ValidateAdRewards();

    {
      float tickerDelay = 0.1f;
      // Invariant culture keeps "0.1" read as one tenth even on a device whose locale uses a
      // decimal comma. TryParse sets the out value to 0 on failure, so the else branch restores
      // the 0.1 default explicitly.
      if (float.TryParse(swrvRsrcMngr.GetResourceAttribute<String>("trees.metas", "ticker.delay", "0.1"), NumberStyles.Float, CultureInfo.InvariantCulture, out tickerDelay)) {
        td.Delay = tickerDelay;
      }
      else {
        td.Delay = 0.1f;
      }
      Debug.Log("GetGameConfigData td.Delay: " + td.Delay);

      // Same pattern as the delay: a failed parse falls back to 0.2 rather than the zero TryParse
      // leaves.
      float tickerSpeed = 0.2f;
      if (float.TryParse(swrvRsrcMngr.GetResourceAttribute<String>("trees.metas", "ticker.speed", "0.2"), NumberStyles.Float, CultureInfo.InvariantCulture, out tickerSpeed)) {
        td.Speed = tickerSpeed;
      }
      else {
        td.Speed = 0.2f;
      }
    }
    Debug.Log("GetGameConfigData td.Speed: " + td.Speed);

    {
      float fTryParseValue = 0f;
      // Unlike the ticker values, a weight that fails to parse has no fallback, and the existing
      // entry in potionShopGiftWeights stays as it was. The defaults 0.26, 0.26, 0.27, 0.1, 0.08
      // and 0.03 add up to 1.0. One out variable serves all six reads, since each read writes it
      // before it is used.
      if (float.TryParse(swrvRsrcMngr.GetResourceAttribute<String>("potion.adweights", "weight.aqua", "0.26"), NumberStyles.Float, CultureInfo.InvariantCulture, out fTryParseValue)) {
        pManager.potionShopGiftWeights[(int)PotionsController.Potion.WATER] = fTryParseValue;
        Debug.Log("GetGameConfigData pManager.potionShopGiftWeights[0]: " + pManager.potionShopGiftWeights[(int)PotionsController.Potion.WATER]);
      }
      if (float.TryParse(swrvRsrcMngr.GetResourceAttribute<String>("potion.adweights", "weight.nutrient", "0.26"), NumberStyles.Float, CultureInfo.InvariantCulture, out fTryParseValue)) {
        pManager.potionShopGiftWeights[(int)PotionsController.Potion.GROW] = fTryParseValue;
        Debug.Log("GetGameConfigData pManager.potionShopGiftWeights[1]: " + pManager.potionShopGiftWeights[(int)PotionsController.Potion.GROW]);
      }
      if (float.TryParse(swrvRsrcMngr.GetResourceAttribute<String>("potion.adweights", "weight.love", "0.27"), NumberStyles.Float, CultureInfo.InvariantCulture, out fTryParseValue)) {
        pManager.potionShopGiftWeights[(int)PotionsController.Potion.LOVE] = fTryParseValue;
        Debug.Log("GetGameConfigData pManager.potionShopGiftWeights[2]: " + pManager.potionShopGiftWeights[(int)PotionsController.Potion.LOVE]);
      }
      if (float.TryParse(swrvRsrcMngr.GetResourceAttribute<String>("potion.adweights", "weight.energy", "0.1"), NumberStyles.Float, CultureInfo.InvariantCulture, out fTryParseValue)) {
        pManager.potionShopGiftWeights[(int)PotionsController.Potion.ENERGY] = fTryParseValue;
        Debug.Log("GetGameConfigData pManager.potionShopGiftWeights[3]: " + pManager.potionShopGiftWeights[(int)PotionsController.Potion.ENERGY]);
      }
      if (float.TryParse(swrvRsrcMngr.GetResourceAttribute<String>("potion.adweights", "weight.master", "0.08"), NumberStyles.Float, CultureInfo.InvariantCulture, out fTryParseValue)) {
        pManager.potionShopGiftWeights[(int)PotionsController.Potion.MASTER] = fTryParseValue;
        Debug.Log("GetGameConfigData pManager.potionShopGiftWeights[4]: " + pManager.potionShopGiftWeights[(int)PotionsController.Potion.MASTER]);
      }
      if (float.TryParse(swrvRsrcMngr.GetResourceAttribute<String>("potion.adweights", "weight.wonder", "0.03"), NumberStyles.Float, CultureInfo.InvariantCulture, out fTryParseValue)) {
        pManager.potionShopGiftWeights[(int)PotionsController.Potion.WONDER] = fTryParseValue;
        Debug.Log("GetGameConfigData pManager.potionShopGiftWeights[5]: " + pManager.potionShopGiftWeights[(int)PotionsController.Potion.WONDER]);
      }
    }

    // passivead.delay
    int passiveAdDelay = 0;
    // A non-numeric or fractional value fails the integer parse and falls back to 1000.
    if (int.TryParse(swrvRsrcMngr.GetResourceAttribute<String>("trees.metas", "passivead.delay", "1000"), out passiveAdDelay)) {
      pManager.delayForPassiveAd = passiveAdDelay;
    }
    else {
      pManager.delayForPassiveAd = 1000;
    }
    Debug.Log("GetGameConfigData delayForPassiveAd: " + pManager.delayForPassiveAd);

    // A missing key reads as -1, so a tree is shown only when 1 has been stored for it; 0, -1 or
    // any other value hides it.
    if (CryptoPlayerPrefs.GetInt("swrve_release_balsam", -1) == 1) 
    {
      pManager.showBalsam = true;
    }
    else
    {
      pManager.showBalsam = false;
    }
    if (CryptoPlayerPrefs.GetInt("swrve_release_cherry", -1) == 1) 
    {
      pManager.showCherry = true;
    }
    else
    {
      pManager.showCherry = false;
    }
    if (CryptoPlayerPrefs.GetInt("swrve_release_jacaranda", -1) == 1) 
    {
      pManager.showJacaranda = true;
    }
    else
    {
      pManager.showJacaranda = false;
    }
    if (CryptoPlayerPrefs.GetInt("swrve_release_dogwood", -1) == 1) 
    {
      pManager.showDogwood = true;
    }
    else
    {
      pManager.showDogwood = false;
    }
    if (CryptoPlayerPrefs.GetInt("swrve_release_japaneseMaple", -1) == 1) 
    {
      pManager.showJapaneseMaple = true;
    }
    else
    {
      pManager.showJapaneseMaple = false;
    }
    if (CryptoPlayerPrefs.GetInt("swrve_release_tulip", -1) == 1) 
    {
      pManager.showTulip = true;
    }
    else
    {
      pManager.showTulip = false;
    }

    // Waits one more frame before the object is removed.
    yield return null;

    // Destroying the GameObject ends this loader after its single pass; it runs again only if a
    // new instance starts.
    Destroy(gameObject);
  }

  /// <summary>
  /// Copies the bundled fallback text to gameConfigLocalPath, overwriting any file already there;
  /// it relies on Start having set that path first.
  /// </summary>
  private void LoadOfflineGameConfig()
  {
    // Resources.Load finds the asset by the name held in gameConfigOffline, given without a file
    // extension.
    TextAsset offlineGameConfigAsset = (TextAsset)Resources.Load(gameConfigOffline, typeof(TextAsset));
    string textData = offlineGameConfigAsset.text;
    // CreateText creates the file, or truncates an existing one, and writes UTF-8 text.
    StreamWriter writer = File.CreateText(gameConfigLocalPath);
    writer.Write(textData);
    writer.Close();
    Debug.Log("File copied to " + gameConfigLocalPath + " from local gameConfigOffline.xml");
  }

  private string getPath(){
    return Application.persistentDataPath + fileName;
  }
}
