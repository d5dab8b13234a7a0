/*
 * Drives one beetle that walks forward along its local up axis, stops for a random wait, then
 * walks on until it leaves and destroys itself. A player clears it either by swiping across it
 * (useFlickMechanic) or through an outside call to FlickOff. Both paths hand the reward to
 * BeetleAttackGameManager through PickupCleared, so SetManager must be called before either can
 * happen. After it is cleared, physics throws the beetle off and it is destroyed about three
 * seconds later. Pause freezes all of Update until UnPause.
 */
using UnityEngine;

public class BeetleHandler : MonoBehaviour {
	
	//these are from the min (x) and max (y) of the vectors
	public float moveSpeed;
	/// <summary>
	/// Start draws each beetle's own wait and distance once from these ranges.
	/// </summary>
	public Vector2 waitTime;
	public Vector2 moveDistance;	
	/// <summary>
	/// This is the idle time left while the beetle is alive. After it dies, the same field counts
	/// up toward the 3 second removal delay.
	/// </summary>
	private float _myWaitTime;
	private float _myMoveDistance;
	private BeetleAttackGameManager _manager;
	private float _distanceToMove;
	private bool _isAlive;
	private bool _isPaused;
	
	//these are just for the flick variant of scarab
	public bool useFlickMechanic;
	public float touchRadius;
	public float distanceToClear;
	public int numPoints;
	public int numCoins;
	public float amtTime;
	/// <summary>
	/// A value of -1 means no finger is being tracked.
	/// </summary>
	private int _touchId;
	/// <summary>
	/// Swipe length for the tracked finger in screen pixels, summed from touch.deltaPosition, and
	/// compared against distanceToClear.
	/// </summary>
	private float _clearDistance;
	public FadeAndScale effect;
	
	public GameObject animationObject;
	
	public Animation anims;
	
	public bool shiftPitch;
	
	// Use this for initialization
	void Start () {
		// Replaces the prefab reference with a child clone, so anims belongs to the instance.
		animationObject = (GameObject)Instantiate(animationObject);
		animationObject.transform.parent = this.transform;
		animationObject.transform.localPosition = Vector3.zero;
		animationObject.transform.localEulerAngles = Vector3.zero;
		anims = animationObject.GetComponent<Animation>();
		
		_myWaitTime = Random.Range(waitTime.x,waitTime.y);
		_myMoveDistance = Random.Range(moveDistance.x,moveDistance.y);
		_distanceToMove = _myMoveDistance;
		_isAlive = true;
		_isPaused = false;
		_touchId = -1;
		_clearDistance = 0f;
		
		anims.Play("idle");
		if(shiftPitch){
			// A negative pitch makes a Unity AudioSource play backwards.
			GetComponent<AudioSource>().pitch = Random.Range(-2f,2f);
		}	
	}
	
	public void SetManager(BeetleAttackGameManager manager){
		_manager = manager;
	}
	
