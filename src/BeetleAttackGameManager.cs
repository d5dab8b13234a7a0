/*
 * Spawns beetles on a random timer while the minigame is unpaused, and ends the round once the
 * base timer reaches zero. Each beetle prefab is picked by weighted random choice. It is placed on
 * one edge of the outer rectangle and turned to face a random point inside the inner rectangle. On
 * timeout the ninja is disabled, every beetle is destroyed, the timer stops, and the screenshot
 * and completion coroutines start. PickupCleared is where time, score and coins are credited; each
 * new beetle gets this manager through SetManager.
 */
using UnityEngine;

public class BeetleAttackGameManager : MinigameControllerBase
{
	public Vector2		beetleTime;
	public BeetleHandler[]	beetles;
	public float[]		beetleWeights;
	public Vector2		topLeft;
	public Vector2		bottomRight;
	public Vector2		topLeftInternal;
	public Vector2		bottomRightInternal;
	public AudioSource	clearSfx;
	public BeetleAttackNinja	myNinja;

	private float		_timeToBeetle;

	protected override void Update()
	{
		base.Update();

		// When paused the method returns early, so neither spawning nor the timeout check runs.
		if(!IsPaused)
		{
			_timeToBeetle -= Time.deltaTime;
			if(_timeToBeetle < 0)
			{
				NewBeetle();
			}
		}else return;


		if(GetTime() <= 0.0f)
		{
			myNinja.enabled = false;
			foreach(BeetleHandler myBeetle in FindObjectsOfType<BeetleHandler>())
			{
				Destroy(myBeetle.gameObject);
			}
			StopTimer();
			StartCoroutine(pManager.TakeScreenshot());
			StartCoroutine(MinigameComplete());
		}
	}

	private void NewBeetle()
	{
		float	total = 0f;
		foreach(float f in beetleWeights) total += f;

		// Weighted pick: with weights {1,3}, total is 4. A draw of 2.5 leaves 1.5 after index 0
		// and -1.5 after index 1, so index 1 wins. Each index is chosen with chance weight/total.
		float randomValue = Random.Range(0f, total);
		for(int i=0; i<beetleWeights.Length; i++)
		{
			randomValue -= beetleWeights[i];
			if(randomValue <= 0f)
			{
				BeetleHandler newBeetle = (BeetleHandler)Instantiate(beetles[i]);
				newBeetle.transform.parent = transform;
				newBeetle.SetManager(this);

				// The integer Range excludes its upper bound, giving 0 top, 1 bottom, 2 left, 3
				// right edge.
				int randomIndex = Random.Range(0, 4);
				switch(randomIndex)
				{
				case 0:
					newBeetle.transform.position = new Vector3(Random.Range(topLeft.x, bottomRight.x), topLeft.y, 0);
					break;
				case 1:
					newBeetle.transform.position = new Vector3(Random.Range(topLeft.x, bottomRight.x), bottomRight.y, 0);
					break;
				case 2:
					newBeetle.transform.position = new Vector3(topLeft.x, Random.Range(topLeft.y, bottomRight.y), 0);
					break;
				case 3:
					newBeetle.transform.position = new Vector3(bottomRight.x, Random.Range(topLeft.y, bottomRight.y), 0);
					break;
				}

				Vector3 targetTowards = new Vector3(Random.Range(topLeftInternal.x, bottomRightInternal.x),
													Random.Range(bottomRightInternal.y, topLeftInternal.y), 
													0);
				targetTowards -= newBeetle.transform.position;
				// 57.29578 converts radians to degrees, and subtracting 90 turns the local up axis
				// toward the target. A target straight to the right gives atan2 0, which becomes a
				// -90° z rotation, so up points along +x.
				newBeetle.transform.eulerAngles = (Mathf.Atan2(targetTowards.y, targetTowards.x) *57.29578f - 90f)* Vector3.forward;
				break;
			}
		}

		// The next delay is drawn from beetleTime.x to beetleTime.y, and it is reset even when no
		// prefab was chosen.
		_timeToBeetle = Random.Range(beetleTime.x, beetleTime.y);
	}

	public void PickupCleared(float time, int points, int coins, Vector3 position)
	{
		// Coins and the clear sound apply only for a positive coin count; time and score are
		// applied in every case.
		if(coins > 0)
		{
			IncrementCoins(coins, position);
			clearSfx.Play();
		}

		AddTimer(time);
		IncrementScore(points);
	}
}
