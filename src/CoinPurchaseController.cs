/*
 * Prepares the coin shop panel when it starts, using the sale flags and game pass states held by
 * PlayerDataController. Each active sale shows the shared limited-sale badge and its own sale
 * icon, hides the best-deal marker, and rewrites one coin title or price label. Each game pass
 * tier whose state is a known pass length gets the matching ticket message and description.
 */
using UnityEngine;

public class CoinPurchaseController : MonoBehaviour {

	public GameObject title99;
	public GameObject button99;
	public GameObject title199;
	public GameObject button199;
	public GameObject title499;
	public GameObject button499;
	public GameObject title1999;
	public GameObject button1999;
	
	public UILabel sub99;
	public UILabel description99;
	public UILabel sub199;
	public UILabel description199;
	public UILabel sub499;
	public UILabel description499;
	public UILabel sub1999;
	public UILabel description1999;

	public GameObject bestDealObj;

	public GameObject saleIcon2500;
	public GameObject saleIcon8k;
	public GameObject saleIcon30k;
	public GameObject saleIcon200k;
	public GameObject limitedSaleIcon;
	//notification label for 30k and 200k
	public UILabel priceLabel30k;
	public UILabel priceLabel200k;



	private PlayerDataController pManager;
	/// <summary>
	/// Field initializers run when the component is created, so these strings are looked up once,
	/// in the language active at that moment.
	/// </summary>
	private string subTextMsg = Localization.Get ("coinShop_ticketsDescription");
	private string weekMsg = Localization.Get ("coinShop_100tickets");
	private string monthMsg = Localization.Get ("coinShop_500tickets");
	private string unlimitedMsg = Localization.Get ("coinShop_2500tickets");
	void Start () {
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		// The badge starts hidden and is shown if any of the four sale flags is set; several sales
		// can be active together.
		limitedSaleIcon.SetActive(false);
		//check for sale 2500
		if(pManager.sale2500)
		{
			limitedSaleIcon.SetActive(true);
			bestDealObj.SetActive(false);
			saleIcon2500.SetActive(true);
			// Only the displayed title changes here; nothing in this method handles the purchase
			// itself.
			title99.GetComponent<UILabel>().text = "5,000 " + Localization.Get ("coinShop_coins");

		}
		//check for sale 8000
		if(pManager.sale8000)
		{
			limitedSaleIcon.SetActive(true);
			bestDealObj.SetActive(false);
			saleIcon8k.SetActive(true);
			title199.GetComponent<UILabel>().text = "16,000 " + Localization.Get ("coinShop_coins");
		}
		//sale 30000
		if(pManager.sale30000)
		{
			limitedSaleIcon.SetActive(true);
			bestDealObj.SetActive(false);
			saleIcon30k.SetActive(true);
			priceLabel30k.text = "$2.99";
		}
		//sale 200K
		if(pManager.sale200000)
		{
			limitedSaleIcon.SetActive(true);
			bestDealObj.SetActive(false);
			saleIcon200k.SetActive(true);
			priceLabel200k.text = "$9.99";
		}

		// "off" and any unrecognised value leave sub99 and description99 as set in the scene; each
		// of the three known pass lengths picks its own ticket message.
		if(pManager.gamePass99 == "off")
		{
		}
		else if(pManager.gamePass99 == "oneweek")
		{
			sub99.text =weekMsg;
			description99.text = subTextMsg;
		}
		else if(pManager.gamePass99 == "onemonth")
		{
			sub99.text = monthMsg;
			description99.text = subTextMsg;
		}
		else if(pManager.gamePass99 == "unlimited")
		{
			sub99.text = unlimitedMsg;
			description99.text = subTextMsg;
		}

		// The same rule applies to the 199 tier.
		if(pManager.gamePass199 == "off")
		{
		}
		else if(pManager.gamePass199 == "oneweek")
		{
			sub199.text = weekMsg;
			description199.text = subTextMsg;
		}
		else if(pManager.gamePass199 == "onemonth")
		{
			sub199.text = monthMsg;
			description199.text = subTextMsg;
		}
		else if(pManager.gamePass199 == "unlimited")
		{
			sub199.text = unlimitedMsg;
			description199.text = subTextMsg;
		}

		// The same rule applies to the 499 tier.
		if(pManager.gamePass499 == "off")
		{
		}
		else if(pManager.gamePass499 == "oneweek")
		{
			sub499.text = weekMsg;
			description499.text = subTextMsg;
		}
		else if(pManager.gamePass499 == "onemonth")
		{
			sub499.text = monthMsg;
			description499.text = subTextMsg;
		}
		else if(pManager.gamePass499 == "unlimited")
		{
			sub499.text = unlimitedMsg;
			description499.text = subTextMsg;
		}

		// The same rule applies to the 1999 tier.
		if(pManager.gamePass1999 == "off")
		{
		}
		else if(pManager.gamePass1999 == "oneweek")
		{
			sub1999.text = weekMsg;
			description1999.text = subTextMsg;
		}
		else if(pManager.gamePass1999 == "onemonth")
		{
			sub1999.text = monthMsg;
			description1999.text = subTextMsg;
		}
		else if(pManager.gamePass1999 == "unlimited")
		{
			sub1999.text = unlimitedMsg;
			description1999.text = subTextMsg;
		}

	}
}