	// Update is called once per frame
	void Update () {
		if(_isPaused){
			return;
		}
		
		if(useFlickMechanic){
			// Only looks for a new finger while none is tracked. Both points are in viewport
			// coordinates (0 to 1), so touchRadius is a fraction of the screen.
			if(_isAlive && _touchId == -1 && Input.touchCount > 0){
				Vector3 worldPosition = Camera.main.WorldToViewportPoint(this.transform.position);
				worldPosition.Set(worldPosition.x, worldPosition.y, 0f);
				foreach (Touch touch in Input.touches){
					
					if (touch.phase == TouchPhase.Began){
						Vector3 tapPoint = Camera.main.ScreenToViewportPoint(touch.position);
						tapPoint.Set(tapPoint.x, tapPoint.y, 0f);
						if(Vector3.Distance(tapPoint,worldPosition) < touchRadius){
							_touchId = touch.fingerId;
							break;
						}
					}
				}
			}
			
			// Finds the tracked finger again by fingerId each frame. If the finger is lost or
			// lifted, the summed distance resets, so a clear must happen within one touch.
			if(_touchId != -1){
				Touch touch = new Touch();
				bool touchFound = false;
				foreach (Touch activeTouch in Input.touches){
					if(activeTouch.fingerId == _touchId){
						touch = activeTouch;
						touchFound = true;
						break;
					}
				}
				if (!touchFound || touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled){
					_touchId = -1;	
					_clearDistance = 0f;
				} else {
					_clearDistance += touch.deltaPosition.magnitude;
					// With distanceToClear 200 and per-frame deltas of 80, 70 and 60, the sum
					// reaches 210 on the third frame and the beetle is cleared.
					if(_clearDistance > distanceToClear){
						GetComponent<Collider2D>().enabled = false;
						GetComponent<Rigidbody2D>().isKinematic = false;
						GetComponent<Rigidbody2D>().AddTorque(Random.Range(-30f,30f));
						_manager.PickupCleared(amtTime, numPoints, numCoins, transform.position);
						anims.Play("flickedoff");
						if(effect != null){
							FadeAndScale fade = Instantiate(effect,this.transform.position,this.transform.rotation) as FadeAndScale;
						}
						if(GetComponent<AudioSource>().isPlaying){
							GetComponent<AudioSource>().Stop();
						}
						_isAlive = false;
						_touchId = -1;
					}
				}	
			}
		}
		
		if(_isAlive){
			// Each alive frame follows this order: walk while both the distance and the wait
			// remain, then idle until the wait reaches 0, then walk on until _distanceToMove
			// climbs to 10, then destroy. The walk-off starts near 0, so it covers about 10 units
			// whatever moveDistance was.
			if(_distanceToMove > 0 && _myWaitTime > 0){
				float deltaDistance = moveSpeed*Time.deltaTime;
				transform.Translate(Vector3.up*deltaDistance,Space.Self);
				if(!GetComponent<AudioSource>().isPlaying){
					GetComponent<AudioSource>().Play();
				}
				_distanceToMove -= deltaDistance;
				if(!anims.isPlaying || anims.GetComponent<Animation>().name != "walk"){
					anims.Play("walk");	
				}
			}else if(_myWaitTime > 0){
				if(GetComponent<AudioSource>().isPlaying){
					GetComponent<AudioSource>().Stop();
				}
				_myWaitTime -= Time.deltaTime;
				if(!anims.isPlaying || anims.GetComponent<Animation>().name != "idle"){
					anims.Play("idle");	
				}
			}else if(_distanceToMove < 10){
				float deltaDistance = moveSpeed*Time.deltaTime;
				_distanceToMove += deltaDistance;
				transform.Translate(Vector3.up*deltaDistance,Space.Self);
				if(!GetComponent<AudioSource>().isPlaying){
					GetComponent<AudioSource>().Play();
				}
				if(!anims.isPlaying || anims.GetComponent<Animation>().name != "walk"){
					anims.Play("walk");
				}
			}else{
				// Destroy takes effect at the end of the frame, so the audio check below still
				// runs.
				Destroy(this.gameObject);
				if(GetComponent<AudioSource>().isPlaying){
					GetComponent<AudioSource>().Stop();
				}
			}
		}else{
			// Counting starts from any wait time left over, so 1.2 s left gives only about 1.8 s
			// before removal.
			if(_myWaitTime > 3f){
				if(GetComponent<AudioSource>().isPlaying){
					GetComponent<AudioSource>().Stop();
				}
				Destroy(this.gameObject);
			}else{
				_myWaitTime += Time.deltaTime;
			}
		}
	}
	
	/// <summary>
	/// The throw-off for outside callers. Random.Range(0,2) on ints returns 0 or 1 and picks the
	/// sign, giving a spin of 120 to 240 and a sideways push of 100 to 300 in either direction.
	/// _isAlive is not checked, so each call reports to the manager again.
	/// </summary>
	public void FlickOff(){
		GetComponent<Collider2D>().enabled = false;
		GetComponent<Rigidbody2D>().isKinematic = false;
		GetComponent<Rigidbody2D>().AddTorque(Random.Range(120f,240f) * (Random.Range(0,2) >= 1 ? -1f : 1f) );
		GetComponent<Rigidbody2D>().AddForce(Vector2.right*Random.Range(100f,300f) * (Random.Range(0,2) >= 1 ? -1f : 1f));
		_manager.PickupCleared(amtTime, numPoints, numCoins, transform.position);
		if(effect != null){
			FadeAndScale fade = Instantiate(effect,this.transform.position,this.transform.rotation) as FadeAndScale;
		}
		anims.Play("flickedoff");
		if(GetComponent<AudioSource>().isPlaying){
			GetComponent<AudioSource>().Stop();
		}
		_isAlive = false;
	}
	
	/// <summary>
	/// UnPause does not restart the sound; Update plays it again once the beetle walks.
	/// </summary>
	public void Pause(){
		if(GetComponent<AudioSource>().isPlaying){
			GetComponent<AudioSource>().Stop();
		}
		_isPaused = true;
	}
	
	public void UnPause(){
		_isPaused = false;
	}
	
	public bool IsAlive(){
		return _isAlive;
	}
}
