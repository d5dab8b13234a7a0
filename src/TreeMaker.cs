/*
 * Dresses a tree character's bone animation in clothing and reskins it for its tree type. Six
 * slots (face, body, neck, head, front and back) each have an Equip method. It looks an ID up in
 * the grove's vanity shop list and then restores, swaps, hides and colours one bone. Equip and
 * Preview sit above the slot methods. They add the outfit-set rules, record the worn IDs in the
 * public fields and save them, but they skip the recording and saving while a purchase preview is
 * active. UnPreview then re-applies the recorded IDs. SetTreeType and SetTreeTypeGrove swap
 * materials and then start a coroutine that moves sprites from the default atlas to the tree
 * type's atlas, one per yield.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmoothMoves;

public class TreeMaker : MonoBehaviour {

    /// <summary>
    /// Every Equip and Hide method acts on this rig. It is assigned only in CheckVanityEquips,
    /// CheckVanityGrove, SetTreeType and SetTreeTypeGrove, so one of those must run before any slot
    /// method is called.
    /// </summary>
    private BoneAnimation _animation;
    private PlayerDataController pManager;
    /// <summary>
    /// The slot Equip methods read their item lists from this controller's vanityShop. It is
    /// assigned only by the two CheckVanity coroutines, so one of them must run before a slot Equip
    /// with a positive ID.
    /// </summary>
    private GroveController gController;
    /// <summary>
    /// While this is true, Equip shows an item without applying the set rules, without writing the
    /// wearID fields and without saving. Preview sets it and UnPreview clears it.
    /// </summary>
    private bool purchasePreview = false;
    /// <summary>
    /// Preview writes this and passes it straight on to Equip.
    /// </summary>
    private SubCat previewSubCat;

    //new tree textures
    public Material pineMat;
	public Material magnoliaMat;
	public Material eucalyptusMat;
	public Material cherryMat;
	public Material balsamMat;
	public Material jacarandaMat;
	public Material japaneseMapleMat;
	public Material dogwoodMat;
	public Material tulipMat; 

    // Use this for initialization
    void Start() 
    {
        // CheckVanityEquips and the SetTreeType coroutines look the same object up again
        // themselves rather than relying on this assignment.
        pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();  
    }

    /// <summary>
    /// Coroutine that reads the saved slot IDs from the player data, not from this object's own
    /// wearID fields, and equips each slot. It yields once and then ends, so any caller waiting on
    /// it resumes a frame later.
    /// </summary>
    public IEnumerator CheckVanityEquips()
    {  
        _animation = GetComponent<BoneAnimation>();
        pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
        gController = GameObject.Find("TheGrove").GetComponent<GroveController>();

		// A seedling wears nothing, so every bone keeps whatever visibility it already had.
		if (pManager.GetTreePhase() != TreePhase.Seedling) 
        {
            EquipBackwear(pManager.backWearID);
            EquipBodywear(pManager.bodyWearID);
            EquipFacewear(pManager.faceWearID);
            EquipFrontwear(pManager.frontWearID);
            EquipHeadwear(pManager.headWearID);
            EquipNeckwear(pManager.neckWearID);
		}
		// All the equipping above has already happened synchronously; the yield only lets this
		// method be started as a coroutine.
		yield return null;
    }

    //Grove
    public IEnumerator CheckVanityGrove(int body, int face, int head, int neck, int front, int back)
    {
		_animation = GetComponent<BoneAnimation>();
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		gController = GameObject.Find("TheGrove").GetComponent<GroveController>();

		// The fields are stored first so that later UnPreview calls and the set checks in Equip
		// work with this grove tree's IDs. Unlike CheckVanityEquips, there is no seedling check
		// here.
		bodywearID = body;
		headwearID = head;
		facewearID = face;
		neckwearID = neck;
		frontwearID = front;
		backwearID = back;

		EquipBackwear(back);
		EquipBodywear(body);
		EquipFacewear(face);
		EquipFrontwear(front); 
		EquipHeadwear(head);
		EquipNeckwear(neck);
		yield return null;

    }

    //FACEWEAR
    public int facewearID = 0;
    public void HideFacewear()
    {
        _animation.HideBone("Glasses", true);
    }

    public void EquipFacewear(int ID)
    {
        // IDs of zero or below, including the -1 written by Unequip, hide the bone and return
        // before the colour step, so the bone's last colour is left as it was.
        if (ID <= 0)//empty id, just hide the bone
        {
            _animation.HideBone("Glasses", true);
            return;
        }
        _animation.HideBone("Glasses", false);

        string whichSprite = string.Empty;
        string whichAtlas = string.Empty;
        ColorChoice whichColor = ColorChoice.Original;

        // Linear scan of the eyewear list where the first item with a matching itemID wins. If
        // nothing matches, all three locals keep their empty and Original defaults.
        foreach (ClothingItem item in gController.vanityShop.eyewear)
        {
            if (item.itemID == ID)
            {
                whichSprite = item.itemSpriteName;
                whichAtlas = item.itemAtlasName;
                whichColor = item.colorName;
                break;
            }
        }

        // This sprite is the bone's built-in default, so the original texture is restored instead
        // of swapped.
        if (whichSprite == "glasses1")
        {
            _animation.RestoreBoneTexture("Glasses");
        }
        else if (whichSprite != string.Empty)
        {
            // The item's atlas name is passed as both the source atlas and the target atlas, and
            // the default sprite name is the one being replaced.
            _animation.SwapTexture(whichAtlas, "glasses1", whichAtlas, whichSprite);
        }
        else
        {
            // Reached when a positive ID is not in the list, for example ID 205 missing from
            // eyewear. The bone is hidden and the field is set to -1, but Equip can overwrite the
            // field with the ID afterwards when not previewing.
            _animation.HideBone("Glasses", true);//turn invisible
            facewearID = -1;
        }

        // This runs for found and unfound items alike. The enum's integer value indexes
        // ColorList.getColor, so an unfound item gets the Original entry.
        _animation.SetBoneColor("Glasses", ColorList.getColor[(int)whichColor], 1f);
    }

    //BODYWEAR
    public int bodywearID = 0;
    public void HideBodywear()
    {
        _animation.HideBone("Shirt", true);
    }

    /// <summary>
    /// Follows the same steps as EquipFacewear, but uses the shirts list, the Shirt bone and the
    /// default sprite "shirt1", and it also prints the matched ID and the swap.
    /// </summary>
    public void EquipBodywear(int ID)
    {
        if (ID <= 0)//empty id, just hide the bone
        {
            _animation.HideBone("Shirt", true);
            return;
        }
        _animation.HideBone("Shirt", false);

        string whichSprite = string.Empty;
        string whichAtlas = string.Empty;
        ColorChoice whichColor = ColorChoice.Original;

        foreach (ClothingItem item in gController.vanityShop.shirts)
        {
            if (item.itemID == ID) 
            {
                whichSprite = item.itemSpriteName;
                whichAtlas = item.itemAtlasName;
                whichColor = item.colorName;
                print("item is: " + ID);
                break;
            }
        }
        
        if (whichSprite == "shirt1")
        {
            _animation.RestoreBoneTexture("Shirt");
        }
        else if (whichSprite != string.Empty)
        {
            _animation.SwapTexture(whichAtlas, "shirt1", whichAtlas, whichSprite);
            print("EQUIP NEW SHIRT ITEM: " + whichAtlas + ", " + whichSprite);
        }
        else
        {
            _animation.HideBone("Shirt", true);//turn invisible
            bodywearID = -1;
        }

        _animation.SetBoneColor("Shirt", ColorList.getColor[(int)whichColor], 1f);
    }

    //NECKWEAR
    public int neckwearID = 0;
    public void HideNeckwear()
    {
        _animation.HideBone("Scarf", true);
    }

    /// <summary>
    /// Follows the same steps as EquipFacewear, but uses the neckwear list and the Scarf bone. Its
    /// default sprite is "scarf2" rather than a "1" name.
    /// </summary>
    public void EquipNeckwear(int ID)
    {
        if (ID <= 0)//empty id, just hide the bone
        {
            _animation.HideBone("Scarf", true);
            return;
        }
        _animation.HideBone("Scarf", false);

        string whichSprite = string.Empty;
        string whichAtlas = string.Empty;
        ColorChoice whichColor = ColorChoice.Original;

        foreach (ClothingItem item in gController.vanityShop.neckwear)
        {
            if (item.itemID == ID)
            {
                whichSprite = item.itemSpriteName;
                whichAtlas = item.itemAtlasName;
                whichColor = item.colorName;
                break;
            }
        }

        if (whichSprite == "scarf2")
        {
            _animation.RestoreBoneTexture("Scarf");
        }
        else if (whichSprite != string.Empty)
        {
            _animation.SwapTexture(whichAtlas, "scarf2", whichAtlas, whichSprite);
        }
        else
        {
            _animation.HideBone("Scarf", true);//turn invisible
            neckwearID = -1;
        }

        _animation.SetBoneColor("Scarf", ColorList.getColor[(int)whichColor], 1f);
    }

    //HEADWEAR
    public int headwearID = 0;
    public void HideHeadwear()
    {
        _animation.HideBone("Hat", true);
    }

    /// <summary>
    /// Follows the same steps as EquipFacewear, but uses the hats list, the Hat bone and the
    /// default sprite "hat1".
    /// </summary>
    public void EquipHeadwear(int ID)
    {
        if (ID <= 0)//empty id, just hide the bone
        {
            _animation.HideBone("Hat", true);
            return;
        }

        _animation.HideBone("Hat", false);
        string whichSprite = string.Empty;
        string whichAtlas = string.Empty;
        ColorChoice whichColor = ColorChoice.Original;

        foreach (ClothingItem item in gController.vanityShop.hats)
        {
            if (item.itemID == ID)
            {
                whichSprite = item.itemSpriteName;
                whichAtlas = item.itemAtlasName;
                whichColor = item.colorName;
                break;
            }
        }

        if (whichSprite == "hat1")
        {
            _animation.RestoreBoneTexture("Hat");
        }
        else if (whichSprite != string.Empty)
        {
            _animation.SwapTexture(whichAtlas, "hat1", whichAtlas, whichSprite);
        }
        else
        {
            _animation.HideBone("Hat", true);//turn invisible
            headwearID = -1;
        }

        _animation.SetBoneColor("Hat", ColorList.getColor[(int)whichColor], 1f);
    }

    //FRONTWEAR
    public int frontwearID = 0;
    public void HideFrontwear()
    {
        _animation.HideBone("Frontitem", true);
    }
    

    /// <summary>
    /// Follows the same steps as EquipFacewear, but uses the frontwear list, the Frontitem bone and
    /// the default sprite "frontitem1".
    /// </summary>
    public void EquipFrontwear(int ID)
    {
        if (ID <= 0)//empty id, just hide the bone
        {
            _animation.HideBone("Frontitem", true);
            return;
        }
        _animation.HideBone("Frontitem", false);
        string whichSprite = string.Empty;
        string whichAtlas = string.Empty;
        ColorChoice whichColor = ColorChoice.Original;

        foreach (ClothingItem item in gController.vanityShop.frontwear)
        {
            if (item.itemID == ID)
            {
                whichSprite = item.itemSpriteName;
                whichAtlas = item.itemAtlasName;
                whichColor = item.colorName;
                break;
            }
        }

        if (whichSprite == "frontitem1")
        {
            _animation.RestoreBoneTexture("Frontitem");
        }
        else if (whichSprite != string.Empty)
        {
            _animation.SwapTexture(whichAtlas, "frontitem1", whichAtlas, whichSprite);
        }
        else
        {
            _animation.HideBone("Frontitem", true);
            frontwearID = -1;
        }

        _animation.SetBoneColor("Frontitem", ColorList.getColor[(int)whichColor], 1f);
    } 

    //BACKWEAR
    public int backwearID = 0;
    public void HideBackwear()
    {
        _animation.HideBone("Backwear", true);
    }


    /// <summary>
    /// Follows the same steps as EquipFacewear, but uses the backwear list and the Backwear bone,
    /// with the default sprite "backwear2".
    /// </summary>
    public void EquipBackwear(int ID)
    {
        if (ID <= 0)//empty id, just hide the bone
        {
            _animation.HideBone("Backwear", true);
            return;
        }
        _animation.HideBone("Backwear", false);

        string whichSprite = string.Empty;
        string whichAtlas = string.Empty;
        ColorChoice whichColor = ColorChoice.Original;

        foreach (ClothingItem item in gController.vanityShop.backwear)
        {
            if (item.itemID == ID)
            {
                whichSprite = item.itemSpriteName;
                whichAtlas = item.itemAtlasName;
                whichColor = item.colorName;
                break;
            }
        }

        if (whichSprite == "backwear2")
        {
            _animation.RestoreBoneTexture("Backwear");
        }
        else if (whichSprite != string.Empty)
        {
            _animation.SwapTexture(whichAtlas, "backwear2", whichAtlas, whichSprite);
        }
        else
        {
            _animation.HideBone("Backwear", true);//turn invisible
            backwearID = -1;
        }

        _animation.SetBoneColor("Backwear", ColorList.getColor[(int)whichColor], 1f);
    }


    /// <summary>
    /// Applies an ID to a slot with no set rules, no field writes and no saving. UnPreview uses
    /// this to redraw the recorded outfit. A SubCat not listed here does nothing.
    /// </summary>
    public void EquipDefinite(int ID, SubCat subCat)
    {
        // This checks the player data's phase, whereas Equip checks this object's name, so the two
        // can disagree for a grove tree.
        if (pManager.GetTreePhase() != TreePhase.Seedling)
        {
            if (subCat == SubCat.Bodywear)
            {
                EquipBodywear(ID);
            }
            else if (subCat == SubCat.Facewear)
            {
                EquipFacewear(ID);
            }
            else if (subCat == SubCat.Headwear)
            {
                EquipHeadwear(ID);
            }
            else if (subCat == SubCat.Neckwear)
            {
                EquipNeckwear(ID);
            }
            else if (subCat == SubCat.Frontwear)
            {
                EquipFrontwear(ID);
            }
            else if (subCat == SubCat.Backwear)
            {
                EquipBackwear(ID);
            }
        }
    }

    /// <summary>
    /// Outfit-changing entry point. Outside a preview, it first applies the set rules, then draws
    /// the slot, records the ID in the matching field and saves through the grove when a tree is
    /// selected.
    /// </summary>
    public void Equip(int ID, SubCat subCat)
    {
        // Set rules. If the new item belongs to a set, only bodywear clears every slot, which lets
        // a set outfit replace everything. Otherwise, if the currently recorded bodywear belongs
        // to a set, all slots are cleared so a single piece never mixes with a set.
        if (!purchasePreview)
        {
            // In the CoreGame scene, set membership comes from the ShopMenuController on "Shop
            // Bedroom". In MyGrove it comes from the grove's vanityShop, and in any other scene no
            // set rule applies.
            if (Application.loadedLevelName == "CoreGame")
            {
                if (GameObject.Find("Shop Bedroom").GetComponent<ShopMenuController>().IsPartOfSet(ID, subCat) == true)
                {
                    if (subCat == SubCat.Bodywear)
                        UnequipAll();
                }
                else //else if the currently equipped bodywear is part of a set
                    if (GameObject.Find("Shop Bedroom").GetComponent<ShopMenuController>().IsPartOfSet(bodywearID) == true)
                        UnequipAll();
            }
            if (Application.loadedLevelName == "MyGrove")
            {
                if (GameObject.Find("TheGrove").GetComponent<GroveController>().vanityShop.IsPartOfSet(ID, subCat) == true)
                {
                    if (subCat == SubCat.Bodywear)
                        UnequipAll();
                }
                else //else if the currently equipped bodywear is part of a set
                    if (GameObject.Find("TheGrove").GetComponent<GroveController>().vanityShop.IsPartOfSet(bodywearID) == true)
                        UnequipAll();
            }
        }


        // Component.name is the name of the owning GameObject, so this skips all drawing and
        // saving when the object is named "SeedlingAnimation".
        if (GetComponent<BoneAnimation>().GetComponent<Animation>().name != "SeedlingAnimation") 
        {
            if (subCat == SubCat.Bodywear)
            {
                EquipBodywear(ID);

                // The ID is written after the slot method runs, so it replaces any -1 the slot
                // method set for an unknown ID. Because UnequipAll runs first, the other slots
                // stay at -1 after a set change.
                if (!purchasePreview)
                    bodywearID = ID;

            }
            else if (subCat == SubCat.Facewear)
            {
                EquipFacewear(ID);
                if (!purchasePreview)
                    facewearID = ID;
            }
            else if (subCat == SubCat.Headwear)
            {
                EquipHeadwear(ID);
                if (!purchasePreview)
                    headwearID = ID;
            }
            else if (subCat == SubCat.Neckwear)
            {
                EquipNeckwear(ID);
                if (!purchasePreview)
                    neckwearID = ID;
            }
            else if (subCat == SubCat.Frontwear)
            {
                EquipFrontwear(ID);
                if (!purchasePreview)
                    frontwearID = ID;
            }
            else if (subCat == SubCat.Backwear)
            {
                EquipBackwear(ID);
                if (!purchasePreview)
                    backwearID = ID;
            }

            // This local hides the field of the same name. Saving happens only when
            // selectedTreeIndex is zero or above and no preview is active.
            GroveController gController = GameObject.Find("TheGrove").GetComponent<GroveController>();
            if (gController.selectedTreeIndex >= 0 && !purchasePreview)
            {
                gController.SaveVanityItems();
            }
    }
}

     /// <summary>
     /// Works like Equip(ID, subCat), but the slot is derived from the ID. For example, 412 gives
     /// 4, which is Neckwear.
     /// </summary>
     public void Equip(int ID)
    {
        SubCat subCat = GetSubmenu(ID);

        if (!purchasePreview )
        {
            if (Application.loadedLevelName == "CoreGame")
            {
                if (GameObject.Find("Shop Bedroom").GetComponent<ShopMenuController>().IsPartOfSet(ID, subCat) == true)
                {
                    if (subCat == SubCat.Bodywear)
                        UnequipAll();
                }
                else //else if the currently equipped bodywear is part of a set
                    if (GameObject.Find("Shop Bedroom").GetComponent<ShopMenuController>().IsPartOfSet(bodywearID) == true)
                        UnequipAll();
            }
            if (Application.loadedLevelName == "MyGrove")
            {
                if (GameObject.Find("TheGrove").GetComponent<GroveController>().vanityShop.IsPartOfSet(ID, subCat) == true)
                {
                    if (subCat == SubCat.Bodywear)
                        UnequipAll();
                }
                else //else if the currently equipped bodywear is part of a set
                    if (GameObject.Find("TheGrove").GetComponent<GroveController>().vanityShop.IsPartOfSet(bodywearID) == true)
                        UnequipAll();
            }
        }

         if (GetComponent<BoneAnimation>().GetComponent<Animation>().name != "SeedlingAnimation") 
        {
            if (subCat == SubCat.Bodywear)
            {
                EquipBodywear(ID);

                if (!purchasePreview)
                    bodywearID = ID;

            }
            else if (subCat == SubCat.Facewear)
            {
                EquipFacewear(ID);
                if (!purchasePreview)
                    facewearID = ID;
            }
            else if (subCat == SubCat.Headwear)
            {
                EquipHeadwear(ID);
                if (!purchasePreview)
                    headwearID = ID;
            }
            else if (subCat == SubCat.Neckwear)
            {
                EquipNeckwear(ID);
                if (!purchasePreview)
                    neckwearID = ID;
            }
            else if (subCat == SubCat.Frontwear)
            {
                EquipFrontwear(ID);
                if (!purchasePreview)
                    frontwearID = ID;
            }
            else if (subCat == SubCat.Backwear)
            {
                EquipBackwear(ID);
                if (!purchasePreview)
                    backwearID = ID;
            }

            GroveController gController = GameObject.Find("TheGrove").GetComponent<GroveController>();
            if (gController.selectedTreeIndex >= 0 && !purchasePreview)
            {
                gController.SaveVanityItems();
            }
        }
    }

    //Empty equips
     public void Unequip(SubCat subCat)
    {
        // Hides one slot's bone and marks the slot empty with -1, so later Equip and UnPreview
        // calls take the ID <= 0 path. The checks are independent, but only one can match.
        if (subCat == SubCat.Bodywear)
        {
            HideBodywear();
            bodywearID = -1;
        }
        if (subCat == SubCat.Facewear)
        {
            HideFacewear();
            facewearID = -1;
        }
        if (subCat == SubCat.Headwear)
        {
            HideHeadwear();
            headwearID = -1;
        }
        if (subCat == SubCat.Neckwear)
        {
            HideNeckwear();
            neckwearID = -1;
        }
        if (subCat == SubCat.Frontwear)
        {
            HideFrontwear();
            frontwearID = -1;
        }
        if (subCat == SubCat.Backwear)
        {
            HideBackwear();
            backwearID = -1;
        }

    }

    /// <summary>
    /// Shows an item on the tree without committing it. On the first call, while no preview is
    /// active yet, a set outfit is hidden entirely so the previewed piece is not drawn over it. The
    /// bones are only hidden and the fields are untouched, so UnPreview can bring them back.
    /// </summary>
    public void Preview(int ID, SubCat subCat)
    {
        if (!purchasePreview ) //switch preview
        {
            if (Application.loadedLevelName == "CoreGame")
            {
                // This check uses the player data's bodyWearID, not this object's bodywearID field
                // that Equip checks.
                if (GameObject.Find("Shop Bedroom").GetComponent<ShopMenuController>().IsPartOfSet(pManager.bodyWearID) == true)
                    HideAllBones();
            }
            if (Application.loadedLevelName == "MyGrove" && GameObject.Find("TheGrove").GetComponent<GroveController>().vanityShop.IsPartOfSet(pManager.bodyWearID) == true)
            {
                HideAllBones();
            }

        }

         // The flag is set after the check, so later previews in a row skip the hiding. Because
         // the flag is already true, Equip neither records nor saves.
         purchasePreview = true;
        previewSubCat = subCat;
        Equip(ID, previewSubCat);
    }

    /// <summary>
    /// Works like Preview(ID, subCat), but the slot comes from GetSubmenu.
    /// </summary>
    public void Preview(int ID)
    {


        if (!purchasePreview ) //switch preview
        {
            if (Application.loadedLevelName == "CoreGame")
            {
                if (GameObject.Find("Shop Bedroom").GetComponent<ShopMenuController>().IsPartOfSet(pManager.bodyWearID) == true)
                    HideAllBones();
            }
            if (Application.loadedLevelName == "MyGrove" && GameObject.Find("TheGrove").GetComponent<GroveController>().vanityShop.IsPartOfSet(pManager.bodyWearID) == true)
            {
                HideAllBones();
            }

        }

         purchasePreview = true;
        previewSubCat = GetSubmenu(ID);
        Equip(ID, previewSubCat);
    }

    /// <summary>
    /// Maps an ID to a slot by its hundreds digit using integer division. For example, 512 / 100 =
    /// 5 gives Backwear and 705 gives Headwear.
    /// </summary>
    public SubCat GetSubmenu( int ID)
     {
         if (ID / 100 == 1)
         {
             return SubCat.Bodywear;
         }
         else if (ID / 100 == 2)
         {
             return SubCat.Facewear;
         }
         else if (ID / 100 == 4)
         {
             return SubCat.Neckwear;
         }
         else if (ID / 100 == 5)
         {
             return SubCat.Backwear;
         }
         else if (ID / 100 == 6)
         {
             return SubCat.Frontwear;
         }
         else if (ID / 100 == 7)
         {
             return SubCat.Headwear;
         }
        // The fallback covers hundreds digits 0 and 3, 800 and above, and negative IDs. For
        // example, 305 gives 3, -150 gives -1 and 999 gives 9, and all of these become Bodywear.
        return SubCat.Bodywear;
     }

    /// <summary>
    /// Does nothing unless a preview is active. It clears the flag and then redraws every slot from
    /// the recorded fields. Positive IDs unhide bones that Preview's HideAllBones hid, and slots at
    /// -1 stay hidden. No set rules or saving apply.
    /// </summary>
    public void UnPreview()
    {
        if (purchasePreview) 
        {
            purchasePreview = false;
            EquipDefinite(bodywearID, SubCat.Bodywear);
            EquipDefinite(facewearID, SubCat.Facewear);
            EquipDefinite(headwearID, SubCat.Headwear);
            EquipDefinite(neckwearID, SubCat.Neckwear);
            EquipDefinite(frontwearID, SubCat.Frontwear);
            EquipDefinite(backwearID, SubCat.Backwear);
        }

    }

    /// <summary>
    /// Clears all six slots, so every field ends up at -1.
    /// </summary>
    public void UnequipAll()
    {
        Unequip(SubCat.Backwear);
        Unequip(SubCat.Bodywear);
        Unequip(SubCat.Frontwear);
        Unequip(SubCat.Neckwear);
        Unequip(SubCat.Headwear);
        Unequip(SubCat.Facewear);
    }

    /// <summary>
    /// Unlike UnequipAll, this hides the bones without touching the recorded IDs, so the outfit can
    /// be redrawn later.
    /// </summary>
    public void HideAllBones()
    {
        HideBodywear();
        HideHeadwear();
        HideFacewear();
        HideNeckwear();
        HideBackwear();
        HideFrontwear();
    }

    //////TREE TYPE STUFF
    public IEnumerator SetTreeType(TreeType tree)
    {
        // Both lookups must come before SwapMats, which uses them.
        pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
        _animation = GetComponent<BoneAnimation>();
        SwapMats();

        // Elm gets no sprite swaps, only the material swap above.
        if (tree == TreeType.Elm)
        {
            Debug.Log("Elm textures");
        }
        else
        {
            // The atlas name is the enum member's name plus "Atlas", so a member named Cherry
            // would give "CherryAtlas".
            string atlasString = tree.ToString() + "Atlas";
            print("Swap textures to create " + pManager.GetTreePhase().ToString());
            // The swap runs as its own coroutine and is not awaited. This method finishes after
            // one yield while the swaps carry on over later frames, using the player's current
            // phase.
            StartCoroutine(SwapTextures(_animation, atlasString, pManager.GetTreePhase()));
        }
        yield return null;
    }

    /// <summary>
    /// Passes each inspector material together with its counterpart on pManager.myABM to
    /// SwapTreeMats for this rig. It relies on pManager and _animation already being set.
    /// </summary>
    public void SwapMats()
	{
		pManager.SwapTreeMats(_animation, pineMat, pManager.myABM.mat_pine);
		pManager.SwapTreeMats(_animation, magnoliaMat, pManager.myABM.mat_magnolia);
		pManager.SwapTreeMats(_animation, eucalyptusMat, pManager.myABM.mat_eucalyptus);
		pManager.SwapTreeMats(_animation, cherryMat, pManager.myABM.mat_cherry);
		pManager.SwapTreeMats(_animation, balsamMat, pManager.myABM.mat_balsam);
		pManager.SwapTreeMats(_animation, jacarandaMat, pManager.myABM.mat_jacaranda);
		pManager.SwapTreeMats(_animation, japaneseMapleMat, pManager.myABM.mat_japaneseMaple);
		pManager.SwapTreeMats(_animation, dogwoodMat, pManager.myABM.mat_dogwood);
		pManager.SwapTreeMats(_animation, tulipMat, pManager.myABM.mat_tulip);
	}

    /// <summary>
    /// Same as SetTreeType, but the phase is always Treeling, and Elm gets no sprite swaps here
    /// either.
    /// </summary>
    public IEnumerator SetTreeTypeGrove(TreeType tree)
    {
        pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
        _animation = GetComponent<BoneAnimation>();
        SwapMats();

        if (tree == TreeType.Elm)
        {

        }
        else
        {
            string atlasString = tree.ToString() + "Atlas";
            StartCoroutine(SwapTextures(_animation, atlasString, TreePhase.Treeling));
        }
        yield return null;
    }

    /// <summary>
    /// Each sprite from the default "TreeAtlas" is swapped for the sprite with the same or a
    /// matching name in the given atlas. Face sprites shared by all phases come first, then the set
    /// for the given phase. A phase outside these three branches gets only the shared face sprites.
    /// </summary>
    IEnumerator SwapTextures(BoneAnimation anim, string atlas, TreePhase phase)
    {
        anim.SwapTexture("TreeAtlas", "iris-left-elm", atlas, "iris-left-elm");
        // WaitForSeconds(0) still suspends the coroutine, so each swap resumes on a later frame
        // and the work is spread across frames.
        yield return new WaitForSeconds(0.0f);

        anim.SwapTexture("TreeAtlas", "iris-right-elm", atlas, "iris-right-elm");
        yield return new WaitForSeconds(0.0f);

        anim.SwapTexture("TreeAtlas", "eyebrow1", atlas, "eyebrow1");
        yield return new WaitForSeconds(0.0f);

        anim.SwapTexture("TreeAtlas", "eyebrow2", atlas, "eyebrow2");
        yield return new WaitForSeconds(0.0f);

        anim.SwapTexture("TreeAtlas", "eyebrow1-wilt1", atlas, "eyebrow1-wilt1");
        yield return new WaitForSeconds(0.0f);

        anim.SwapTexture("TreeAtlas", "eyebrow1-wilt2", atlas, "eyebrow1-wilt2");
        yield return new WaitForSeconds(0.0f);

        anim.SwapTexture("TreeAtlas", "eyebrow1-wilt3", atlas, "eyebrow1-wilt3");
        yield return new WaitForSeconds(0.0f);

        // The blink sprite is swapped on just these two named bones rather than wherever it
        // appears.
        anim.SwapBoneTexture("RightEyelid", "TreeAtlas", "eyelid-blink", atlas, "eyelid-blink");
        anim.SwapBoneTexture("LeftEyelid", "TreeAtlas", "eyelid-blink", atlas, "eyelid-blink");
        yield return new WaitForSeconds(0.0f);

        anim.SwapTexture("TreeAtlas", "eyelid-dance", atlas, "eyelid-dance");
        yield return new WaitForSeconds(0.0f);
        anim.SwapTexture("TreeAtlas", "eyelid-refuse", atlas, "eyelid-refuse");
        yield return new WaitForSeconds(0.0f);
        anim.SwapTexture("TreeAtlas", "eyelid-sad", atlas, "eyelid-sad");
        yield return new WaitForSeconds(0.0f);
        anim.SwapTexture("TreeAtlas", "eyelid-tired", atlas, "eyelid-tired");
        yield return new WaitForSeconds(0.0f);
        anim.SwapTexture("TreeAtlas", "eyelid-hungry-wilt", atlas, "eyelid-hungry-wilt");
        yield return new WaitForSeconds(0.0f);
        anim.SwapTexture("TreeAtlas", "eyelid-sunbathing-tickle", atlas, "eyelid-sunbathing-tickle");
        yield return new WaitForSeconds(0.0f);
        anim.SwapTexture("TreeAtlas", "eyelid-watering", atlas, "eyelid-watering");
        yield return new WaitForSeconds(0.0f);
        anim.SwapTexture("TreeAtlas", "eyelid-tired-blink", atlas, "eyelid-tired-blink");
        yield return new WaitForSeconds(0.0f);
        // Sapling and Treeling both swap arm-left and arm-right, while only Seedling swaps Body
        // and Stem.
        if (phase == TreePhase.Seedling)
        {
            Debug.Log("Swap Seedling textures");

            anim.SwapTexture("TreeAtlas", "Body", atlas, "Body");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "Stem", atlas, "Stem");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "seed-eyelid-blink", atlas, "seed-eyelid-blink");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "seed-eyelid-dance", atlas, "seed-eyelid-dance");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "seed-eyelid-hungry-wilt", atlas, "seed-eyelid-hungry-wilt");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "seed-eyelid-refuse", atlas, "seed-eyelid-refuse");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "seed-eyelid-sad", atlas, "seed-eyelid-sad");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "seed-eyelid-sunbathing-tickle", atlas, "seed-eyelid-sunbathing-tickle");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "seed-eyelid-tired", atlas, "seed-eyelid-tired");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "seed-eyelid-tired-blink", atlas, "seed-eyelid-tired-blink");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "seed-eyelid-watering", atlas, "seed-eyelid-watering");
            yield return new WaitForSeconds(0.0f);
        }
        else if (phase == TreePhase.Sapling)
        {
            Debug.Log("Swap Sapling textures");
            anim.SwapTexture("TreeAtlas", "sap-trunk", atlas, "sap-trunk");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "sap-foot-left", atlas, "sap-foot-left");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "sap-foot-right", atlas, "sap-foot-right");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "arm-left", atlas, "arm-left");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "arm-right", atlas, "arm-right");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "sap-eyebrow1", atlas, "sap-eyebrow1");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "sap-eyebrow2", atlas, "sap-eyebrow2");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "sap-eyebrow1-wilt1", atlas, "sap-eyebrow1-wilt1");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "sap-eyebrow1-wilt2", atlas, "sap-eyebrow1-wilt2");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "sap-eyebrow1-wilt3", atlas, "sap-eyebrow1-wilt3");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "sap-leaves", atlas, "sap-leaves");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "sap-leaves-glow", atlas, "sap-leaves-glow");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "sap-leaves-messy", atlas, "sap-leaves-messy");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "sap-leaves-wilt1", atlas, "sap-leaves-wilt1");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "sap-leaves-wilt2", atlas, "sap-leaves-wilt2");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "sap-leaves-wilt3", atlas, "sap-leaves-wilt3");
            yield return new WaitForSeconds(0.0f);
        }
        else if (phase == TreePhase.Treeling)
        {
            anim.SwapTexture("TreeAtlas", "trunk", atlas, "trunk");
            yield return new WaitForSeconds(0.0f);

            // From here on some source names are capitalised while the target names are lowercase.
            // Each string must match the spelling in its own atlas.
            anim.SwapTexture("TreeAtlas", "Leaves", atlas, "leaves");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "Leaves-Glow", atlas, "leaves-glow");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "arm-left", atlas, "arm-left");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "arm-right", atlas, "arm-right");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "Foot-Left", atlas, "foot-left");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "Foot-Right", atlas, "foot-right");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "Leaves-Messy", atlas, "leaves-messy");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "leaves-wilt1", atlas, "leaves-wilt1");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "leaves-wilt2", atlas, "leaves-wilt2");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "leaves-wilt3", atlas, "leaves-wilt3");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "hand-left", atlas, "hand-left");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "hand-right", atlas, "hand-right");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "hand-right-wilt2", atlas, "hand-right-wilt2");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "hand-left-wilt2", atlas, "hand-left-wilt2");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "hand-right-wilt3", atlas, "hand-right-wilt3");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "hand-left-wilt3", atlas, "hand-left-wilt3");
            yield return new WaitForSeconds(0.0f);

            // These two keep the same capitalisation in both atlases.
            anim.SwapTexture("TreeAtlas", "Leaves-Falling1", atlas, "Leaves-Falling1");
            yield return new WaitForSeconds(0.0f);

            anim.SwapTexture("TreeAtlas", "Leaves-Falling2", atlas, "Leaves-Falling2");
            yield return new WaitForSeconds(0.0f);
        }
    }

}
