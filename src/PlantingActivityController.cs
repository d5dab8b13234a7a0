/*
 * Drives the planting scene: it shows the chosen tree's seedling icon, collects a name, issues a
 * birth certificate, then creates the seedling and loads the core game. Start reads the tree type
 * from PlayerDataController and reveals finalSeed after one second. IssueBC shows the certificate
 * only when a name has been entered. MakeSeedling passes that name to the manager before switching
 * scenes.
 */
using UnityEngine;
using System;
using System.Collections;

public class PlantingActivityController : MonoBehaviour {
	public GameObject namingMenu;
	public GameObject birthCertificate;
	
	public UILabel treeName;
	public UILabel nameLabel;
	public UILabel treeInfo;
	public UI2DSprite icon1;
	public UI2DSprite icon2;
	
	public GameObject seedlingGO;
	public GameObject finalSeed;
	PlayerDataController pManager;
	
	public int digCount;
	public int plantingStep;
	
	public UILabel instructionLabel;
	
	void Start(){
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		icon1.sprite2D = pManager.trees[(int)pManager.GetTreeType()].seedlingIcon;
		icon2.sprite2D = pManager.trees[(int)pManager.GetTreeType()].seedlingIcon;
		finalSeed.GetComponent<UI2DSprite>().sprite2D = pManager.trees[(int)pManager.GetTreeType()].seedlingIcon;
		
		StartCoroutine(PopCherry());
	}
	
	void Update(){
		
	}
	
	public void GetName(){
		namingMenu.GetComponent<TweenPosition>().PlayForward();
	}
	
	public void IssueBC(){
		// Names of zero or one character are ignored, so the certificate needs at least two
		// characters.
		if(treeName.text.Length > 1){
			namingMenu.GetComponent<TweenPosition>().PlayReverse();
			birthCertificate.GetComponent<TweenPosition>().delay = 0.5f;
			
			DateTime currentDate = DateTime.Now;
			// Month, day and year are joined with " / " and no zero padding, so month 3 shows as
			// "3".
			string dateInfo = currentDate.Month.ToString() + " / " + currentDate.Day.ToString() + " / " + currentDate.Year.ToString();
			
			treeInfo.text = "Date of Birth:\n" + dateInfo + "\n\nType of Tree:\n" + pManager.trees[(int)pManager.GetTreeType()].name + "\n\nForest:\nEvergreen Grove\nExampleton, Sample State";
			
			birthCertificate.GetComponent<TweenPosition>().PlayForward();
			nameLabel.text = treeName.text;
		}
	}
	
	public void MakeSeedling(){
		// The name is stored before MakeSeedling runs; loading CoreGame then leaves this scene.
		pManager.SetName(treeName.text);
		pManager.MakeSeedling();
		
		Application.LoadLevel("CoreGame");
	}
	
	public IEnumerator PopCherry(){
		yield return new WaitForSeconds(1f);
		finalSeed.SetActive(true);
	}
	
	/// <summary>
	/// Objects without a UIWidget are left unchanged.
	/// </summary>
	public void SetDrawDepth4(GameObject obj){
		if(obj.GetComponent<UIWidget>()){
			obj.GetComponent<UIWidget>().depth = 4;
		}
	}
	
	public void HideSeedling(){
		seedlingGO.SetActive(false);
	}
}
