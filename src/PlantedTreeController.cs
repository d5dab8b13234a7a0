/*
 * Holds one planted tree's saved data and applies it to the tree's bone animation. Start caches
 * the BoneAnimation and calls SetTree, which picks the idle animation name from treeType.
 * DressTree then shows or hides each of six clothing bones according to the wearable IDs. It swaps
 * textures and colours using the catalogues on the Tree object's TreeAnimationController, then
 * plays the chosen idle animation. SetTree must run before DressTree, because DressTree plays
 * whatever name anim holds.
 */
using System;
using SmoothMoves;
using UnityEngine;
[Serializable]
public class PlantedTreeController : MonoBehaviour {

	/// <summary>
	/// Cached in Start and fetched again in DressTree, so DressTree works even if it runs before
	/// Start.
	/// </summary>
	private BoneAnimation _animation;

	// Tree Data
	public string treeName;
	public string forestName;
	public DateTime dob;
	public int level;
	/// <summary>
	/// Filled from save data by MyForestItemController, which also fills in id and active when a
	/// node lacks them.
	/// </summary>
	public int id;
	public bool active;
	public float forestProgress;
	public TreeType treeType;
	public int forestID;

	// Wearable IDs
	public int headID;
	public int faceID;
	public int neckID;
	public int bodyID;
	public int frontID;
	public int backID;

	/// <summary>
	/// Idle animation name; null until SetTree runs.
	/// </summary>
	string anim;

	void Start(){
		_animation = GetComponent<BoneAnimation>();
		SetTree(treeType);
	
	}

	void Update(){
	}

