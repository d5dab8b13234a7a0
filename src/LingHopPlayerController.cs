/*
 * Drives a player that hops down lanes of blocks. Each accepted tap asks the controller for a new
 * line, lowers the background's target by the controller's units, bumps the rigidbody upward and
 * moves the horizontal target one lane toward the tapped half of the screen. While the game is not
 * paused, Update eases the background and the player toward those targets with SmoothDamp. A zero
 * timer, a "Die" trigger or a jump past the outer lanes calls Die. Die blocks taps at once, stops
 * updates 1.5 s later, and after up to a further second calls the controller's MinigameComplete.
 */
using UnityEngine;
using System.Collections;
using SmoothMoves; 

public class LingHopPlayerController : MonoBehaviour
{
	public SkyHopController gameController;
	
	public GameObject seedling;
	public GameObject groundGO;
	public Camera UICam;
	public GameObject tapVFX;
	public GameObject grassBurstVFX;
	public GameObject timeGrabVFX;
	
	private GameObject bg;
	private float yVelocity;
	private float xVelocity = 0f;
	private float yTarget;
	private float xTarget;
	private bool death;
	private bool isDying;
	
	/// <summary>
	/// Lane index 1 to 5, starting in the middle; lanes 1 to 5 map to xTarget -2.5, -1.5, 0, 1.5
	/// and 2.5.
	/// </summary>
	private int position = 3;
	
	void Start()
	{
		Application.targetFrameRate = 60;
		
		// Set up this bird as a bunny and change its color to baby blue
		seedling.GetComponent<ColorizeSeedling>().SetBunny();
		seedling.GetComponent<ColorizeSeedling>().SetColor(ColorList.Blue);
		
		bg = GameObject.Find("bg");
		
		yVelocity = 0;
		
		// Targets start at the current positions, so the first SmoothDamp calls leave everything
		// where it is.
		yTarget = bg.transform.position.y;
		xTarget = transform.position.x;
	}
		
	void Update()
	{
		if(!gameController.IsPaused && !death)
		{
			if (!isDying)
			{
				CheckTaps();
			}
			
			UpdateBackgroundPosition();
			
			// The isDying check makes a zero timer call Die only once.
			if(gameController.GetTime() <= 0 && !isDying)
			{
				Die();
			}
		}
	}
	
	void CheckTaps()
	{
		if(Input.GetMouseButtonDown(0))
		{
			// A tap counts only when the background is within 0.02 of its target, so a new drop
			// can't start until the previous one has nearly finished.
			if(Mathf.Abs(bg.transform.position.y - yTarget) < 0.02f)
			{
				// Taps in the top 20% of the viewport are ignored.
				if(Camera.main.ScreenToViewportPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0)).y < 0.8f)
				{
					DropOneLevel();
					gameController.StartTimer();
					Bump();
				
					if(Camera.main.ScreenToViewportPoint(new Vector3(Input.mousePosition.x, 0, 0)).x > 0.5f)
					{
						JumpRight();
					} 
					else
					{
						JumpLeft();
					}
					Ray touchRay = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f));
					// The point lies along the tap ray at the negated camera z distance, which
					// puts the effect roughly on the z = 0 plane when the camera sits on the
					// negative z side.
					Vector3 newPosVAL = touchRay.GetPoint(-1f * Camera.main.transform.position.z);
					
