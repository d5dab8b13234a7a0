/*
 * Runs a popup that refills meters for coins. One button buys full sun for coinAmount_1, another
 * fills sun, hunger, love and water for coinAmount_2, and others go to an in-app purchase or the
 * coin shop. Every path ends in Hide, which starts PlayerDataController's popup queue and restores
 * the Android back action. When the player has too few coins, a NoCoins popup is queued before
 * Hide so the queue shows it next.
 */
using UnityEngine;

public class EnergyPopupController : MonoBehaviour 
{
	public int coinAmount_1 = 599;
	public int coinAmount_2 = 2499;
	
	public GameObject shadow;
	
	public UILabel featureTitle;
	public UILabel featureSub;
	
	public GameObject coinMenu;
	
	private PlayerDataController pManager;
	private UIPanel panel;
	private bool hideCalledByButton = false;
	
	void Start()
	{
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		panel = GetComponent<UIPanel>();
		hideCalledByButton = false;
	}
	
	public void Show()
	{
		// Asks for the in-app product list each time the popup opens.
		Z3Binding.Z3GetIAPProductList();
		
		
		// pManager is looked up again so Show does not depend on Start having run.
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		pManager.PlayAudio(pManager.sfx_menuDrop);
		GetComponent<UIPanel>().alpha = 1;
		shadow.GetComponent<TweenAlpha>().PlayForward();
		PlayerDataController.AndroidBackMethod = delegate{ Hide();};
	}
	
	public void Hide()
	{
		pManager.PlayAudio(pManager.sfx_button_close);
		shadow.GetComponent<TweenAlpha>().PlayReverse();
		panel.alpha = 0;
		
		// Lets PlayerDataController hide this popup and show the next one in its queue.
		StartCoroutine(pManager.HideAndShowNextInQueue());
		if(hideCalledByButton)
			hideCalledByButton = false;
		// The back action goes to the open menu if there is one, and is otherwise cleared.
		if(pManager.rController.GetCurrentMenu() != null)
		{
			PlayerDataController.AndroidBackMethod = delegate {pManager.rController.unLoadMenuScreen();};
		}
		else
		{
			PlayerDataController.AndroidBackMethod = null;
		}
	}
	
	public void PurchaseOnlyEnergy()
	{
		if(pManager.GetCoins() >= coinAmount_1)
		{
			NGUITools.AddChild(GameObject.Find ("GoldVFX"), RoomController.FX_UseCoins);
			pManager.PlayAudio(pManager.sfx_purchase);
			pManager.SetSunLevel(1.0f);
			pManager.SetCoins(pManager.GetCoins() - coinAmount_1);
			
			// Records the coin purchase of one energy refill through SwrveComponent's SDK.
			SwrveComponent.Instance.SDK.Purchase("outofenergy.energy", "Coins", coinAmount_1, 1); 
			
			Hide();
			hideCalledByButton = true;
		}
		else
		{
			pManager.PlayAudio(pManager.sfx_button_okay);
			
			// The popup is queued before Hide starts the queue, so it appears right after this one
			// closes.
			pManager.AddToPopupsQueue(delegate{ GameObject.Find("Popup").GetComponent<PopupController>().NoCoins();});
			Hide();
			hideCalledByButton = true;
		}
	}
	
	public void PurchaseFeaturedGamePass (GameObject vfxTarget)
	{
		GameObject.Find("IAP").GetComponent<IAPProcessor>().RequestIAPBundleGamePass(vfxTarget);
	}
	
	public void PurchaseAllMeters()
	{
		if(pManager.GetCoins() >= coinAmount_2)
		{
			NGUITools.AddChild(GameObject.Find ("GoldVFX"), RoomController.FX_UseCoins);
			pManager.PlayAudio(pManager.sfx_purchase);
			pManager.SetSunLevel(1.0f);
			pManager.SetHungerLevel(1.0f);
			pManager.SetLoveLevel(1.0f);
			pManager.SetWaterLevel(1.0f);
			pManager.SetCoins(pManager.GetCoins() - coinAmount_2);
			Hide();
			hideCalledByButton = true;
		}
		else
		{
			pManager.PlayAudio(pManager.sfx_button_okay);
			pManager.AddToPopupsQueue(delegate{ GameObject.Find("Popup").GetComponent<PopupController>().NoCoins();});
			Hide();
			hideCalledByButton = true;
		}
	}
	
	public void OpenCoinShop()
	{
		pManager.PlayAudio(pManager.sfx_button_okay);
		// Marks the coin menu as opened from a popup before it is loaded, then this popup hides.
		pManager.rController.CoinMenuFromPopup();
		pManager.rController.LoadMenuScreen(coinMenu);
		Hide();
		hideCalledByButton = true;
	}
}
