/*
 * Runs the side-scrolling jet minigame. Each unpaused frame it counts down a spawn delay, spawns
 * an obstacle at x 5 with a random gap height and sometimes a weighted random pickup, then moves
 * every tracked object left at the current scroll speed. It destroys objects that have passed x −5
 * or are already gone. The player script reports pickups and crossings through Pickup and
 * CrossPoint, and crashes through StopScrolling, while the kill zone calls PlayerDied. When the
 * timer reaches zero or the player dies, GameOver halts scrolling, destroys the player and all
 * scrolled objects one frame later, and hands off to the base completion flow.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class JetController : MinigameControllerBase {

    public bool useTimer;

    public JetObstacle[] obstacles;
    public float obstacleWidth;
    public Vector2  obstaclewidthRange;
    public Vector2 obstacleYRange;

    public GameObject[] pickups;
    public float[] pickupWeights;

    public GameObject player;

    public float startScrollSpeed;
    public float startObstacleDelay;
    public float maxScrollSpeed;
    public float scrollSpeedDeltaOnCross;
    public float pickupChance;

    public float maxY;
    public float minY;

    public GameObject vfxTimeGrab;

    /// <summary>
    /// Units per second to the left. A value of zero means scrolling has stopped, and StopScrolling
    /// uses that as its already-stopped check.
    /// </summary>
    private float _scrollSpeed;

    private List<GameObject> _toScroll = new List<GameObject>();
    /// <summary>
    /// Holds items found during the scroll loop, because _toScroll cannot be modified while it is
    /// being enumerated.
    /// </summary>
    private List<GameObject> _toRemove = new List<GameObject>();

    private float _obstacleTime;

    /// <summary>
    /// Makes the time-up screenshot and GameOver start once, even though Update keeps running after
    /// time is up.
    /// </summary>
    private bool _timeUp;

    protected override void Start()
    {
		base.Start();

        Application.targetFrameRate = 60;
        
        _scrollSpeed = startScrollSpeed;
    }

    protected override void Update()
    {
		base.Update();

        if (IsPaused)
        {
            return;
        }

        if (!player.activeSelf)
        {
            player.SetActive(true);
        }
		                
		if( GetTime() <= 0.0f)
		{
            if (!_timeUp)
            {
                _timeUp = true;
                StartCoroutine( pManager.TakeScreenshot() ); 
                StartCoroutine(GameOver());
            }

            return;
		}

        // _obstacleTime starts at 0, so the first frame only decrements it and the first spawn
        // happens the frame after. Each spawn resets it to startObstacleDelay.
        if(_obstacleTime < 0)
        {
            SpawnObstacle();
        }
        else
        {
            _obstacleTime -= Time.deltaTime;
        }

        foreach(GameObject g in _toScroll)
        {
            // The null check catches objects destroyed elsewhere, such as pickups the player
            // collected.
            if(g == null || g.transform.position.x < -5)
            {
                _toRemove.Add(g);
            }
            else
            {
				g.transform.Translate(Vector3.left * _scrollSpeed * Time.deltaTime);
            }
        }

        foreach(GameObject g in _toRemove)
        {
            _toScroll.Remove(g);
            Destroy(g);
        }
        _toRemove.Clear();
    }

    private void SpawnObstacle()
    {
        int random = Random.Range(0, obstacles.Length);
        JetObstacle o = Instantiate<JetObstacle>(obstacles[random]);
        GameObject g = o.gameObject;
        g.GetComponentInChildren<JetCrossPoint>().manager = this;
        g.transform.position = new Vector3(5, 0, 0);
        float center = Random.Range(obstacleYRange.x, obstacleYRange.y);
        float width = obstacleWidth;
        o.Set(center, width);
               
        _toScroll.Add(g);
        _obstacleTime = startObstacleDelay;

        // A weighted pick. With weights 1 and 3 the sum is 4, and a draw of 2.5 leaves 1.5 after
        // index 0 and −1.5 after index 1, so index 1 is chosen. Index 1 is three times as likely
        // as index 0.
        if(Random.Range(0.0f, 1.0f) < pickupChance)
        {
            float sum = 0.0f;
            foreach(float f in pickupWeights)
            {
                sum += f;
            }

            float pickupTarget = Random.Range(0.0f, sum);

            for(int i = 0; i < pickupWeights.Length; i++)
            {
                pickupTarget -= pickupWeights[i];
                if(pickupTarget <= 0)
                {
                    GameObject pickup = Instantiate<GameObject>(pickups[i]);
                    // The pickup is placed at the same height as the obstacle's gap center.
                    pickup.transform.position = new Vector3(5, center, 0);
                    _toScroll.Add(pickup);
                    break;
                }
            }
        }

    }

    public void StopScrolling()
    {
        // The early return makes repeated calls harmless, for example from both a crash and
        // GameOver.
        if(_scrollSpeed <= 0)
        {
            return;
        }
        _scrollSpeed = 0.0f;
        foreach(GameObject g in _toScroll)
        {
            // Disabling every collider on the stopped objects prevents further trigger contacts
            // with them.
            foreach(Collider2D c in g.GetComponentsInChildren<Collider2D>())
            {
                if(c != null)
                {
                    c.enabled = false;
                }
                
            }
        }

        // Also disables every Scroller component in the scene.
        Scroller[] scrollers = (Scroller[])FindObjectsOfType( typeof(Scroller) );
        int i = 0;
        for( i = 0; i < scrollers.Length; i++ )
        {
            scrollers[i].enabled = false;
        }
    }

    public void Pickup(int points, int coins, float time)
    {
		PlayCoinSFX ();

        IncrementScore(points);

        if(coins > 0)
        {
            IncrementCoins(coins, player.transform.position);
        }

        if(time > 0)
        {
            Instantiate(vfxTimeGrab, player.transform.position, Quaternion.identity);
            AddTimer(time);
        }
    }

    public void CrossPoint()
    {
        _scrollSpeed += scrollSpeedDeltaOnCross;

        // Example: with start 3, max 6 and delta 0.5, speed rises by 0.5 per crossing and stays at
        // 6 from the sixth crossing on.
        _scrollSpeed = Mathf.Clamp(_scrollSpeed, startScrollSpeed, maxScrollSpeed);
    }

    public void PlayerDied()
    {
        StartCoroutine(GameOver());
    }

    IEnumerator GameOver()
    {
        StopScrolling();
	
        // Destruction waits for the next frame's end, after scrolling and colliders have been
        // switched off.
        yield return null;
        yield return new WaitForEndOfFrame();

        Destroy(player);

        foreach(GameObject gO in _toScroll)
        {
            Destroy(gO);
        }

        StopTimer();
        StartCoroutine(MinigameComplete());

        yield return null;
    }
}