					tapVFX.Spawn( newPosVAL, Quaternion.identity );
					StartCoroutine(PlayJumpSFX());
					gameController.IncrementScore(1);
				}
			}
		}
		
		// Once the background has settled on its target, its y is floored to one decimal place and
		// that value becomes the new target.
		if(Mathf.Approximately(bg.transform.position.y, yTarget))
		{
			bg.transform.position = new Vector3(bg.transform.position.x, Mathf.Floor(bg.transform.position.y*10f)/10f, bg.transform.position.z);
			yTarget = bg.transform.position.y;
		}
		
		// Once the player reaches its lane, horizontal rigidbody velocity is cleared and vertical
		// velocity is kept.
		if(Mathf.Approximately(transform.position.x, xTarget))
		{
			xTarget = transform.position.x;
			
			GetComponent<Rigidbody>().velocity = new Vector3(0f, GetComponent<Rigidbody>().velocity.y, 0f);
		}
	}
	
	public IEnumerator PlayJumpSFX()
	{
		gameController.PlaySound(gameController._sfxBunnyHop, 0.7f);
		yield return new WaitForSeconds(0.33f);
		gameController.PlaySound(gameController._sfxBunnySwoosh, 0.15f);
	}
	
	void DropOneLevel()
	{
		// With offset -units, CreateLine's linePos += units + offset leaves linePos unchanged.
		// Each new line therefore spawns at the same world height, and because lines are parented
		// to bg, the drop below carries the older lines down past it.
		gameController.CreateLine(-gameController.units);
		
		yTarget = bg.transform.position.y - gameController.units;
	}
	
	void UpdateBackgroundPosition()
	{
		float newPosition = Mathf.SmoothDamp(bg.transform.position.y, yTarget, ref yVelocity, 0.075f);
		float newPositionTwo = Mathf.SmoothDamp(transform.position.x, xTarget, ref xVelocity, 0.1f);
		bg.transform.position = new Vector3(bg.transform.position.x, newPosition, bg.transform.position.z);
		transform.position = new Vector3(newPositionTwo, transform.position.y, transform.position.z);
	}
	
	void Bump()
	{
		// VelocityChange adds 2 units/s upward regardless of mass.
		GetComponent<Rigidbody>().AddForce(new Vector3(0f, 2f, 0f), ForceMode.VelocityChange);
	}
	
	void JumpLeft()
	{
		if(position == 5)
		{
			xTarget = 1.5f;
		} else if(position == 4)
		{
			xTarget = 0f;
		} else if(position == 3)
		{
			xTarget = -1.5f;
		} else if(position == 2)
		{
			xTarget = -2.5f;
		} else if(position == 1)
		{
			// Jumping left from lane 1 kills the player, and position still drops to 0; JumpRight
			// mirrors this at lane 5.
			Die();
		}
		position--;
	}
	
	void JumpRight()
	{
		if(position == 1)
		{
			xTarget = -1.5f;
		} else if(position == 2)
		{
			xTarget = 0f;
		} else if(position == 3)
		{
			xTarget = 1.5f;
		} else if(position == 4)
		{
			xTarget = 2.5f;
		} else if(position == 5)
		{
			Die();
		}
		position++;
	}
	
	void OnTriggerEnter(Collider other)
	{
		// The tags are tested independently rather than with else-if.
		if(other.tag == "Die")
		{
			// Die in obstacle
			Die();
		}
		
		if(other.tag == "Coin")
		{
			// Coin!
			Destroy(other.gameObject);
			seedling.GetComponent<BoneAnimation>().Play("happy1");
			gameController.IncrementCoins(1, other.transform.position);
			gameController.PlayCoinSFX();
		}
		
		if(other.tag == "Clock")
		{
			// Time
			gameController.AddTimer(2f);
			seedling.GetComponent<BoneAnimation>().Play("happy2");
			Instantiate(timeGrabVFX, other.transform.position, Quaternion.identity);
			Destroy(other.gameObject);
		}

		if(other.tag == "Ground")
		{
			// Ground
			Instantiate(grassBurstVFX, other.transform.position, Quaternion.identity);
		}
	}

	public void Die()
	{
		isDying = true;
		// Disabling the collider stops further triggers, so an obstacle can't call Die a second
		// time.
		GetComponent<Collider>().enabled = false;
		StartCoroutine(TriggerDeath());
		StartCoroutine(gameController.pManager.TakeScreenshot());
	}
	public IEnumerator TriggerDeath()
	{
		
		yield return new WaitForSeconds(1.5f);
		death = true;
		seedling.GetComponent<BoneAnimation>().Play("sad");
		// Turning the ground into a trigger lets the player fall through it during the death
		// sequence.
		GameObject.Find("Ground").GetComponent<BoxCollider>().isTrigger = true;
		gameController.StopTimer();
		StartCoroutine(DeathCoroutine());
	}
	
	private IEnumerator DeathCoroutine()
	{
		UpdateBackgroundPosition();
		
		float watchDeathTimeRemaining = 1f;
		
		// Pausing ends this wait early, and the minigame then completes at once.
		while( watchDeathTimeRemaining >= 0 && !gameController.IsPaused )
		{
			watchDeathTimeRemaining -= Time.deltaTime;
			yield return null;
		}
		
		StartCoroutine( gameController.MinigameComplete() );
	}
}
