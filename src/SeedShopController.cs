using UnityEngine;
using ZKWCryptoPlayerPrefs;
using System.Collections.Generic;

/// <summary>
/// Sets up the seed shop panel each time it is enabled. OnEnable reads visibility and sale flags
/// from the shared PlayerDataController and shows sale tags with fixed price strings. It then
/// checks unlock keys in encrypted preferences, marks owned seeds through PushToBottom, and asks
/// the grid to reposition. Start, which runs once after the first OnEnable, fills in seed images
/// from sprites held by the controller's myABM field.
/// </summary>
public class SeedShopController : MonoBehaviour {

	public GameObject TwoSeedPacket;
	public GameObject TwoSeedSale;
	public GameObject ThreeSeedPacket;
	public GameObject ThreeSeedSale;
	public GameObject SixSeedPacket;
	public GameObject SixSeedSale;
	public UILabel TwoSeedPrice;
	public UILabel ThreeSeedPrice;
	public UILabel SixSeedPrice;
	public GameObject EucalyptusItem;
	public GameObject EucalyptusSale;
	public UILabel EucalyptusPrice;
	public GameObject JacarandaItem;
	public GameObject JacarandaSale;
	public UILabel JacarandaPrice;
	public GameObject BalsamItem;
	public GameObject BalsamSale;
	public UILabel BalsamPrice;
	public GameObject JapaneseMapleItem;
	public GameObject JapaneseMapleSale;
	public UILabel JapaneseMaplePrice;
	public GameObject DogwoodItem;
	public GameObject DogwoodSale;
	public UILabel DogwoodPrice;
	public GameObject TulipItem;
	public GameObject TulipSale;
	public UILabel TulipPrice;
	public UIGrid Grid;

	public List<GameObject> seedImages;

	private PlayerDataController pManager;
	// Use this for initialization
	void Start () {
		// OnEnable runs before Start and has already set pManager, so this lookup repeats it.
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		UpdateSeedImages();
	}