	// Set the tree type
	public void SetTree(TreeType type){
		// Pine and Magnolia have their own idle clips; every other type uses idlehappy.
		treeType = type;
		if(treeType == TreeType.Pine)
			anim = "idlepine";
		else if (treeType == TreeType.Magnolia)
			anim = "idlemagnolia";
		else
			anim = "idlehappy";
	}
	// Assign the wearables
	public void DressTree(){
        // Needs a GameObject named Tree carrying a TreeAnimationController, which holds the
        // clothing catalogues searched below.
        TreeAnimationController TAC = GameObject.Find("Tree").GetComponent<TreeAnimationController>();
		_animation = GetComponent<BoneAnimation>();

		// Dress HeadWear
		if(headID <= 0){
			// An ID of zero or below means nothing is worn in that slot, so the bone is hidden.
			_animation.HideBone("Hat", true);
		}
		else{
			_animation.HideBone("Hat", false);

			// If no catalogue item matches headID, these keep their empty and Original values, and
			// the swap below gets empty sprite names.
			string newBoneName = string.Empty;
			string newBoneAtlasName = string.Empty;
			ColorChoice newColorName = ColorChoice.Original;

			foreach(ClothingItem item in TAC.headWears){
				if(item.itemID == headID){
					newBoneName = item.itemSpriteName;
					newBoneAtlasName = item.itemAtlasName;
					newColorName = item.colorName;
					break;
				}
			}

			// hat1 is the texture the bone already uses, so the default texture is restored
			// instead of swapped in.
			if(newBoneName == "hat1")
				_animation.RestoreBoneTexture("Hat");
			else
				_animation.SwapBoneTexture("Hat", newBoneAtlasName, "hat1", newBoneAtlasName, newBoneName);
			
			// The colour is looked up by the ColorChoice enum value, so getColor needs an entry
			// for every ColorChoice.
			_animation.SetBoneColor("Hat", ColorList.getColor[(int)newColorName], 1f);
		}

		// Dress FaceWear
		if(faceID <= 0){
			// Follows the headwear steps for the Glasses bone, whose default sprite is glasses1.
			_animation.HideBone("Glasses", true);
		}
		else{
			_animation.HideBone("Glasses", false);
			
			string newBoneName = string.Empty;
			string newBoneAtlasName = string.Empty;
			ColorChoice newColorName = ColorChoice.Original;
			
            foreach(ClothingItem item in TAC.faceWears){
				if(item.itemID == faceID){
					newBoneName = item.itemSpriteName;
					newBoneAtlasName = item.itemAtlasName;
					newColorName = item.colorName;
					break;
				}
			}
			
			if(newBoneName == "glasses1")
				_animation.RestoreBoneTexture("Glasses");
			else
				_animation.SwapBoneTexture("Glasses", newBoneAtlasName, "glasses1", newBoneAtlasName, newBoneName);
			
			_animation.SetBoneColor("Glasses", ColorList.getColor[(int)newColorName], 1f);
		}
		
		// Dress Neckwear
		if(neckID <= 0){
			// Follows the same steps for the Scarf bone, whose default sprite is scarf2.
			_animation.HideBone("Scarf", true);
		}
		else{
			_animation.HideBone("Scarf", false);
			
			string newBoneName = string.Empty;
			string newBoneAtlasName = string.Empty;
			ColorChoice newColorName = ColorChoice.Original;
			
            foreach(ClothingItem item in TAC.neckWears){
				if(item.itemID == neckID){
					newBoneName = item.itemSpriteName;
					newBoneAtlasName = item.itemAtlasName;
					newColorName = item.colorName;
					break;
				}
			}
			
			if(newBoneName == "scarf2")
				_animation.RestoreBoneTexture("Scarf");
			else
				_animation.SwapBoneTexture("Scarf", newBoneAtlasName, "scarf2", newBoneAtlasName, newBoneName);
			
			_animation.SetBoneColor("Scarf", ColorList.getColor[(int)newColorName], 1f);

		}
		
		// Dress Bodywear
		if(bodyID <= 0){
			// Follows the same steps for the Shirt bone, whose default sprite is shirt1.
			_animation.HideBone("Shirt", true);
		}
		else{
			_animation.HideBone("Shirt", false);
			
			string newBoneName = string.Empty;
			string newBoneAtlasName = string.Empty;
			ColorChoice newColorName = ColorChoice.Original;
			
            foreach(ClothingItem item in TAC.bodyWears){
				if(item.itemID == bodyID){
					newBoneName = item.itemSpriteName;
					newBoneAtlasName = item.itemAtlasName;
					newColorName = item.colorName;
					break;
				}
			}
			
			if(newBoneName == "shirt1")
				_animation.RestoreBoneTexture("Shirt");
			else
				_animation.SwapBoneTexture("Shirt", newBoneAtlasName, "shirt1", newBoneAtlasName, newBoneName);
			
			_animation.SetBoneColor("Shirt", ColorList.getColor[(int)newColorName], 1f);

		}
		
		// Dress Frontwear
		if(frontID <= 0){
			// Follows the same steps for the Frontitem bone, whose default sprite is frontitem1.
			_animation.HideBone("Frontitem", true);
		}
		else{
			_animation.HideBone("Frontitem", false);
			
			string newBoneName = string.Empty;
			string newBoneAtlasName = string.Empty;
			ColorChoice newColorName = ColorChoice.Original;
			
            foreach(ClothingItem item in TAC.frontWears){
				if(item.itemID == frontID){
					newBoneName = item.itemSpriteName;
					newBoneAtlasName = item.itemAtlasName;
					newColorName = item.colorName;
					break;
				}
			}
			
			if(newBoneName == "frontitem1")
				_animation.RestoreBoneTexture("Frontitem");
			else
				_animation.SwapBoneTexture("Frontitem", newBoneAtlasName, "frontitem1", newBoneAtlasName, newBoneName);
			
			_animation.SetBoneColor("Frontitem", ColorList.getColor[(int)newColorName], 1f);
		}
		
		// Dress Backwear
		if(backID <= 0){
			// Follows the same steps for the Backwear bone, whose default sprite is backwear2.
			_animation.HideBone("Backwear", true);
		}
		else{
			_animation.HideBone("Backwear", false);
			
			string newBoneName = string.Empty;
			string newBoneAtlasName = string.Empty;
			ColorChoice newColorName = ColorChoice.Original;
			
            foreach(ClothingItem item in TAC.backWears){
				if(item.itemID == backID){
					newBoneName = item.itemSpriteName;
					newBoneAtlasName = item.itemAtlasName;
					newColorName = item.colorName;
					break;
				}
			}
			
			if(newBoneName == "backwear2")
				_animation.RestoreBoneTexture("Backwear");
			else
				_animation.SwapBoneTexture("Backwear", newBoneAtlasName, "backwear2", newBoneAtlasName, newBoneName);
			
			_animation.SetBoneColor("Backwear", ColorList.getColor[(int)newColorName], 1f);
		}
		print("Set to play " + anim);
		// Plays the clip chosen by SetTree; anim is still null if SetTree never ran.
		_animation.Play(anim);

	}
}
