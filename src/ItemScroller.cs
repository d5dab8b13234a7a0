/*
 * Builds a sideways carousel of the player's owned balls, or potions or foods with quantity above
 * zero, by cloning a template object and copying sprite, atlas and stats from the matching shop
 * entry onto each clone. GenerateList destroys the previous clones and rebuilds items, and
 * OnEnable calls it each time the object is enabled. NextItem and PrevItem slide the current clone
 * out and the neighbouring one in with TweenPosition, write the chosen item ID back to the player
 * data controller, and set tweening, which blocks further moves until TweenComplete clears it. The
 * slide positions come from the panel view size and clip offset cached in Start, and SetScrollable
 * switches arrow presses between moving the carousel and detaching the play ball.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemScroller : MonoBehaviour {

    /// <summary>
    /// Template cloned once per list entry; the code expects it to carry UISprite, ToolController,
    /// TweenPosition and, for potions and foods, TweenScale components.
    /// </summary>
    public GameObject itemObj;
    public UILabel itemLabel;
    public UIScrollView scroll;
    /// <summary>
    /// Entries in carousel order; currentItemIndex indexes into this list, and each rebuild
    /// destroys and replaces every clone held here.
    /// </summary>
    public List<ListItem> items;
    /// <summary>
    /// Set when a slide starts and cleared only by TweenComplete, so NextItem and PrevItem do
    /// nothing while it is true.
    /// </summary>
    private bool tweening;
    public ItemTypes type;

    public GameObject leftArrow;
    public GameObject rightArrow;
    public GameObject playBall;
    public GameObject foodItemGhost;
    public GameObject potionItemGhost;

    /// <summary>
    /// For balls this is set from pManager.currentBall during a rebuild, for potions it is reset to
    /// 0 on every rebuild, and for foods it is kept from the previous rebuild and clamped to the
    /// new list length.
    /// </summary>
    private int currentItemIndex;

    public BallShopController ballShop;
    public PotionShopController potionShop;
    public KitchenShopController foodShop;
    
    /// <summary>
    /// Size and offset are read from the UIPanel in Start and only used for slide targets; with a
    /// view width of 300 and clip offset x of 0, an incoming item slides from x 300 to 0 while the
    /// outgoing one slides from 0 to -300.
    /// </summary>
    private Vector2 size;
    private Vector2 offset;

    private PlayerDataController pManager;
	private bool scrollable = true;

	// Use this for initialization
	void Start () {
        pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
        size = GetComponent<UIPanel>().GetViewSize();
        offset = GetComponent<UIPanel>().clipOffset;
	}

    void OnEnable()
    { 
        // Unity runs OnEnable before Start on the first enable, so pManager is looked up here too;
        // without it the first GenerateList would read a null controller.
        pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
        if (type == ItemTypes.Balls) {
			GenerateList();	
        }
        else if( type == ItemTypes.Potions ) {
			GenerateList();	
        }
		else if( type == ItemTypes.Foods ) {
			GenerateList();
		}
    }

    public void GenerateList()
    {       
        // The old clones are destroyed before the list is cleared, because once items is cleared
        // they are no longer referenced here and would stay under the scroll view.
        for (int i = 0; i < items.Count; i++)
        {
            Destroy(items[i].itemObj.gameObject);
        }
        items.Clear();
        if (type == ItemTypes.Balls)
        {
			print ("Player has " + pManager.balls.Count + " balls.");

            foreach (ItemData data in pManager.balls)
            {
                if (data.owned)
                {
                    ListItem newItem = new ListItem();

                    newItem.itemObj = Instantiate(itemObj) as GameObject;
                    // Setting transform.parent keeps the world transform, which is why localScale
                    // is reset to 1 after parenting.
                    newItem.itemObj.transform.parent = scroll.transform;
			
					// Linear search of the shop's ball list by ID; if nothing matches, the clone
					// keeps the template's sprite and stats but is still added to items.
					foreach( InventoryItemBase ball in ballShop.balls ) {
						if( ball.itemID == data.itemID ) {
		                    newItem.itemObj.GetComponent<UISprite>().spriteName = ball.itemSpriteName;
		                    newItem.itemObj.GetComponent<UISprite>().atlas = Resources.Load<UIAtlas>("Atlas/" + ball.itemAtlasName);
		                    newItem.itemObj.GetComponent<ToolController>().love = ball.love;
		                    newItem.itemObj.GetComponent<ToolController>().coins = ball.coins;
							newItem.itemObj.GetComponent<ToolController>().itemID = ball.itemID;
							break;
						}
					}

                    newItem.itemObj.transform.localScale = new Vector3(1, 1, 1);
                    newItem.itemObj.SetActive(true);

                    // The current ball is placed at x 0 and every other ball is parked at x 160;
                    // items.Count taken before the Add equals the index the new entry will get.
                    if (data.itemID == pManager.currentBall)
                    {
                        newItem.itemObj.transform.localPosition = new Vector3(0, 60, 0);
                        currentItemIndex = items.Count;
                    }
                    else
                    {
                        newItem.itemObj.transform.localPosition = new Vector3(160, 60, 0);
                    }
                    items.Add(newItem);
                }
            }
        }
        else if (type == ItemTypes.Potions)
        {
			print ("POTIONS");
            // Potions always start from the first entry after a rebuild.
            currentItemIndex = 0;
            
            List<ItemData> potions = pManager.potions;

            int counter = 0;
            
            for (int i = 0; i < potions.Count; i++)
            {
                // Only potions with a positive quantity get a clone; counter tracks how many
                // passed this check.
                if (potions[i].quantity > 0)
                {
                    counter++;
					
					ListItem newItem = new ListItem();

					newItem.itemObj = Instantiate(itemObj) as GameObject;
					newItem.itemObj.transform.parent = scroll.transform;

					foreach( InventoryItemBase potion in potionShop.potions ) {
	                    // A potion is added to items only inside this match, so a potion ID
	                    // missing from the shop produces no entry.
	                    if( potion.itemID == potions[i].itemID ) {
							newItem.itemObj.GetComponent<UISprite>().spriteName = potion.itemSpriteName;
							newItem.itemObj.GetComponent<UISprite>().atlas = Resources.Load<UIAtlas>("Atlas/" + potion.itemAtlasName);
							newItem.itemObj.transform.localScale = new Vector3(1, 1, 1);
							newItem.name = potion.itemName;
							newItem.itemObj.name = potion.itemName;
							newItem.quantity = potions[i].quantity;
							
							newItem.itemObj.transform.localScale = new Vector3(1, 1, 1);
							// Every potion is parked at x 300; the shown one is moved to x 145
							// after the loop.
							newItem.itemObj.transform.localPosition = new Vector3(300, 85, 0);

							newItem.itemObj.GetComponent<ToolController>().food = potion.food;
							newItem.itemObj.GetComponent<ToolController>().love = potion.love;
							newItem.itemObj.GetComponent<ToolController>().water = potion.water;
							newItem.itemObj.GetComponent<ToolController>().sun = potion.sun;
							newItem.itemObj.GetComponent<ToolController>().levelUp = potion.levelUp;
							newItem.itemObj.GetComponent<ToolController>().phaseUp = potion.phaseUp;
							newItem.itemObj.GetComponent<ToolController>().itemID = potion.itemID;

							// When the stored FirstTimeStep value equals 6, every potion clone
							// gets its TweenScale enabled and the ghost object is handed to the
							// room controller.
							if( CryptoPlayerPrefs.GetInt("FirstTimeStep") == 6 ) {
								newItem.itemObj.GetComponent<TweenScale>().enabled = true;
								pManager.rController.triggerPotionGhost = potionItemGhost;
							}

							newItem.itemObj.SetActive(true);
							items.Add(newItem);

							break;
						}
					}
                }
            }

            // counter is raised before the shop lookup, so it can exceed items.Count when an ID is
            // missing from the shop. The block below is entered only when items is not empty.
            if (items.Count > 0)
            {
                // Both arrows are shown only when more than one potion passed the quantity check.
                if (counter > 1)
                {
                    leftArrow.SetActive(true);
                    rightArrow.SetActive(true);
                }
                else
                {
                    leftArrow.SetActive(false);
                    rightArrow.SetActive(false);
                }
                
                // With the reset to 0 above this guard does not change anything here; it keeps the
                // index below items.Count.
                if (currentItemIndex > items.Count - 1) {
                    currentItemIndex = 0;
                }
                
                // Moves the shown item into the visible slot at x 145, while all others stay at x
                // 300.
                items[currentItemIndex].itemObj.transform.localPosition = new Vector3(145, 85, 0);

                if (potionItemGhost != null)
                {
                    // The ghost copies the sprite of the first entry, which for potions is also
                    // the shown one because the index was reset to 0.
                    potionItemGhost.GetComponent<UISprite>().atlas = items[0].itemObj.GetComponent<UISprite>().atlas;
                    potionItemGhost.GetComponent<UISprite>().spriteName = items[0].itemObj.GetComponent<UISprite>().spriteName;
                }
				
				// The label reads the localized name plus the quantity, so a potion with quantity
				// 3 shows as its localized name followed by " (x3)".
				itemLabel.text = Localization.Get(items[currentItemIndex].itemObj.name) + " (x" + items[currentItemIndex].quantity + ")";
             
            }
            else
            {
                // With nothing to show, the label is cleared and both arrows are hidden.
                itemLabel.text = string.Empty;
                
                leftArrow.SetActive(false);
                rightArrow.SetActive(false);
            }
        }
        else if (type == ItemTypes.Foods)
        {
            List<ItemData> foods = pManager.foods;
            for (int i = 0; i < foods.Count; i++)
            {
                if (foods[i].quantity > 0)
                {
                    ListItem newItem = new ListItem();
                    
                    newItem.itemObj = Instantiate(itemObj) as GameObject;
                    newItem.itemObj.transform.parent = scroll.transform;
                    
                    print(foods[i].type);
                    
                    // The food's type string selects which shop list to search; an unrecognised
                    // type leaves the list empty, so no entry is added to items for that food.
                    List<InventoryItemBase> list = new List<InventoryItemBase>();
                    if( foods[i].type == "Breakfast") {
                        list = foodShop.breakfast;
                    }
                    else if( foods[i].type == "Meal") {
                        list = foodShop.meals;
                    }
                    else if( foods[i].type == "Fruit") {
                        list = foodShop.fruits;
                    }
                    else if( foods[i].type == "Veggie") {
                        list = foodShop.vegetables;
                    }
                    else if( foods[i].type == "Drink") {
                        list = foodShop.drinks;   
                    }
                    else if( foods[i].type == "Dessert") {
                        list = foodShop.desserts;
                    }                   
                    
                    foreach( InventoryItemBase food in list) {
                        
                        if( food.itemID == foods[i].itemID ) {
                            newItem.itemObj.GetComponent<UISprite>().spriteName = food.itemSpriteName;
                            newItem.itemObj.GetComponent<UISprite>().atlas = Resources.Load<UIAtlas>("Atlas/" + food.itemAtlasName);
                            newItem.itemObj.transform.localScale = new Vector3(1, 1, 1);
                            
                            // As with potions, every food clone is parked at x 300 and only the
                            // shown one is moved to x 145 later.
                            newItem.itemObj.transform.localPosition = new Vector3(300, 85, 0);
                            
                            newItem.name = food.itemName;
                            newItem.itemObj.name = food.itemName;
                            newItem.quantity = foods[i].quantity;
                            
                            newItem.itemObj.GetComponent<ToolController>().food = food.food;
                            newItem.itemObj.GetComponent<ToolController>().love = food.love;
                            newItem.itemObj.GetComponent<ToolController>().water = food.water;
                            newItem.itemObj.GetComponent<ToolController>().sun = food.sun;
                            newItem.itemObj.GetComponent<ToolController>().levelUp = food.levelUp;
                            newItem.itemObj.GetComponent<ToolController>().phaseUp = food.phaseUp;
                            newItem.itemObj.GetComponent<ToolController>().itemID = food.itemID;

                            // For foods the TweenScale and ghost hand-off happen when the stored
                            // FirstTimeStep value equals 1.
                            if (CryptoPlayerPrefs.GetInt("FirstTimeStep") == 1) {
                                newItem.itemObj.GetComponent<TweenScale>().enabled = true;
                                pManager.rController.triggerFoodGhost = foodItemGhost;
                            }

                            newItem.itemObj.SetActive(true);

                            items.Add(newItem);
                            break;
                        }
                    }
                    
                                                      
                }
            }

            if (items.Count > 0)
            {
                if (items.Count > 1)
                {
                    leftArrow.SetActive(true);
                    rightArrow.SetActive(true);
                }
                else
                {
                    leftArrow.SetActive(false);
                    rightArrow.SetActive(false);
                }

                // Unlike potions, the food index is clamped to the last entry instead of reset; a
                // previous index of 4 with 3 foods now available becomes 2.
                if (currentItemIndex > items.Count - 1) {
                    currentItemIndex = items.Count - 1;
                }

                items[currentItemIndex].itemObj.transform.localPosition = new Vector3(145, 85, 0);

                if (foodItemGhost != null)
                {
                    // The ghost copies the first entry's sprite, which can differ from the shown
                    // food when currentItemIndex is above 0.
                    foodItemGhost.GetComponent<UISprite>().atlas = items[0].itemObj.GetComponent<UISprite>().atlas;
                    foodItemGhost.GetComponent<UISprite>().spriteName = items[0].itemObj.GetComponent<UISprite>().spriteName;
                }

				itemLabel.text = Localization.Get(items[currentItemIndex].itemObj.name) + " (x" + items[currentItemIndex].quantity + ")";
            }
            else
            {
                itemLabel.text = string.Empty;

                leftArrow.SetActive(false);
                rightArrow.SetActive(false);
            }
           
           
        }
    }

    /// <summary>
    /// The bound here is pManager.potions.Count, which counts every potion record including ones
    /// with zero quantity, not the number of entries in items.
    /// </summary>
    public void SetPotionIndex() {
        if (pManager.potions.Count - 1 < currentItemIndex) {
            currentItemIndex = 0; 
        }
    }

    public void SetFoodIndex()
    {
    }

    public void NextItem() {
        // Needs no slide in progress, scrolling enabled and at least two entries; with 3 entries
        // and index 2, the index wraps to 0.
        if (!tweening && scrollable && items.Count > 1) {

            int oldIndex = currentItemIndex;

            if (currentItemIndex >= items.Count - 1)
            {
                currentItemIndex = 0;
            }
            else
            {
                currentItemIndex ++;
            }
            
            
            // The incoming item starts one view width to the right of the visible position and
            // slides into it.
            items[currentItemIndex].itemObj.GetComponent<TweenPosition>().from = new Vector2(offset.x + size.x, offset.y);
            items[currentItemIndex].itemObj.GetComponent<TweenPosition>().to = new Vector2(offset.x, offset.y);
            items[currentItemIndex].itemObj.GetComponent<TweenPosition>().enabled = true;
            // ResetToBeginning is called after from and to are set so the tween restarts from the
            // new start point rather than where it last stopped.
            items[currentItemIndex].itemObj.GetComponent<TweenPosition>().ResetToBeginning();
            
            items[oldIndex].itemObj.GetComponent<TweenPosition>().from = new Vector2(offset.x, offset.y);
            // The outgoing item slides one view width to the left, out of the clipped area.
            items[oldIndex].itemObj.GetComponent<TweenPosition>().to = new Vector2(offset.x - size.x, offset.y);
            items[oldIndex].itemObj.GetComponent<TweenPosition>().ResetToBeginning();
            items[oldIndex].itemObj.GetComponent<TweenPosition>().enabled = true;
            
            if (type == ItemTypes.Balls)
            {
                // Writing the ID back makes the newly shown ball the player's current one, which
                // GenerateList later uses to choose the starting entry.
                pManager.currentBall = items[currentItemIndex].itemObj.GetComponent<ToolController>().itemID;
                print("SET TO BALL: " + items[currentItemIndex].itemObj.GetComponent<ToolController>().itemID);
            }
            else if (type == ItemTypes.Potions)
            {
                pManager.currentPotion = items[currentItemIndex].itemObj.GetComponent<ToolController>().itemID;
				// For potions and foods the text goes to the clone's own itemInfoTxt, not to
				// itemLabel, which is set only during GenerateList.
				items[currentItemIndex].itemObj.GetComponent<ToolController>().itemInfoTxt.text = Localization.Get(items[currentItemIndex].name) + " (x" + items[currentItemIndex].quantity + ")";
            }
            else if (type == ItemTypes.Foods)
            {
                pManager.currentFood = items[currentItemIndex].itemObj.GetComponent<ToolController>().itemID;
				items[currentItemIndex].itemObj.GetComponent<ToolController>().itemInfoTxt.text = Localization.Get(items[currentItemIndex].name) + " (x" + items[currentItemIndex].quantity + ")";
            }

			// Blocks further moves until TweenComplete is called.
			tweening = true;

            print("currentItemIndex " + currentItemIndex);
            
            // Spawns the right-arrow press effect as a child of the arrow object.
            NGUITools.AddChild(rightArrow, RoomController.FX_ArrowPressRightSmall);
        }
		else if (!scrollable && playBall.activeSelf) {
			playBall.GetComponent<PlayBallController>().Detach();
        }
    }

	public void PrevItem() {
        if (!tweening && scrollable && items.Count > 1) {

            int oldIndex = currentItemIndex;
            
            // Mirror of NextItem: index 0 wraps to the last entry, so with 3 entries it becomes 2.
            if (currentItemIndex <= 0)
            {
                currentItemIndex = items.Count - 1;
            }
            else
            {
                currentItemIndex--;
            }

            // The incoming item starts one view width to the left, so a backward move slides in
            // the opposite direction to NextItem.
            items[currentItemIndex].itemObj.GetComponent<TweenPosition>().from = new Vector2(offset.x - size.x, offset.y);
            items[currentItemIndex].itemObj.GetComponent<TweenPosition>().to = new Vector2(offset.x, offset.y);
            items[currentItemIndex].itemObj.GetComponent<TweenPosition>().enabled = true;
            items[currentItemIndex].itemObj.GetComponent<TweenPosition>().ResetToBeginning();
            
            items[oldIndex].itemObj.GetComponent<TweenPosition>().from = new Vector2(offset.x, offset.y);
            // The outgoing item leaves to the right.
            items[oldIndex].itemObj.GetComponent<TweenPosition>().to = new Vector2(offset.x + size.x, offset.y);
            items[oldIndex].itemObj.GetComponent<TweenPosition>().ResetToBeginning();
            items[oldIndex].itemObj.GetComponent<TweenPosition>().enabled = true;

            if (type == ItemTypes.Balls)
            {
                pManager.currentBall = items[currentItemIndex].itemObj.GetComponent<ToolController>().itemID;
            }
            else if (type == ItemTypes.Potions)
            {
                pManager.currentPotion = items[currentItemIndex].itemObj.GetComponent<ToolController>().itemID;
                items[currentItemIndex].itemObj.GetComponent<ToolController>().itemInfoTxt.text = Localization.Get(items[currentItemIndex].name) + " (x" + items[currentItemIndex].quantity + ")";
            }
            else if (type == ItemTypes.Foods)
            {
                pManager.currentFood = items[currentItemIndex].itemObj.GetComponent<ToolController>().itemID;
				items[currentItemIndex].itemObj.GetComponent<ToolController>().itemInfoTxt.text = Localization.Get(items[currentItemIndex].name) + " (x" + items[currentItemIndex].quantity + ")";
            }

			tweening = true;

            print("currentItemIndex " + currentItemIndex);
            
            NGUITools.AddChild(leftArrow, RoomController.FX_ArrowPressLeftSmall);
        }
		else if (!scrollable && playBall.activeSelf) {
			playBall.GetComponent<PlayBallController>().Detach();
        }
    }
    
    /// <summary>
    /// The only place tweening is cleared; until this runs, NextItem and PrevItem ignore presses.
    /// </summary>
    public void TweenComplete() {
        tweening = false;
    }
    
	/// <summary>
	/// While false, arrow presses skip the carousel and only act on an active play ball.
	/// </summary>
	public void SetScrollable( bool value ) {
		scrollable = value;
	}
    
}
