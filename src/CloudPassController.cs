/*
 * Runs the side-scrolling cloud minigame: each frame it builds up time-based score, ramps the
 * scroll speed, spawns and moves obstacles and pickups, and drives a repeating alert-then-missile
 * cycle. Pickups report back through Pickup, a crash calls StopScrolling and the kill zone calls
 * PlayerDied. Spawned objects stay in _toScroll until they leave the screen or the game ends. At
 * the end GameOver stops scrolling, waits a frame, destroys them and the player, stops the timer
 * and hands off to MinigameComplete.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CloudPassController : MinigameControllerBase {
    // scrolling config
    public float startScrollSpeed;
    public float scrollSpeedDeltaPerSecond;
    public float maxScrollSpeed;

    // points config
    public float pointsPerSecond;
    private float _floatPoints;

    // scroll innards
    private float _scrollSpeed;
    public Scroller[] backgroundsToScroll;

    // environment variables
    public GameObject[] pickups;
    public float[] pickupWeights;
    public float pickupChance;
    public Vector2 pickupYMinMax;

    public CloudPassObstacle[] obstacles;
    public float maxTimeBetweenObstacles;
    /// <summary>
    /// Obstacles and pickups that Update moves left; _toRemove buffers removals because a list
    /// cannot be changed while it is being enumerated.
    /// </summary>
    private List<GameObject> _toScroll = new List<GameObject>();
    private List<GameObject> _toRemove = new List<GameObject>();
    private float _obstacleTime;

    // acorns
    public CloudPassAlert alert;
    public CloudPassAcornMissile missile;
    public Vector2 minMaxMissileTime;
    public Vector2 minMaxMissilePos;
    public float missleSpawnX;
    private CloudPassAlert _alert;
    private CloudPassAcornMissile _missile;
    /// <summary>
    /// Missile cycle state: _spawnAlert and _missileSpawned select the phase, and _missileY keeps
    /// the alert and the missile on the same row.
    /// </summary>
    private float _timeUntilMissile;
    private bool _spawnAlert;
    private bool _missileSpawned;
    private float _missileY;

    // sfx
    public AudioSource alertSfx;
    public AudioSource launchSfx;

    public GameObject player;
    public CloudPassPlayerController playerController;

    public GameObject vfxTimeGrab;
    public GameObject vfxCoinGrab;
    public bool toSpawn = true;

    private float _coinPart;

    private bool _timeUp;

	// Use this for initialization
	protected override void Start () {
        base.Start();
        _scrollSpeed = startScrollSpeed;

        _timeUntilMissile = UnityEngine.Random.Range(minMaxMissileTime.x, minMaxMissileTime.y);
        _spawnAlert = true;
        _missileSpawned = false;

        _floatPoints = 0f;

        StartTimer();
        playerController.enabled = true;
	}

	// Update is called once per frame
	protected override void Update () {
        base.Update();

        if (IsPaused) {
            return;
        }

        if (!player.activeSelf) {
            player.SetActive(true);
        }

        _floatPoints += Time.deltaTime * pointsPerSecond;

        if (GetTime() <= 0f) {
            // The _timeUp flag starts the screenshot and GameOver only once, while the return
            // keeps the rest frozen on every later frame.
            if (!_timeUp) {
                _timeUp = true;
                StartCoroutine(pManager.TakeScreenshot());
                StartCoroutine(GameOver());
            }
            return;
        }

        // Speed grows linearly and is clamped at maxScrollSpeed; backgrounds are updated only
        // during this ramp, so after the cap they keep the last value.
        if (_scrollSpeed < maxScrollSpeed) {
            _scrollSpeed += scrollSpeedDeltaPerSecond * Time.deltaTime;
            if (_scrollSpeed > maxScrollSpeed) {
                _scrollSpeed = maxScrollSpeed;
            }

            foreach (Scroller s in backgroundsToScroll) {
                s.speed = Vector3.left * _scrollSpeed;
            }
        }

        // Points are handed over only once at least two whole points have built up, and only the
        // whole part; e.g. 2.3 awards 2 and leaves 0.3.
        if (Mathf.FloorToInt(_floatPoints) > 1f) {
            IncrementScore(Mathf.FloorToInt(_floatPoints));
            _floatPoints -= Mathf.Floor(_floatPoints);
        }

        // SpawnObstacle resets _obstacleTime unless toSpawn is off, in which case the timer stays
        // negative and the call repeats every frame.
        if (_obstacleTime < 0f) {
            SpawnObstacle();
        }
        else {
            _obstacleTime -= Time.deltaTime;
        }

        foreach (GameObject go in _toScroll) {
            // Entries destroyed elsewhere, such as collected pickups, read as null here and are
            // pruned together with anything past x = -20.
            if (go == null || go.transform.position.x < -20f) {
                _toRemove.Add(go);
                continue;
            }

            go.transform.Translate(Vector3.left * _scrollSpeed * Time.deltaTime);
        }

        foreach (GameObject go in _toRemove) {
            _toScroll.Remove(go);
            Destroy(go);
        }
        _toRemove.Clear();

        _timeUntilMissile -= Time.deltaTime;
        // World x at 90% of the viewport width, taken at a depth of minus the camera's z; only the
        // alert uses it, while the missile uses the missleSpawnX field.
        float missileSpawnX = Camera.main.ViewportToWorldPoint(Vector3.right * 0.9f + Vector3.back*Camera.main.transform.position.z).x;

        // Once the timer runs out: place the alert and play its sound; when the alert object is
        // gone, launch the missile at the same height; when the missile is gone, reset the flags
        // and draw a new delay.
        if (_timeUntilMissile < 0f) {
            if (_spawnAlert && !_missileSpawned) {
                _missileY = UnityEngine.Random.Range(minMaxMissilePos.x, minMaxMissilePos.y);
                _alert = Instantiate(alert, new Vector3(missileSpawnX, _missileY, 0f), Quaternion.identity) as CloudPassAlert;
                _spawnAlert = false;

                alertSfx.Play();
            }
            else if (!_spawnAlert && !_missileSpawned && _alert == null) {
                alertSfx.Stop();
                launchSfx.Play();

                _missileSpawned = true;
                _missile = Instantiate(missile, new Vector3(missleSpawnX, _missileY, 0f), Quaternion.identity) as CloudPassAcornMissile;
            }
            else if (_missileSpawned && _missile == null) {
                _spawnAlert = true;
                _missileSpawned = false;
                _timeUntilMissile = UnityEngine.Random.Range(minMaxMissileTime.x, minMaxMissileTime.y);
            }
        }
	}

    private void SpawnObstacle() {
        if (!toSpawn) {
            return;
        }

        // The obstacle index is drawn even when a pickup wins the roll; the pickup is always the
        // first entry of pickups and appears at x = 5.
        int obstacleIndex = UnityEngine.Random.Range(0, obstacles.Length);
        if (pickups.Length > 0 && UnityEngine.Random.Range(0f, 1f) < pickupChance) {
            float spawnY = UnityEngine.Random.Range(pickupYMinMax.x, pickupYMinMax.y);
            GameObject go = Instantiate(pickups[0]);
            go.transform.position = new Vector3(5f, spawnY, 0f);

            _toScroll.Add(go);
        }
        else {
            CloudPassObstacle spawn = Instantiate(obstacles[obstacleIndex]);
            GameObject go = spawn.gameObject;
            
            bool addToScroll = true;

            // A new obstacle is kept only if none of its colliders' bounds overlap a collider of
            // an object already scrolling; otherwise it is destroyed and this spawn is skipped,
            // though the timer still resets.
            Collider2D[] cols = go.GetComponentsInChildren<Collider2D>();
            foreach (GameObject gO in _toScroll) {
                if (gO != null) {
                    Debug.Log(gO.name);
                }
            }
            foreach (GameObject gO in _toScroll) {
                if (gO == null) {
                    continue;
                }
                foreach (Collider2D col in cols) {
                    foreach (Collider2D col2 in gO.GetComponentsInChildren<Collider2D>()) {
                        if (col.bounds.Intersects(col2.bounds)) {
                            addToScroll = false;
                            break;
                        }
                    }
                    if (!addToScroll) {
                        break;
                    }
                }

                if (!addToScroll) {
                    break;
                }
            }

            if (addToScroll) {
                _toScroll.Add(go);
            }
            else {
                Destroy(go);
            }
        }

        _obstacleTime = UnityEngine.Random.Range(maxTimeBetweenObstacles / 2f, maxTimeBetweenObstacles);
    }

    public void StopScrolling() {
        // Zero speed marks scrolling as already stopped, so a second call, from a crash and then
        // GameOver, does nothing.
        if (_scrollSpeed <= 0f) {
            return;
        }

        _scrollSpeed = 0f;

        foreach (GameObject go in _toScroll) {
            foreach (Collider2D col in go.GetComponentsInChildren<Collider2D>()) {
                if (col != null) {
                    col.enabled = false;
                }
            }
        }

        foreach (Scroller s in FindObjectsOfType(typeof(Scroller))) {
            s.enabled = false;
        }
    }

    public void Pickup(int points, int coins, float time, float coinPart) {
        // Coin fractions add up across pickups, and each whole unit above 1 becomes a coin; e.g.
        // three 0.4 parts give 1.2, which is one coin with 0.2 left, while exactly 1.0 waits until
        // it is exceeded.
        _coinPart += coinPart;
        if (_coinPart > 1f) {
            while (_coinPart > 1f) {
                _coinPart -= 1f;
                coins += 1;
            }
        }

        IncrementScore(points);
        // Coins take precedence, so time is added only when the pickup gives no coins.
        if (coins > 0) {
            PlayCoinSFX();
            Instantiate(vfxCoinGrab, player.transform.position, Quaternion.identity);
            IncrementCoins(coins, player.transform.position);
        }
        else if (time > 0f) {
            Instantiate(vfxTimeGrab, player.transform.position, Quaternion.identity);
            AddTimer(time);
        }
    }

    public void PlayerDied() {
        StartCoroutine(GameOver());
    }

    private IEnumerator GameOver() {
        
        StopScrolling();
        // Destruction is deferred past the current frame to the end of the next, after scrolling
        // has already stopped.
        yield return null;
        yield return new WaitForEndOfFrame();

        Destroy(player);
        foreach (GameObject gO in _toScroll) {
            Destroy(gO);
        }

        // The alert object is destroyed only while its sound is still playing, that is, when the
        // game ends during the warning phase.
        if (alertSfx.isPlaying) {
            alertSfx.Stop();

            if (_alert != null) {
                Destroy(_alert.gameObject);
            }
        }

        StopTimer();
        StartCoroutine(MinigameComplete());
        yield return null;
    }
}
