/*
 * Lets the player drag a food item onto the tree and feed it. While the item is attached it
 * follows the pointer each frame. The consume box's callbacks arm or cancel feeding. Consume
 * either makes the tree refuse the food or applies the item's meter values, refreshes the shop
 * list and plays the chomp. Attach, Detach and Chomp keep three things in step: the tree's
 * BoxCollider, the consume box and the player manager's mouse-attached flag.
 */
using UnityEngine;
using System.Linq;

public class FoodItemController : MonoBehaviour {
	[HideInInspector]
    public GameObject originalObj;
	public ItemScroller scroller;
	public TreeAnimationController tController;
	public KitchenShopController shop;
	public GameObject consumeBox;
	public float food;
	public float water;
	public float love;
	public float sun;
	public bool levelUp;
	public bool phaseUp;
	public int itemID;
	public string type;
	public GameObject foodItemGhost;

	/// <summary>
	/// Pointer position field; nothing in this class reads or writes it.
	/// </summary>
	Vector3 touchPos;
	PlayerDataController pManager;
	/// <summary>
	/// Resting local position, captured in Start, that Detach tweens the item back to.
	/// </summary>
	Vector3 origin;
    
	void Start(){
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		tController = GameObject.Find("Tree").GetComponent<TreeAnimationController>();
		origin = transform.localPosition;
	}

	/// <summary>
	/// Starts true, so a freshly enabled item follows the pointer at once, even before Attach runs.
	/// </summary>
	bool attached = true;
	/// <summary>
	/// ID of the last item this instance fed; -1 until the first feeding. It is set only on a
	/// successful feed.
	/// </summary>
	int lastFood = -1;
	/// <summary>
	/// Counts repeat feedings of the same ID. With one item: the first feed leaves it at 0, then 1,
	/// then 2. The fourth attempt in a row reaches 3, and every attempt after that is refused until
	/// a different item is fed.
	/// </summary>
	int consecutives = 0;
	void Update(){

		if(attached == true){
			// Rewinds both tweens every frame so they cannot pull the item away from the pointer
			// while it is dragged.
			GetComponent<TweenPosition>().ResetToBeginning();
			GetComponent<TweenScale>().ResetToBeginning();

			Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// The item sits 0.1 world units above the pointer.
			transform.position = new Vector3(p.x, p.y+0.1f, p.z);
		}

		// When the button is released while feeding is armed, the item stays attached so Consume
		// can still act on it.
		if(Input.GetMouseButtonUp(0) && consumeReady == false && attached == true){
			attached = false;
			Detach();
		}
	}

	public void Attach(){
		// Looks up the manager and the tree again, so this works even if Attach is called before
		// Start.
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		attached = true;
		tController = GameObject.Find("Tree").GetComponent<TreeAnimationController>();
		// The tree collider stays off for the whole drag; Detach or Chomp turns it back on.
		tController.gameObject.GetComponent<BoxCollider>().enabled = false;
		consumeBox.SetActive(true);
		scroller.SetScrollable(false);
		pManager.SetMouseAttached(true);
	}

	public void Detach(){
		tController.gameObject.GetComponent<BoxCollider>().enabled = true;
		consumeBox.SetActive(false);
		// Tweens from wherever the item was dropped back to its stored origin.
		GetComponent<TweenPosition>().from = transform.localPosition;
		GetComponent<TweenPosition>().to = origin;
		GetComponent<TweenPosition>().ResetToBeginning();
		GetComponent<TweenPosition>().PlayForward();
		attached = false;
		pManager.SetMouseAttached(false);
	}

    
	public void Chomp(){
		tController.gameObject.GetComponent<BoxCollider>().enabled = true;
		consumeBox.SetActive(false);
		GetComponent<TweenScale>().ResetToBeginning();
		GetComponent<TweenScale>().PlayForward();
		// Flies the item to a point 100 units above the consume box's local y, at x 0, while the
		// scale tween plays.
		GetComponent<TweenPosition>().to = new Vector3(0, consumeBox.transform.localPosition.y + 100, 0);
		GetComponent<TweenPosition>().from = transform.localPosition;
		GetComponent<TweenPosition>().ResetToBeginning();
		GetComponent<TweenPosition>().PlayForward();

		tController.Chomp();
		attached = false;
		pManager.SetMouseAttached(false);
		// When the stored FirstTimeStep value is 1, this shows the "next" button and its tween,
		// advances the value to 4 and hides the ghost item.
		if(CryptoPlayerPrefs.GetInt("FirstTimeStep") == 1) {
			pManager.rController.next.SetActive(true);
			pManager.rController.next.GetComponent<TweenScale>().enabled = true;
			CryptoPlayerPrefs.SetInt("FirstTimeStep", 4);
			if(foodItemGhost.activeSelf) {
				foodItemGhost.SetActive(false);
			}
		}
	}

	bool consumeReady = false;
	/// <summary>
	/// Arms feeding only while the item is attached, and tells the tree to get ready.
	/// </summary>
	public void ConsumeReady(){
		print("Consume Ready!");
		if(attached == true){
			consumeReady = true;
			print("Consume Ready!");
			tController.FeedReady();
		}
	}

	public void ConsumeReadyCancel(){
		// If the button is still held, feeding is disarmed and the tree's readiness is cancelled.
		// If the button has been released, the item is consumed.
		if(attached == true && Input.GetMouseButton(0)){
			tController.FeedCancel();
			consumeReady = false;
		}else if(attached == true){
			Consume();
		}
	}

	public void Consume(){
		if(consumeReady && consumeReady == true && attached == true){
			consumeReady=false;
			// A hunger level of exactly 1.0 makes the tree refuse. The repeat counters are left
			// unchanged in that case.
			if (pManager.GetHungerLevel() == 1.0f) {
				tController.RefuseFood();
			}else {
				if(lastFood == itemID){
					consecutives += 1;
				}else{
					consecutives = 0;
				}
				if(consecutives > 2){
					tController.RefuseFood();
				}else{
					// The inventory item is removed before the meters are raised, and the shop
					// list is rebuilt so the new count shows.
					pManager.RemoveItem(itemID, ItemTypes.Foods);
					pManager.AddMeters(sun, water, food, love);
					shop.foodList.SetFoodIndex();
					shop.foodList.GenerateList();
					pManager.PlayAudio(pManager.sfx_tree_chomp);
					GameObject particle = (GameObject)Instantiate(RoomController.FX_Eat);
					// The eat effect is placed at x 0, at the world y of the tree's Mouth
					// transform, and at z -5.
					particle.transform.localPosition = new Vector3(0, tController._animation.transform.Find("Root/Body/Face/Mouth").position.y, -5);
					particle.SetActive(true);
					Chomp();
					lastFood = itemID;
				}
			}
		}
	}

	/// <summary>
	/// Puts the item away. Scrolling is turned back on, the source tool is shown again if one is
	/// set, and both this object and the consume box are turned off.
	/// </summary>
	public void HideShow(){
		attached = false;
		scroller.SetScrollable(true);
		if(originalObj != null){
			originalObj.GetComponent<ToolController>().Show();
		}
		gameObject.SetActive(false);
		consumeBox.SetActive(false);
	}
}
