/*
 * Pages through instruction screens with an indicator dot per screen. Start clones one dot per
 * screen from the template and then destroys the template. Each frame the grid is laid out and the
 * selector dot moves onto the current screen's dot. NextScreen, PrevScreen and GotoScreen slide
 * the current screen out and the target in with its TweenPosition, then update the arrows.
 */
using UnityEngine;

public class HowToPlayMenuController : MonoBehaviour {

	public GameObject[] screens;
	public GameObject indicatorDot;
	public GameObject selectorDot;
	public GameObject nextArrow;
	public GameObject prevArrow;
	public UIGrid grid;
	
	/// <summary>
	/// These dots line up one-to-one with screens, so a screen index also indexes its dot.
	/// </summary>
	private GameObject[] dots;
	private int currentScreen=0;
	
	// Use this for initialization
	void Start () {
		CreateDots();
	}
	
	// Update is called once per frame
	void Update () {
		// The grid is repositioned before the selector is placed, so the selector takes the dot's
		// final laid-out position.
		grid.Reposition();
		selectorDot.transform.position = dots[currentScreen].transform.position;
	}
	
	
	// Creates indicator dots based on the number of instructions available
	private void CreateDots() {		
		dots = new GameObject[screens.Length];
		
		for(int i = 0; i < screens.Length; i++) {
			// Dynamically create dots
			dots[i] = (GameObject) Instantiate(indicatorDot);
			// Clones share the template's parent so the grid lays them out together.
			dots[i].transform.parent = indicatorDot.transform.parent;
			dots[i].name = "indicator"+i;
			dots[i].transform.localScale = new Vector3(1,1,1);
		}
		
		// Delete prefab
		Destroy(indicatorDot);
	}
	
	public void GotoScreen(GameObject button) {
		// The index stays -1 if the button is not one of the dots, and the range check below then
		// ignores the tap.
		int index = -1;		// set to invalid value as an error trap
		
		// Find index
		for(int i = 0; i < screens.Length; i++) {
			if(dots[i] == button) {
				index = i;
			}
		}
		
		// If valid index and not current, then make transition to that page
		if(index >= 0 && index < screens.Length && index != currentScreen) {
	
			// Going forward, the old screen exits to the left (to minus two screen widths) and the
			// new one enters from the right. Going back mirrors this. Two widths places the
			// screens fully off-screen.
			if(index > currentScreen) {
				TweenPosition tPos = screens[currentScreen].GetComponent<TweenPosition>();
				tPos.from = new Vector3(0, 152, 0);
				tPos.to = new Vector3(-Screen.width*2, 152, 0);
				
				tPos.ResetToBeginning();
				tPos.PlayForward();
				
				currentScreen = index;
				
				tPos = screens[currentScreen].GetComponent<TweenPosition>();
				tPos.from = new Vector3(Screen.width*2, 152, 0);
				tPos.to = new Vector3(0, 152, 0);
				
				tPos.ResetToBeginning();
				tPos.PlayForward();
			} else {
				TweenPosition tPos = screens[currentScreen].GetComponent<TweenPosition>();
				tPos.from = new Vector3(0, 152, 0);
				tPos.to = new Vector3(Screen.width*2, 152, 0);
				
				tPos.ResetToBeginning();
				tPos.PlayForward();
				
				currentScreen = index;
				
				tPos = screens[currentScreen].GetComponent<TweenPosition>();
				tPos.from = new Vector3(-Screen.width*2, 152, 0);
				tPos.to = new Vector3(0, 152, 0);
				
				tPos.ResetToBeginning();
				tPos.PlayForward();
			}
			ShowHideArrows();
		}
	}
	
	public void NextScreen() {
		if(currentScreen < screens.Length - 1) {
			TweenPosition tPos = screens[currentScreen].GetComponent<TweenPosition>();
			tPos.from = new Vector3(0, 152, 0);
			tPos.to = new Vector3(-Screen.width*2, 152, 0);
			
			tPos.ResetToBeginning();
			tPos.PlayForward();
			
			currentScreen++;
			
			tPos = screens[currentScreen].GetComponent<TweenPosition>();
			tPos.from = new Vector3(Screen.width*2, 152, 0);
			tPos.to = new Vector3(0, 152, 0);
			
			tPos.ResetToBeginning();
			tPos.PlayForward();
		}
		// This is called even when already on the last screen, so the arrows still reflect the
		// current page.
		ShowHideArrows();
	}
	
	public void PrevScreen() {
		if(currentScreen > 0) {
			TweenPosition tPos = screens[currentScreen].GetComponent<TweenPosition>();
			tPos.from = new Vector3(0, 152, 0);
			tPos.to = new Vector3(Screen.width*2, 152, 0);
			
			tPos.ResetToBeginning();
			tPos.PlayForward();
			
			currentScreen--;
			
			tPos = screens[currentScreen].GetComponent<TweenPosition>();
			tPos.from = new Vector3(-Screen.width*2, 152, 0);
			tPos.to = new Vector3(0, 152, 0);
			
			tPos.ResetToBeginning();
			tPos.PlayForward();
		}
		ShowHideArrows();
	}
	
	/// <summary>
	/// Checks for the first page before the last page.
	/// </summary>
	public void ShowHideArrows() {
		if(currentScreen == 0) {		// if first page, don't show Prev Arrow
			nextArrow.SetActive(true);
			prevArrow.SetActive(false);
		} else if(currentScreen == screens.Length - 1) {		// if last page, don't show next arrow
			nextArrow.SetActive(false);
			prevArrow.SetActive(true);
		} else {
			nextArrow.SetActive(true);
			prevArrow.SetActive(true);
		}
	}
}
