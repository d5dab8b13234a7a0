/*
 * Lays out tree objects in a horizontal carousel and keeps the tree at index mid centred and
 * enlarged. InitTreeList adds extra trees according to flags read from PlayerDataController, then
 * places every tree. NextSeed and PrevSeed move mid and rotate the list at its ends so the
 * carousel wraps. Reposition then tweens every tree to its new slot. UpdateTreeInfo fills the
 * name, description, icon and badge for the centred tree, and SelectSeed hands that tree to
 * GroveController.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarouselController : MonoBehaviour {

	public List<GameObject> Trees;
	/// <summary>
	/// Horizontal distance between neighbouring slots; a tree at index x sits at (x - mid) *
	/// spacing, so two slots right of centre is 0.72.
	/// </summary>
	private float spacing = 0.36f;

	public GameObject balsam;
	public GameObject jacaranda;
	public GameObject cherry;
	public GameObject japaneseMaple;
	public GameObject dogwood;
	public GameObject tulip;

	public UILabel treeName;
	public UILabel treeDescription;

	public UISprite treeIcon;
	public UISprite newBadge;

	/// <summary>
	/// Set in Start; InitTreeList reads its show flags, so Start must run before InitTreeList.
	/// </summary>
	private PlayerDataController pManager;

	// Use this for initialization
	void Start () 
	{
		pManager = GameObject.Find ("PlayerDataManager").GetComponent<PlayerDataController>();
	}

	/// <summary>
	/// Index in Trees of the centred tree; all the layout, info and selection code reads it.
	/// </summary>
	int mid;
	public void InitTreeList()
	{
		// Picks the middle index, or the left-middle one for an even count: 5 trees give ceil(2.5)
		// - 1 = 2, and 4 trees give 1.
		mid = (int)Mathf.Ceil (Trees.Count / 2.0f) - 1;
		// The Contains checks stop a second call from adding duplicates, though mid is recomputed
		// from the grown list.
		if (pManager.showJacaranda && !Trees.Contains (jacaranda)) 
		{
			// Inserting at mid pushes the centred tree one place right, and mid++ follows it, so
			// each added tree lands just left of the same centre tree: with 5 trees and mid 2, mid
			// becomes 3.
			Trees.Insert (mid, jacaranda);
			mid++;
		}

		if (pManager.showBalsam && !Trees.Contains (balsam)) 
		{
			Trees.Insert (mid, balsam);
			mid++;
		}

		if (pManager.showCherry && !Trees.Contains (cherry)) 
		{
			Trees.Insert (mid, cherry);
			mid++;
		}

		if (pManager.showJapaneseMaple && !Trees.Contains (japaneseMaple)) 
		{
			Trees.Insert (mid, japaneseMaple);
			mid++;
		}

		if (pManager.showDogwood && !Trees.Contains (dogwood)) 
		{
			Trees.Insert (mid, dogwood);
			mid++;
		}

		if (pManager.showTulip && !Trees.Contains (tulip)) 
		{
			Trees.Insert (mid, tulip);
			mid++;
		}

		int x = 0;
		foreach (var tree in Trees) 
		{
			// The centre tree is placed lower and larger (0.001 against 0.0007) than the side
			// trees.
			if (x == mid) 
			{
				tree.transform.position = new Vector3 (0f, -0.34f, 0f);
				tree.transform.localScale = new Vector3 (0.001f, 0.001f, 1f);
			} 
			else 
			{
				tree.transform.position = new Vector3 ((x - mid) * spacing, -0.16f, 0f);
				tree.transform.localScale = new Vector3 (0.0007f, 0.0007f, 1f);
			}

			x++;
		}

		UpdateTreeInfo ();
	}

	public void UpdateTreeInfo()
	{
		// The icon is hidden first, so trees without lock handling and names that match no case
		// show no icon; for unmatched names the labels and badge keep their previous values.
		Utilities.SetActive (treeIcon, false);
		switch (Trees [mid].name) 
		{
		case "PineAnim":
			treeName.text = Localization.Get ("seedType_pine");
			treeDescription.text = Localization.Get ("seedDescription_pine");
			Utilities.SetActive (newBadge, false);
			break;
		case "ElmAnim":
			treeName.text = Localization.Get ("seedType_elm");
			treeDescription.text = Localization.Get ("seedDescription_elm");
			Utilities.SetActive (newBadge, false);
			break;
		case "MagAnim":
			treeName.text = Localization.Get ("seedType_magnolia");
			treeDescription.text = Localization.Get ("seedDescription_magnolia");
			Utilities.SetActive (newBadge, false);
			break;
		case "EucalyptusAnim":
			treeName.text = Localization.Get ("seedType_eucalyptus");
			treeDescription.text = Localization.Get ("seedDescription_eucalyptus");
			// The tree counts as locked when the key is missing or holds any value other than 1.
			if (!CryptoPlayerPrefs.HasKey ("EucalyptusUnlocked") || CryptoPlayerPrefs.GetInt ("EucalyptusUnlocked") != 1)	
			{
				Utilities.SetActive (treeIcon, true);
				treeIcon.spriteName = "lock-icon";
				// The badge shows only the first time a locked tree is centred, because the Seen
				// key is written at once.
				if (!CryptoPlayerPrefs.HasKey ("EucalyptusSeen")) 
				{
					Utilities.SetActive (newBadge, true);
					CryptoPlayerPrefs.SetInt ("EucalyptusSeen", 1);
				} 
				else 
				{
					Utilities.SetActive (newBadge, false);
				}
			} 
			else 
			{
				Utilities.SetActive (treeIcon, false);
				Utilities.SetActive (newBadge, false);
			}
			break;
		case "CherryAnim":
			treeName.text = Localization.Get ("seedType_cherry");
			treeDescription.text = Localization.Get ("seedDescription_cherry");
			if (!CryptoPlayerPrefs.HasKey ("CherryUnlocked") || CryptoPlayerPrefs.GetInt ("CherryUnlocked") != 1)	
			{
				Utilities.SetActive (treeIcon, true);
				// Cherry alone shows this sprite instead of the lock sprite when locked.
				treeIcon.spriteName = "starFlowerBigIcon";
				if (!CryptoPlayerPrefs.HasKey ("CherrySeen")) 
				{
					Utilities.SetActive (newBadge, true);
					CryptoPlayerPrefs.SetInt ("CherrySeen", 1);
				} 
				else 
				{
					Utilities.SetActive (newBadge, false);
				}
			} 
			else 
			{
				Utilities.SetActive (treeIcon, false);
				Utilities.SetActive (newBadge, false);
			}
			break;
		case "JacarandaAnim":
			treeName.text = Localization.Get ("seedType_jacaranda");
			treeDescription.text = Localization.Get ("seedDescription_jacaranda");
			if (!CryptoPlayerPrefs.HasKey ("JacarandaUnlocked") || CryptoPlayerPrefs.GetInt ("JacarandaUnlocked") != 1)	
			{
				Utilities.SetActive (treeIcon, true);
				treeIcon.spriteName = "lock-icon";
				if (!CryptoPlayerPrefs.HasKey ("JacarandaSeen")) 
				{
					Utilities.SetActive (newBadge, true);
					CryptoPlayerPrefs.SetInt ("JacarandaSeen", 1);
				} 
				else 
				{
					Utilities.SetActive (newBadge, false);
				}
			} 
			else 
			{
				Utilities.SetActive (treeIcon, false);
				Utilities.SetActive (newBadge, false);
			}
			break;
		case "BalsamAnim":
			treeName.text = Localization.Get ("seedType_balsam");
			treeDescription.text = Localization.Get ("seedDescription_balsam");
			if (!CryptoPlayerPrefs.HasKey ("BalsamUnlocked") || CryptoPlayerPrefs.GetInt ("BalsamUnlocked") != 1)	
			{
				Utilities.SetActive (treeIcon, true);
				treeIcon.spriteName = "lock-icon";
				if (!CryptoPlayerPrefs.HasKey ("BalsamSeen")) 
				{
					Utilities.SetActive (newBadge, true);
					CryptoPlayerPrefs.SetInt ("BalsamSeen", 1);
				} 
				else 
				{
					Utilities.SetActive (newBadge, false);
				}
			} 
			else 
			{
				Utilities.SetActive (treeIcon, false);
				Utilities.SetActive (newBadge, false);
			}
			break;
		case "JapaneseMapleAnim":
			treeName.text = Localization.Get ("seedType_japaneseMaple");
			treeDescription.text = Localization.Get ("seedDescription_japaneseMaple");
			if (!CryptoPlayerPrefs.HasKey ("JapaneseMapleUnlocked") || CryptoPlayerPrefs.GetInt ("JapaneseMapleUnlocked") != 1)	
			{
				Utilities.SetActive (treeIcon, true);
				treeIcon.spriteName = "lock-icon";
				if (!CryptoPlayerPrefs.HasKey ("JapaneseMapleSeen")) 
				{
					Utilities.SetActive (newBadge, true);
					CryptoPlayerPrefs.SetInt ("JapaneseMapleSeen", 1);
				} 
				else 
				{
					Utilities.SetActive (newBadge, false);
				}
			} 
			else 
			{
				Utilities.SetActive (treeIcon, false);
				Utilities.SetActive (newBadge, false);
			}
			break;
		case "DogwoodAnim":
			treeName.text = Localization.Get ("seedType_dogwood");
			treeDescription.text = Localization.Get ("seedDescription_dogwood");
			if (!CryptoPlayerPrefs.HasKey ("DogwoodUnlocked") || CryptoPlayerPrefs.GetInt ("DogwoodUnlocked") != 1)	
			{
				Utilities.SetActive (treeIcon, true);
				treeIcon.spriteName = "lock-icon";
				if (!CryptoPlayerPrefs.HasKey ("DogwoodSeen")) 
				{
					Utilities.SetActive (newBadge, true);
					CryptoPlayerPrefs.SetInt ("DogwoodSeen", 1);
				} 
				else 
				{
					Utilities.SetActive (newBadge, false);
				}
			} 
			else 
			{
				Utilities.SetActive (treeIcon, false);
				Utilities.SetActive (newBadge, false);
			}
			break;
		case "TulipAnim":
			treeName.text = Localization.Get ("seedType_tulip");
			treeDescription.text = Localization.Get ("seedDescription_tulip");
			if (!CryptoPlayerPrefs.HasKey ("TulipUnlocked") || CryptoPlayerPrefs.GetInt ("TulipUnlocked") != 1)	
			{
				Utilities.SetActive (treeIcon, true);
				treeIcon.spriteName = "lock-icon";
				if (!CryptoPlayerPrefs.HasKey ("TulipSeen")) 
				{
					Utilities.SetActive (newBadge, true);
					CryptoPlayerPrefs.SetInt ("TulipSeen", 1);
				} 
				else 
				{
					Utilities.SetActive (newBadge, false);
				}
			} 
			else 
			{
				Utilities.SetActive (treeIcon, false);
				Utilities.SetActive (newBadge, false);
			}
			break;
		}
	}

	public void NextSeed()
	{
		// mid advances before the bounds check; when it reaches Count - 2 it is stepped back and
		// the first tree is moved to the end, which keeps mid at most Count - 3 from here.
		mid++;
		if (mid == Trees.Count - 2) 
		{
			mid--;

			GameObject t1 = Trees[0];
			Trees.Remove (t1);
			Trees.Add (t1);

			// A copy of the moved tree slides one slot further left and is destroyed after 0.25 s,
			// so the tree appears to leave on the left while the real object re-enters on the
			// right.
			GameObject t = Instantiate (t1);
			t.GetComponent<TweenPosition> ().SetStartToCurrentValue();
			t.GetComponent<TweenPosition> ().ResetToBeginning();
			t.GetComponent<TweenPosition> ().to = new Vector3 (t.transform.position.x - spacing, -0.16f, 0f);
			t.GetComponent<TweenPosition> ().PlayForward ();

			Destroy (t, 0.25f);

			// The moved tree starts one slot past the last and slides into the last slot: with 7
			// trees and mid 4, it goes from 3 * 0.36 = 1.08 to 2 * 0.36 = 0.72.
			t1.transform.position = new Vector3 ((Trees.Count - mid ) * spacing, -0.16f, 0f);
			t1.GetComponent<TweenPosition> ().SetStartToCurrentValue();
			t1.GetComponent<TweenPosition> ().ResetToBeginning();
			t1.GetComponent<TweenPosition> ().to = new Vector3 ((Trees.Count - 1 - mid) * spacing, -0.16f, 0f);
			t1.GetComponent<TweenPosition> ().PlayForward ();
		}

		// Reposition restarts every tween from the tree's current position, including the moved
		// tree's, so it sets that tree's final target.
		Reposition ();

		UpdateTreeInfo ();
	}

	public void PrevSeed()
	{
		mid--;
		// Mirrors NextSeed: when mid would drop to 1 or lower it is restored and the last tree
		// moves to index 0, which keeps mid at least 2.
		if (mid <= 1) 
		{
			mid++;
			GameObject t = Trees[Trees.Count - 1];
			Trees.Remove (t);
			Trees.Insert (0, t);

			// The tree enters from one slot left of index 0: with mid 2 it goes from -3 * 0.36 =
			// -1.08 to -0.72.
			t.transform.position = new Vector3 ((0 - mid - 1)* spacing, -0.16f, 0f);
			t.GetComponent<TweenPosition> ().SetStartToCurrentValue();
			t.GetComponent<TweenPosition> ().ResetToBeginning();
			t.GetComponent<TweenPosition> ().to = new Vector3 ((0 - mid) * spacing, -0.16f, 0f);
			t.GetComponent<TweenPosition> ().PlayForward ();
		}

		Reposition ();

		UpdateTreeInfo ();
	}

	public void Reposition()
	{
		int x = 0;
		foreach (GameObject tree in Trees) 
		{
			// Each tween starts from the tree's current transform, so a move made while an earlier
			// tween is still running carries on smoothly instead of jumping back.
			tree.GetComponent<TweenScale> ().SetStartToCurrentValue();
			tree.GetComponent<TweenPosition> ().SetStartToCurrentValue();

			tree.GetComponent<TweenScale> ().ResetToBeginning();
			tree.GetComponent<TweenPosition> ().SetStartToCurrentValue();
			tree.GetComponent<TweenPosition> ().ResetToBeginning();

			// The slot rule matches InitTreeList, so trees tween to the same places that
			// InitTreeList sets directly.
			if (x == mid) 
			{
				tree.GetComponent<TweenPosition> ().to = new Vector3 (0f, -0.34f, 0f);
				tree.GetComponent<TweenScale> ().to = new Vector3 (0.001f, 0.001f, 1f);
			} 
			else 
			{
				tree.GetComponent<TweenPosition> ().to = new Vector3 ((x - mid) * spacing, -0.16f, 0f);
				tree.GetComponent<TweenScale> ().to = new Vector3 (0.0007f, 0.0007f, 1f);
			}

			tree.GetComponent<TweenPosition> ().PlayForward ();
			tree.GetComponent<TweenScale> ().PlayForward ();

			x++;
		}
	}

	public void SelectSeed()
	{
		// Passes the centred tree to GroveController on the same GameObject.
		GetComponent<GroveController> ().SeedSelector (Trees[mid]);
	}
}
