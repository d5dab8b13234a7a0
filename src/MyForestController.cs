/*
 * Shows one planted tree at a time from the list that the MyGroveData object's
 * MyForestItemController loads, and slides between two slot objects when the player steps forward
 * or back. Start gathers the slots and the list. LoadCurrentTree must run before NextTree or
 * PrevTree can do anything, because it sets numTrees and both arrow methods do nothing while
 * numTrees is 1 or less. Each step swaps which slot is incoming, wraps the index, refreshes the
 * labels and banner, then tweens the incoming slot in from one side while the outgoing slot leaves
 * the other way. A quarter-second lock keeps arrow presses from overlapping the slide.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyForestController : MonoBehaviour
{

	GameObject slot1;
	GameObject slot2;
	/// <summary>
	/// The two slot objects alternate roles: newObj is the one sliding into view and prevObj the
	/// one sliding out.
	/// </summary>
	GameObject newObj;
	GameObject prevObj;
	int numTrees;
	/// <summary>
	/// Shares the list object held by MyForestItemController, as filled by LoadForestTrees in
	/// Start.
	/// </summary>
	List<PlantedTreeController> plantedTree;
	bool isOn;
	int currentItemIndex;
	public GameObject treePrefab;
	public UILabel treeName;
	public UILabel dob;
	public GameObject campaignBanner;
	public GameObject leftArrow;
	public GameObject rightArrow;
	/// <summary>
	/// Cleared by each arrow press and set again by ResetScrollable 0.25 seconds later, so presses
	/// inside that window are ignored.
	/// </summary>
	bool scrollable = true;

	void Start()
	{
		slot1 = GameObject.Find("ForestSlot1");
		slot2 = GameObject.Find("ForestSlot2");
		// newObj starts as slot1, so the first arrow press makes slot2 the incoming slot.
		newObj = slot1;
		MyForestItemController data = GameObject.Find("MyGroveData").GetComponent<MyForestItemController>();
		data.LoadForestTrees();
		plantedTree = data.plantedTree;
	}

	public void LoadCurrentTree()
	{
		// numTrees is only set here; with an empty list the index read on the next line throws.
		numTrees = plantedTree.Count;
		treeName.text = plantedTree[currentItemIndex].treeName;
		// Month and day are not zero-padded, so a single-digit month such as 3 appears as -3-.
		dob.text = "Birthday: " + plantedTree[currentItemIndex].dob.Year.ToString() + "-" + plantedTree[currentItemIndex].dob.Month.ToString() +
							"-" + plantedTree[currentItemIndex].dob.Day.ToString();
		campaignBanner.GetComponent<ForestBannerController>().UpdateWithForestInfo(plantedTree[currentItemIndex].forestID);
	}

	/// <summary>
	/// Copies each listed field of the current entry onto the given tree, then builds its look from
	/// the entry's treeType; the type argument is not read.
	/// </summary>
	void LoadTreeData(PlantedTreeController tree, TreeType type)
	{
		print(plantedTree.Count);
		tree.treeName = plantedTree[currentItemIndex].treeName;
		tree.forestName = plantedTree[currentItemIndex].forestName;
		tree.dob = plantedTree[currentItemIndex].dob;
		tree.level = plantedTree[currentItemIndex].level;
		tree.id = plantedTree[currentItemIndex].id;
		tree.headID = plantedTree[currentItemIndex].headID;
		tree.faceID = plantedTree[currentItemIndex].faceID;
		tree.neckID = plantedTree[currentItemIndex].neckID;
		tree.bodyID = plantedTree[currentItemIndex].bodyID;
		tree.frontID = plantedTree[currentItemIndex].frontID;
		tree.backID = plantedTree[currentItemIndex].backID;
		tree.forestID = plantedTree[currentItemIndex].forestID;
		tree.SetTree(plantedTree[currentItemIndex].treeType);
	}

	public void NextTree(GameObject vfxTarget)
	{
		if (scrollable && numTrees > 1)
		{
			NGUITools.AddChild(vfxTarget, RoomController.FX_ArrowPressRight);
			scrollable = false;
			Invoke("ResetScrollable", 0.25f);
			if (newObj == slot1)
			{
				newObj = slot2;
				prevObj = slot1;
			}
			else if (newObj == slot2)
			{
				newObj = slot1;
				prevObj = slot2;
			}
			// Wraps forward: with 4 trees, index 3 goes back to 0.
			if (currentItemIndex >= numTrees - 1)
			{
				currentItemIndex = 0;
			}
			else
			{
				currentItemIndex += 1;
			}
			LoadCurrentTree();
			// The incoming slot moves from x 1000 to 0 while the outgoing one goes from 0 to
			// -1000, so the new tree enters from the right.
			newObj.GetComponent<TweenPosition>().from = new Vector2(1000, 0);
			newObj.GetComponent<TweenPosition>().to = new Vector2(0, 0);
			newObj.GetComponent<TweenPosition>().enabled = true;
			newObj.GetComponent<TweenPosition>().ResetToBeginning();
			prevObj.GetComponent<TweenPosition>().from = new Vector2(0, 0);
			prevObj.GetComponent<TweenPosition>().to = new Vector2(-1000, 0);
			prevObj.GetComponent<TweenPosition>().ResetToBeginning();
			prevObj.GetComponent<TweenPosition>().enabled = true;
		}
	}

	public void PrevTree(GameObject vfxTarget)
	{
		if (scrollable && numTrees > 1)
		{
			NGUITools.AddChild(vfxTarget, RoomController.FX_ArrowPressLeft);
			scrollable = false;
			Invoke("ResetScrollable", 0.25f);
			if (newObj == slot1)
			{
				newObj = slot2;
				prevObj = slot1;
			}
			else if (newObj == slot2)
			{
				newObj = slot1;
				prevObj = slot2;
			}
			// Wraps backward: with 4 trees, index 0 goes to 3.
			if (currentItemIndex <= 0)
			{
				currentItemIndex = numTrees - 1;
			}
			else
			{
				currentItemIndex -= 1;
			}
			LoadCurrentTree();
			// Mirror of NextTree: the incoming slot enters from -1000 on the left and the outgoing
			// one leaves toward 1000.
			newObj.GetComponent<TweenPosition>().from = new Vector2(-1000, 0);
			newObj.GetComponent<TweenPosition>().to = new Vector2(0, 0);
			newObj.GetComponent<TweenPosition>().enabled = true;
			newObj.GetComponent<TweenPosition>().ResetToBeginning();
			prevObj.GetComponent<TweenPosition>().from = new Vector2(0, 0);
			prevObj.GetComponent<TweenPosition>().to = new Vector2(1000, 0);
			prevObj.GetComponent<TweenPosition>().ResetToBeginning();
			prevObj.GetComponent<TweenPosition>().enabled = true;
		}
	}
	public void ResetScrollable()
	{
		scrollable = true;
	}
	/// <summary>
	/// Maps 1 to 12 to a short month label; any other value, including 0, returns ERR.
	/// </summary>
	public string GetMonth(int num)
	{
		if (num == 1)
		{
			return "JAN";
		}
		if (num == 2)
		{
			return "FEB";
		}
		if (num == 3)
		{
			return "MAR";
		}
		if (num == 4)
		{
			return "APR";
		}
		if (num == 5)
		{
			return "MAY";
		}
		if (num == 6)
		{
			return "JUN";
		}
		if (num == 7)
		{
			return "JULY";
		}
		if (num == 8)
		{
			return "AUG";
		}
		if (num == 9)
		{
			return "SEPT";
		}
		if (num == 10)
		{
			return "OCT";
		}
		if (num == 11)
		{
			return "NOV";
		}
		if (num == 12)
		{
			return "DEC";
		}
		return "ERR";
	}
}