	void OnEnable ()
	{
		
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		
		// Each packet's and each seed item's visibility follows its show flag directly, on every
		// enable.
		if (pManager.show2SeedPacket)
		{
			TwoSeedPacket.SetActive(true);
		}
		else
		{
			TwoSeedPacket.SetActive(false);
		}
		
		if (pManager.show3SeedPacket)
		{
			ThreeSeedPacket.SetActive(true);
		}
		else
		{
			ThreeSeedPacket.SetActive(false);
		}

		if (pManager.show6SeedPacket)
		{
			SixSeedPacket.SetActive(true);
		}
		else
		{
			SixSeedPacket.SetActive(false);
		}
	
		
		if (pManager.showJacaranda)
		{
			JacarandaItem.SetActive(true);
		}
		else
		{
			JacarandaItem.SetActive(false);
		}
		
		if (pManager.showBalsam)
		{
			BalsamItem.SetActive(true);
		}
		else
		{
			BalsamItem.SetActive(false);
		}
		
		if (pManager.showDogwood)
		{
			DogwoodItem.SetActive(true);
		}
		else
		{
			DogwoodItem.SetActive(false);
		}
		
		if (pManager.showTulip)
		{
			TulipItem.SetActive(true);
		}
		else
		{
			TulipItem.SetActive(false);
		}
		
		
		if (pManager.showJapaneseMaple)
		{
			JapaneseMapleItem.SetActive(true);
		}
		else
		{
			JapaneseMapleItem.SetActive(false);
		}
		
		// Sale tags and prices are only switched on here. A false flag leaves the tag and price as
		// they already are.
		if (pManager.saleEucalyptus) // if on sale toggle ON tag
		{
			EucalyptusSale.SetActive(true);
			EucalyptusPrice.text = "$0.99";
		}
		
		if (pManager.saleJacaranda)
		{
			JacarandaSale.SetActive(true);
			JacarandaPrice.text = "$0.99";
		}

		if (pManager.saleBalsam)
		{
			BalsamSale.SetActive(true);
			BalsamPrice.text = "$0.99";
		}

		if (pManager.saleJapaneseMaple)
		{
			JapaneseMapleSale.SetActive(true);
			JapaneseMaplePrice.text = "$0.99";
		}
		
		if (pManager.saleDogwood)
		{
			DogwoodSale.SetActive(true);
			DogwoodPrice.text = "$0.99";
		}
		
		if (pManager.saleTulip)
		{
			TulipSale.SetActive(true);
			TulipPrice.text = "$0.99";
		}
		
		if (pManager.sale2SeedPacket)
		{
			TwoSeedSale.SetActive(true);
			TwoSeedPrice.text = "$1.99";
		}
		
		if (pManager.sale3SeedPacket)
		{
			ThreeSeedSale.SetActive(true);
			ThreeSeedPrice.text = "$3.99";
		}

		if (pManager.sale6SeedPacket)
		{
			SixSeedSale.SetActive(true);
			SixSeedPrice.text = "$8.99";

		}
		
		//Eucalyptus & Jacaranda unlocked, remove two seed packet
		if(CryptoPlayerPrefs.GetInt("EucalyptusUnlocked") == 1 && CryptoPlayerPrefs.GetInt("JacarandaUnlocked") == 1)
		{
			// With both seeds owned, the two-seed packet is hidden, overriding the show flag
			// applied above.
			TwoSeedPacket.SetActive(false);
			PushToBottom(EucalyptusItem, EucalyptusPrice);
			PushToBottom(JacarandaItem, JacarandaPrice);
		}
		
		//Eucalyptus & Jacaranda & Balsam unlocked, remove two and three seed packets
		if(CryptoPlayerPrefs.GetInt("EucalyptusUnlocked") == 1 && CryptoPlayerPrefs.GetInt("JacarandaUnlocked") == 1 && CryptoPlayerPrefs.GetInt("BalsamUnlocked") == 1)
		{
			// With all three seeds owned, both the two-seed and three-seed packets are hidden.
			TwoSeedPacket.SetActive(false);
			ThreeSeedPacket.SetActive(false);
			PushToBottom(EucalyptusItem, EucalyptusPrice);
			PushToBottom(JacarandaItem, JacarandaPrice);
			PushToBottom(BalsamItem, BalsamPrice);
		}
		
		//Update seedlings based on whether or not they've been unlocked
		if(CryptoPlayerPrefs.GetInt("EucalyptusUnlocked") == 1)
		{
			// These checks repeat PushToBottom for items the blocks above already handled. Each
			// call adds another zzz prefix, so with Eucalyptus, Jacaranda and Balsam all unlocked,
			// the Eucalyptus item gains three prefixes in one pass.
			PushToBottom(EucalyptusItem, EucalyptusPrice);
		}
		
		if(CryptoPlayerPrefs.GetInt("JacarandaUnlocked") == 1)
		{
			PushToBottom(JacarandaItem, JacarandaPrice);
		}
		
		if(CryptoPlayerPrefs.GetInt("BalsamUnlocked") == 1)
		{
			PushToBottom(BalsamItem, BalsamPrice);
		}
		
		if(CryptoPlayerPrefs.GetInt("JapaneseMapleUnlocked") == 1)
		{
			PushToBottom(JapaneseMapleItem, JapaneseMaplePrice);
		}
		
		if(CryptoPlayerPrefs.GetInt("DogwoodUnlocked") == 1)
		{
			PushToBottom(DogwoodItem, DogwoodPrice);
		}
		
		if(CryptoPlayerPrefs.GetInt("TulipUnlocked") == 1)
		{
			PushToBottom(TulipItem, TulipPrice);
		}
		
		// Asks the UIGrid to lay out its children again, which picks up the renamed items.
		Grid.repositionNow = true;
	}




	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Marks an item as owned. The zzz name prefix places it after unowned items in a grid ordered
	/// by name, and the label shows the localized owned text. The button under the label's parent
	/// loses its collider and is tinted grey, so it no longer takes taps.
	/// </summary>
	void PushToBottom(GameObject obj, UILabel label)
	{
		obj.name = "zzz" + obj.name;
		label.text = Localization.Get("buttonOwned");
		label.transform.parent.GetComponent<BoxCollider>().enabled = false;
		label.transform.parent.GetComponent<UISprite>().color = new Color(0.5f,0.5f,0.5f,1);
	}
	/// <summary>
	/// Replaces an image only when its GameObject name matches exactly and the matching sprite is
	/// not null; all other images keep the sprite they already have.
	/// </summary>
	void UpdateSeedImages()
	{
		foreach (GameObject go in seedImages)
		{
			if (go.name == "JapaneseMaple" && pManager.myABM.seedlingImg_japaneseMaple != null)
			{
				go.GetComponent <UI2DSprite> ().sprite2D = pManager.myABM.seedlingImg_japaneseMaple;
			}
			if (go.name == "Dogwood" && pManager.myABM.seedlingImg_dogwood != null)
			{
				go.GetComponent <UI2DSprite> ().sprite2D = pManager.myABM.seedlingImg_dogwood;
			}
			if (go.name == "Tulip" && pManager.myABM.seedlingImg_tulip != null)
			{
				go.GetComponent <UI2DSprite> ().sprite2D = pManager.myABM.seedlingImg_tulip;
			}
			if (go.name == "Jacaranda" && pManager.myABM.seedlingImg_jacaranda != null)
			{
				go.GetComponent <UI2DSprite> ().sprite2D = pManager.myABM.seedlingImg_jacaranda;
			}
			if (go.name == "Balsam" && pManager.myABM.seedlingImg_balsam != null)
			{
				go.GetComponent <UI2DSprite> ().sprite2D = pManager.myABM.seedlingImg_balsam;
			}
		}
	}



	
}
