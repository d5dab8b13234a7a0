/*
 * Runs the raindrop catching minigame. It drops weighted random pickups at random x positions on a
 * countdown, and the character reports each catch back through PickupCollected. Every catch
 * shortens the drop interval, within minDropTime and maxDropTime, and applies the drop's time,
 * score and coins. The character script is disabled while paused and enabled otherwise. When time
 * runs out, GameOver takes a screenshot, disables the character's collider, destroys every pickup
 * and completes the minigame.
 */
using UnityEngine;

public class RainDropController : MinigameControllerBase {

    public SpriteRenderer background;

    public RainDropPickup[] drops;
    public float[] dropWeights;

    public float maxDropTime;
    public float minDropTime;
    public float dropTimeDecrementPerPickup;

    public RainDropCharacterController character;

    public float maxDropX;
    public float dropY;

    private float _dropTime;
    private float _timeToDrop;

	public AudioSource[] rainDrops;
	public AudioSource specialDrop;
	public AudioSource hitSound;

    protected override void Start()
    {
		base.Start();

        Application.targetFrameRate = 60;

        _dropTime = maxDropTime;
        // The first drop comes after half the starting interval.
        _timeToDrop = _dropTime * 0.5f;
        character.SetManager(this);

        // Kept off until the first unpaused Update enables it.
        character.enabled = false;
    }

    protected override void Update()
    {
		base.Update();
        		
        if(IsPaused)
        {
            if(character.enabled)
            {
                character.enabled = false;
            }

            return;
        }

        if(!character.enabled)
        {
            character.enabled = true;
        }


		if( GetTime() <= 0.0f)
		{
            GameOver();

            return;
		}

        _timeToDrop -= Time.deltaTime;
        if(_timeToDrop <= 0.0f)
        {
            DropPickup();

            _timeToDrop = _dropTime;
        }


    }

    private void DropPickup()
    {
        float sum = 0.0f;
        foreach(float f in dropWeights)
        {
            sum += f;
        }

        // Example: with weights 2, 1 and 1, a draw of 2.5 leaves 0.5 after index 0 and drops to
        // −0.5 at index 1, so index 1 is spawned.
        float pickupTarget = Random.Range(0.0f, sum);

        for(int i = 0; i < dropWeights.Length; i++)
        {
            pickupTarget -= dropWeights[i];
            if(pickupTarget <= 0)
            {
                RainDropPickup pickup = Instantiate<RainDropPickup>(drops[i]);
                pickup.transform.parent = transform;
                pickup.transform.position = new Vector3(Random.Range(-maxDropX, maxDropX), dropY, 0);   
                break;
            }
        }
    }

    public void PickupCollected(float time, int points, int coins)
    {

        _dropTime -= dropTimeDecrementPerPickup;
        // Example: with max 2, min 0.5 and a decrement of 0.1, the interval bottoms out at 0.5
        // after 15 catches.
        _dropTime = Mathf.Clamp(_dropTime, minDropTime, maxDropTime);

        AddTimer(time);
        IncrementScore(points);

        if(coins > 0)
        {
            IncrementCoins(coins);
        }

		// Negative time plays the hit sound, exactly one point plays a random raindrop sound, and
		// more points or over one second plays the special sound. Other cases play nothing.
		if (time < 0)
		{
			hitSound.Play ();
		} 
		else if (points == 1)
		{
			rainDrops[Random.Range(0, rainDrops.Length)].Play ();
		} 
		else if (points > 1 || time > 1)
		{
			specialDrop.Play ();
		}
    }

    private void GameOver()
    {
		StartCoroutine( pManager.TakeScreenshot() ); 

        character.gameObject.GetComponent<CircleCollider2D>().enabled = false;

        foreach(RainDropPickup p in FindObjectsOfType<RainDropPickup>())
        {
            Destroy(p.gameObject);
        }

        StopTimer();
        StartCoroutine(MinigameComplete());
    }
}
