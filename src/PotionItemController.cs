/*
 * Moves a potion copy that is dragged onto the tree and consumed. While attached it follows the
 * pointer each frame, and releasing the button calls Detach, which tweens it back to the position
 * saved in Start. ConsumeReady and ConsumeReadyCancel are called from outside this class, and
 * Consume acts only after ConsumeReady set consumeReady while attached. A successful Consume
 * removes the potion, refreshes the shop list and calls Chomp for the tween, sound and particles.
 */
using UnityEngine;

public class PotionItemController : MonoBehaviour {
	[HideInInspector]
	public GameObject originalObj;
	public ItemScroller scroller;

	public TreeAnimationController tController;
	public PotionShopController shop;
	public GameObject consumeBox;
	public float food, water, love, sun;
	public bool levelUp, phaseUp;
	public int itemID;
	public GameObject potionItemGhost;

	/// <summary>
	/// attached starts true, so a new potion follows the pointer from its first frame.
	/// </summary>
	private bool consumeReady, attached = true;
	private Vector3 touchPos;
	PlayerDataController pManager;
	private Vector3 origin;

	void Start () {
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		tController = GameObject.Find ("Tree").GetComponent<TreeAnimationController> ();
		origin = transform.localPosition;
	}
	
	void Update () {
		if(attached){
			// Tweens are reset every frame so they cannot move the potion while it follows the
			// pointer.
			GetComponent<TweenPosition>().ResetToBeginning();
			GetComponent<TweenScale>().ResetToBeginning();
			Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			transform.position = new Vector3(mousePos.x, mousePos.y + 0.1f, mousePos.z);
		}
		if(Input.GetMouseButtonUp(0) && attached) {
			Detach();
		}
	}
	
	public void Attach(){
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		tController = GameObject.Find("Tree").GetComponent<TreeAnimationController>();
		// Turns off the tree's collider and scrolling and shows the consume zone; Detach and Chomp
		// restore the collider and hide the zone, and HideShow restores scrolling.
		tController.GetComponent<BoxCollider>().enabled = false;
		consumeBox.SetActive(true);
		attached = true;
		scroller.SetScrollable(false);
		pManager.SetMouseAttached(true);
	}
	
	public void Detach(){
		tController.GetComponent<BoxCollider>().enabled = true;
		consumeBox.SetActive(false);
		// Tweens from the drop point back to the local position captured in Start.
		GetComponent<TweenPosition>().from = transform.localPosition;
		GetComponent<TweenPosition>().to = origin;
		GetComponent<TweenPosition>().ResetToBeginning();
		GetComponent<TweenPosition>().PlayForward();
		attached = false;
		pManager.SetMouseAttached(false);
	}
	public void Chomp(){
		tController.GetComponent<BoxCollider>().enabled = true;
		consumeBox.SetActive(false);
		GetComponent<TweenScale>().ResetToBeginning();
		GetComponent<TweenScale>().PlayForward();
		// Flies toward a point 100 units above the consume zone while scaling.
		GetComponent<TweenPosition>().to = new Vector3(0, consumeBox.transform.localPosition.y + 100, 0);
		GetComponent<TweenPosition>().from = transform.localPosition;
		GetComponent<TweenPosition>().ResetToBeginning();
		GetComponent<TweenPosition>().PlayForward();
		tController.Chomp();
		pManager.PlayAudio(pManager.sfx_tree_gulp);
		attached = false;
		pManager.SetMouseAttached(false);
		// Tutorial step 6 moves to 8 on the first potion eaten, showing the next button and hiding
		// the ghost potion.
		if(CryptoPlayerPrefs.GetInt("FirstTimeStep") == 6)
		{
			pManager.rController.next.SetActive(true);
			pManager.rController.next.GetComponent<TweenScale>().enabled = true;
			CryptoPlayerPrefs.SetInt("FirstTimeStep", 8);
			if(potionItemGhost.activeSelf)
				potionItemGhost.SetActive(false);
		}
		GameObject go = pManager.tController.PlayTreeVFX(RoomController.FX_PotionMagic, 3, -8, Vector3.one);
		// The effect is moved up one level, each referenced particle system takes this potion's
		// colour, and the effect is destroyed after 5.
		go.transform.SetParent(go.transform.parent.parent);
		foreach(ReferenceObject r in go.GetComponent<ObjectReference>().referencedObjects){
			r.GO.GetComponent<ParticleSystem>().startColor = ColorOfCurrentPotion();
		}
		StartCoroutine(pManager.WaitAndDestroyTempVFX(5, go));


	}
	public void ConsumeReady(){
		if(attached)
			consumeReady = true;
		// FeedReady is sent even when detached, but consumeReady is only set while attached.
		tController.FeedReady ();
	}
	
