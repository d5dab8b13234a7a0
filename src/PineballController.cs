/*
 * Runs a pinball minigame. Start sets the frame rate, a fine physics step and a weak gravity, then
 * places one bumper. Each unpaused frame maps touches on the right or left half of the screen to
 * flipper hinge springs and respawns the ball when none is live. It also spawns capped pickups on
 * an interval and alternates the bumper layout each time the score crosses a threshold. When time
 * runs out, GameOver destroys the ball, stops the timer, completes the minigame and restores
 * gravity. PickupController instances receive a reference to this controller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PineballController : MinigameControllerBase {
	
	public GameObject rFlipper, lFlipper, ball, bumper, coinPrefab, timerPrefab;
	public float launchForce = 45f, bumperForce = 35f, ballMass = 10f, springStrength = 640;
	float flipperVelocity = 500.0f, flipperForce = 50.0f, gravity = -4.0f;
	public TrailRenderer trail;
	public AudioSource lflipperup, lflipperdown, rflipperup, rflipperdown, die, launch, bump;
	
	[SerializeField]
	private CameraShakeParameters _shakeParameters, _shakeParametersDie;
	
	List<GameObject> bumpers;
	
	//bumps
	int scoreInterval = 500, changeConfigAt = 500;
	
	//pickups
	int maxTimers = 1, maxCoins = 3;
	/// <summary>
	/// pickupTimer starts equal to pickupInterval, so the first unpaused frame spawns a pickup
	/// immediately.
	/// </summary>
	float pickupTimer = 3.0f, pickupInterval = 3f;
	
	bool liveBall = false;
	bool timeUp = false;
	
	SmoothMoves.BoneAnimation ballAnimation;
	
	JointMotor tempMotor;
	JointSpring tempSpring;
	
	int rightFlipperID = -1, leftFlipperID = -1; // no finger yet (a release is matched against these)
	int numTimers, numCoins;
	
	
	//And off we go!
	void Start () {
		Application.targetFrameRate = 60;
		// 0.005 s is 200 physics steps per second.
		Time.fixedDeltaTime = 0.005f;
		base.Start();
		Physics.gravity = new Vector3(0,gravity,0);
		ballAnimation = ball.GetComponent<SmoothMoves.BoneAnimation>();
		bumpers = new List<GameObject>();
		bumpers.Clear();
		CreateBumperAt(0,-450,0);		
	}
	
	
	#region Update Stuff
	void Update () {
		base.Update();
		if(IsPaused) return;
		
		if(GetTime() <= 0.0f){//Ran out of time
			// timeUp makes the screenshot and GameOver start once; the return on every later frame
			// blocks input.
			if(!timeUp){
				timeUp = true;
				StartCoroutine(pManager.TakeScreenshot());
				StartCoroutine(GameOver());
			}
			return;
		}
		//If the game's played, look for input
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began) {
				// Only x strictly above half the width counts as right: on a 1080-wide screen, x =
				// 540 works the left flipper.
				if(touch.position.x > Screen.width/2){
					RightFlipperOn();
					rightFlipperID = touch.fingerId;
				}
				else{
					LeftFlipperOn();
					leftFlipperID = touch.fingerId;
				}
			}else if(touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended){
				// A release lowers a flipper only when its recorded finger lifts; the right
				// flipper is checked first.
				if(touch.fingerId == rightFlipperID){
					RightFlipperOff();
					rightFlipperID = -1;
				}
				else if(touch.fingerId == leftFlipperID){
					LeftFlipperOff();
					leftFlipperID = -1;
				}
			}
		}
		
		// SetBall sets liveBall, so the respawn runs only while no ball is live, and gravity is
		// reapplied each time.
		if(!liveBall) {
			SetBall();
			Physics.gravity = new Vector3(0,gravity,0);
		}
		
		pickupTimer += Time.deltaTime;
		if(pickupTimer >= pickupInterval){
			GeneratePickup();
			pickupTimer = 0.0f;
		}
		
		// Layouts alternate with score. At 500 the bumpers are cleared and the threshold becomes
		// 1000; at 1000 the list is empty, so a new setup is built and the threshold becomes 1500.
		// Only one step happens per frame.
		if(GetScore() >= changeConfigAt){
			changeConfigAt += scoreInterval;
			if(bumpers.Count > 0) ClearAllBumpers();
			else CreateNewBumperSetup();
		}
	}
	

	
	#region Pickup Generators
	void GeneratePickup(){
		
		// A draw of 0 (one in four) prefers a timer and the others prefer a coin. Each falls back
		// to the other kind when its cap is reached, and nothing spawns when both are capped.
		int r = Random.Range(0,4);
		
		if(r == 0){//timer
			if(numTimers < maxTimers) {
				GenerateObject(timerPrefab, "timer");
				numTimers++;
			}
			else if(numCoins < maxCoins) {
				GenerateObject(coinPrefab, "coin");
				numCoins++;
			}
		}else{//coin
			if(numCoins < maxCoins) {
				GenerateObject(coinPrefab, "coin");
				numCoins++;
			}	
			else if(numTimers < maxTimers) {
				GenerateObject(timerPrefab, "timer");
				numTimers++;
			}
		}
	}
	
	void GenerateObject(GameObject prefab, string name){
		// Integer Range excludes the maximum, so x runs -227..226 and y -260..216 in
		// GameController's local space.
		Vector3 pos = new Vector3(Random.Range(-227, 227) , Random.Range(-260 ,217),-1);
		
		GameObject obj = (GameObject)Instantiate(prefab);
		obj.transform.parent = GameObject.Find("GameController").transform;
	    obj.transform.localScale = new Vector3(1,1,1);
		obj.transform.localPosition = pos;
		obj.name = name;
		
		//PICKUP: initialize it's controller reference
		obj.GetComponent<PickupController>().pbController = this.GetComponent<PineballController>();
		
		Collider[] hitColliders = Physics.OverlapSphere(obj.transform.position, obj.GetComponent<SphereCollider>().radius * .00176f);
		// New positions are drawn until at most one collider overlaps the check sphere.
		while(hitColliders.Length > 1){
			Debug.Log("Hit with an object, re-positioning");
			pos = new Vector3(Random.Range(-227, 227) , Random.Range(-260 ,217),-1);
			obj.transform.localPosition = pos;
			hitColliders = Physics.OverlapSphere(obj.transform.position, obj.GetComponent<SphereCollider>().radius * .00176f);
		}
	}
	#endregion
	
	void RightFlipperOn(){
		// Target 50 raises the flipper and -10 returns it to rest; both sides share tempSpring and
		// springStrength.
		tempSpring.spring = springStrength;
		tempSpring.damper = 1;
		tempSpring.targetPosition = 50;
		
		rFlipper.GetComponent<HingeJoint>().spring = tempSpring;
		
		rflipperup.Play();
	}
	void RightFlipperOff(){
		tempSpring.spring = springStrength;
		tempSpring.damper = 1;
		tempSpring.targetPosition = -10;
		
		rFlipper.GetComponent<HingeJoint>().spring = tempSpring;
		
		rflipperdown.Play();
	}
	void LeftFlipperOn(){
		tempSpring.spring = springStrength;
		tempSpring.damper = 1;
		tempSpring.targetPosition = 50;
		
		lFlipper.GetComponent<HingeJoint>().spring = tempSpring;
		
		lflipperup.Play();
	}
	void LeftFlipperOff(){
		tempSpring.spring = springStrength;
		tempSpring.damper = 1;
		tempSpring.targetPosition = -10;
		
		lFlipper.GetComponent<HingeJoint>().spring = tempSpring;
		
		lflipperdown.Play();
	}
	
	
	/// <summary>
	/// The ball is put to sleep with gravity off at a random bottom corner (±235, -225) until
	/// LaunchBall enables gravity and adds an upward impulse.
	/// </summary>
	public void SetBall(){
		liveBall = true;
		ball.SetActive(true);
		ball.GetComponent<ColorizeSeedling>().SetRandomColor();
		ball.transform.rotation = Quaternion.identity;
		ball.GetComponent<Rigidbody>().Sleep();
		ball.GetComponent<Rigidbody>().useGravity = false;
		ball.GetComponent<Rigidbody>().mass = ballMass;
		if(Random.Range(0,2) == 0) ball.transform.localPosition = new Vector3(-235,-225,-1);
		else ball.transform.localPosition = new Vector3(235,-225,-1);
		ball.GetComponent<TweenScale>().ResetToBeginning();
		ball.GetComponent<TweenScale>().PlayForward();
	}
	
	public void LaunchBall(){
		ball.GetComponent<Rigidbody>().useGravity = true;
		ball.GetComponent<Rigidbody>().AddForce(new Vector3(0,launchForce,0), ForceMode.Impulse);
		launch.Play();
		trail.enabled = true;
	}
	#endregion/////////////////////////////////////////////////////////

	#region Take Time Callbacks
	public void TakeTime(){
		ballAnimation.Play("sad");
		ballAnimation.PlayQueued("idle");
		// Each call costs six seconds of remaining time.
		AddTimer(-6.0f);
	}
	#endregion//////////////////////////////////////////////////

	#region Bumpers
	public void CreateBumperAt(Vector3 at){
		GameObject b = (GameObject)Instantiate(bumper);
		// Bumpers are parented to this controller's parent and receive the shared bumperForce.
		b.transform.parent = transform.parent.transform;
		b.transform.localScale = new Vector3(1,1,1);
		b.transform.localPosition = new Vector3(at.x,at.y,at.z);
		b.GetComponent<PinballBumperController>().bumperForce = bumperForce;
		bumpers.Add(b);
	}
	
	public void CreateBumperAt(float x, float y, float z){
		GameObject b = (GameObject)Instantiate(bumper);
		b.transform.parent = transform.parent.transform;
		b.transform.localScale = new Vector3(1,1,1);
		b.transform.localPosition = new Vector3(x,y,z);
		b.GetComponent<PinballBumperController>().bumperForce = bumperForce;
		bumpers.Add(b);
	}
	
	/// <summary>
	/// Calls ClearBumper on each bumper, then empties the list so the next threshold builds a new
	/// setup.
	/// </summary>
	public void ClearAllBumpers(){
		foreach (var b in bumpers) {
			b.GetComponent<PinballBumperController>().ClearBumper();
		}
		bumpers.Clear();
	}
	
	public void CreateNewBumperSetup(){
		// Five layouts, each symmetric about x = 0.
		int r = Random.Range(0,5);
		if(r == 0){
			CreateBumperAt(0,160,0);
			CreateBumperAt(145,-135,0);
			CreateBumperAt(-145,-135,0);
		}else if(r == 1){
			CreateBumperAt(155,-290,0);
			CreateBumperAt(-155,-290,0);
		}else if(r == 2){
			CreateBumperAt(0,30,0);
			CreateBumperAt(120,140,0);
			CreateBumperAt(-120,140,0);
		}else if(r == 3){
			CreateBumperAt(145,45,0);
			CreateBumperAt(-145,45,0);
		}else if(r == 4){
			CreateBumperAt(0,160,0);
			CreateBumperAt(110,35,0);
			CreateBumperAt(-110,35,0);
			CreateBumperAt(0,-85, 0);
		}
	}
	#endregion//////////////////////////////
	
	#region Score, Coins
	public void Shake(){
		Debug.Log("SHAKE");
		ShakeCamera(_shakeParameters);
		bump.Play ();
	}
	#endregion////////////////////////

	public void ShakeDie(){
		trail.enabled = false;
		Debug.Log("SHAKE");
		ShakeCamera (_shakeParametersDie);
		die.Play();
	}

	public void Smile(){
		SmoothMoves.BoneAnimation ba = ball.GetComponent<SmoothMoves.BoneAnimation>();
		if(!ba.IsPlaying("Happy1") && !ba.IsPlaying("Happy2")){
			// Picks one of two happy clips at random and queues idle after it.
			ba.Play(Random.Range(0,2) == 0 ? "happy1" : "happy2");
			ba.PlayQueued("idle");
		}
	}
	
	IEnumerator GameOver(){
		yield return null; // Waits until the next frame
		yield return new WaitForEndOfFrame(); // This one waits until the end of the frame, but after the GUI has been rendered
		Destroy(ball);
		StopTimer();
		StartCoroutine(MinigameComplete());
		// Restores the gravity saved in PlayerDataController, since Start and Update overwrite it.
		Physics.gravity = PlayerDataController.superOriginalGravity;
		yield return null;
	}

	#region Destroy Pickups
	/// <summary>
	/// Strings other than "timer" and "coin" change no counter. When both counts reach zero, a
	/// pickup spawns at once instead of waiting for the interval.
	/// </summary>
	public void RemovePickup(string type){
		if(type == "timer"){
			numTimers--;
		}else if(type == "coin"){
			numCoins--;
		}
		
		if(numTimers == 0 && numCoins == 0){
			GeneratePickup();
		}
	}
	#endregion///////////////////////
}