	public void ConsumeReadyCancel(){
		// Holding the button cancels readiness; if it was released while attached, the potion is
		// consumed instead.
		if(attached && Input.GetMouseButton(0))
		{
			tController.FeedCancel();
			consumeReady = false;
		}
		else if(attached){
			Consume();
		}
	}
	
	public void Consume(){
		if (consumeReady && consumeReady && attached)
		{
			consumeReady = false;
			// levelUp sets the meters to the potion's values and experience to the current level's
			// maximum; phaseUp sets the meters and calls PhaseUp.
			if(levelUp){
				print("add experience needed to reach next level");
				pManager.SetSunLevel(sun);
				pManager.SetWaterLevel(water);
				pManager.SetHungerLevel(food);
				pManager.SetLoveLevel(love);
				pManager.RemoveItem(itemID, ItemTypes.Potions);
				pManager.SetExp(pManager.expMaxPerLevel[pManager.GetLevel()]);
				shop.potionList.SetPotionIndex();
				shop.potionList.GenerateList();
				Chomp();
			}
			else if(phaseUp){
				pManager.RemoveItem(itemID, ItemTypes.Potions);
				pManager.SetMeters (sun, water, food, love);
				print("add experience needed to reach next phase up");
				pManager.PhaseUp();
				shop.potionList.SetPotionIndex();
				shop.potionList.GenerateList();
				Chomp();
			}
			else if(pManager.GetHungerLevel()< .96f && food > 0 || pManager.GetLoveLevel() < .96f && love > 0 || pManager.GetSunLevel() < .96f && sun > 0 || pManager.GetWaterLevel() < .96f && water > 0){
				pManager.RemoveItem(itemID, ItemTypes.Potions);
				pManager.AddMeters(sun,water,food,love);
				shop.potionList.SetPotionIndex();
				shop.potionList.GenerateList();
				Chomp ();
			}
			else{
				tController.RefuseFood();
				pManager.SetMouseAttached(false);
			}
				
		}
	}
	
	public void HideShow(){
		scroller.SetScrollable(true);
		if(originalObj != null){
			originalObj.GetComponent<ToolController>().Show();
		}
		gameObject.SetActive(false);
		consumeBox.SetActive(false);
	}

	public Color ColorOfCurrentPotion()
	{
		// IDs 0 to 5 get a colour from 0–255 components; any other ID gets white.
		switch(itemID)
		{
		case 0:
			return PlayerDataController.GetUnityColorFrom255Color(60, 164, 222);
		case 1:
			return PlayerDataController.GetUnityColorFrom255Color(104, 224, 86);
		case 2:
			return PlayerDataController.GetUnityColorFrom255Color(226, 58, 56);
		case 3:
			return PlayerDataController.GetUnityColorFrom255Color(240, 164, 12);
		case 4:
			return PlayerDataController.GetUnityColorFrom255Color(255, 255, 255);
		case 5:
			return PlayerDataController.GetUnityColorFrom255Color(56, 184, 100);
		}
		return new Color(1, 1, 1);
	}
}
