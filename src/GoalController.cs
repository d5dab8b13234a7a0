/*
 * Runs a round of the goal minigame. It loads coin rewards and golden-ball odds from the minigame
 * values XML, hands the flinger a new ball whenever the flinger has none, and spawns bonus clocks
 * inside the net. GoalBall reports events through OnBallDeath, OnScoreGoal, CollectClock and
 * PlayMissSFX. These turn into score, coins, streaks and time changes, and each one ends by trying
 * to spawn the next ball. Update also tries on every frame while time remains. When the timer
 * reaches zero, the goalie and timer stop and the completion sequence starts.
 */
using System;
using System.IO;
using System.Globalization;
using System.Xml;
using UnityEngine;

public class GoalController : MinigameControllerBase
{
  [SerializeField]
  GoalBall _ballPrefab;

  [SerializeField]
  AudioClip _sfxMiss;

  [SerializeField]
  GoalNet _net;

  [SerializeField]
  GoalGoalie _goalie;

  [SerializeField]
  GoalFlinger _flinger;

  public GoalBall GetActiveFlingTarget()
  {
    return _flinger.GetActiveFlingTarget();
  }

  [SerializeField]
  CameraShakeParameters _shakeParametersClear;

  [SerializeField]
  private ParticleSystem _scoreParticle;

  [SerializeField]
  private GameObject _clockPrefab;

  private GameObject _activeClock;

  int _streak = 0;

  [SerializeField]
  TrailRenderer _fingerTrailTemplate;
  TrailRenderer _fingerTrail;

  bool _exiting;

  /// <summary>
  /// GetTimeScale reads this curve at the elapsed game time. By default it runs from 1 at time 0 up
  /// to 20 at time 220.
  /// </summary>
  [SerializeField]
  AnimationCurve _timeAccelerationCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(220, 20));

  [SerializeField]
  float _nextClockTimeMin = 2, _nextClockTimeMax = 7;
  /// <summary>
  /// Counts down only while no clock exists. The first clock comes after 10 seconds, and later ones
  /// after a random gap between the minimum and maximum.
  /// </summary>
  float _timeUntilNextClock = 10;

  [SerializeField]
  float _timeChangeForMiss = -1;

  protected override void Awake()
  {
    base.Awake();
    LoadCoinsAndSpawnBoard();
  }

  int _coinsPerNormalGoal = 1;
  int _coinsPerGoldenGoal = 2;
  float _goldenBallProbability = 0.1f;

  public void LoadCoinsAndSpawnBoard()
  {
    // Only the first beetleBall element is read, and with none the defaults 1, 2 and 0.1 stay. A
    // failed integer or float parse writes 0 into its field. The probability is parsed with the
    // invariant culture, so "0.1" parses the same in any locale.
    string minigamePath = RoomController.minigameValuesLocalPath;
    string xmlMinigame = File.ReadAllText(minigamePath);
    XmlDocument docMinigame = new XmlDocument();
    docMinigame.LoadXml(xmlMinigame);

    int coinsPerNormalGood, coinsPerGoldenGood;
    float goldenBallProb;

    var ballElements = docMinigame.GetElementsByTagName("beetleBall");
    if (ballElements != null && ballElements.Count > 0)
    {
      Int32.TryParse(ballElements[0]["coinsPerNormalGoal"].InnerText, out coinsPerNormalGood);
      Int32.TryParse(ballElements[0]["coinsPerGoldenGoal"].InnerText, out coinsPerGoldenGood);
      Single.TryParse(ballElements[0]["goldenBallProbability"].InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out goldenBallProb);

      _coinsPerNormalGoal = coinsPerNormalGood;
      _coinsPerGoldenGoal = coinsPerGoldenGood;
      _goldenBallProbability = goldenBallProb;
    }
  }

  protected override void Start()
  {
    base.Start();
    StartTimer();
    AttemptToSpawnBall();
  }

  private void AttemptToSpawnBall()
  {
    if(_flinger.Ball == null)
    {
      GoalBall ball = Utilities.Instantiate<GoalBall>(_ballPrefab, this);
      // Random.value lies in [0,1], so a probability of 0.1 makes about one ball in ten golden,
      // and 0 disables golden balls.
      ball.SetGolden(UnityEngine.Random.value < _goldenBallProbability);

      _flinger.GiveBall(ball);
    }
  }

  protected override void Update()
  {
    base.Update();

    // Ends the round once the timer reaches zero while the game is not paused.
    if(GetTime() <= 0 && !IsPaused)
    {
      StartCoroutine(pManager.TakeScreenshot());
      _goalie.enabled = false;
      StopTimer();

      StartCoroutine(MinigameComplete());
    }
    else
    {

      //  Time until next clock
      if(_activeClock == null)
        _timeUntilNextClock -= Time.deltaTime;

      if(_timeUntilNextClock <= 0 && _activeClock == null)
      {
        _timeUntilNextClock = UnityEngine.Random.Range(_nextClockTimeMin, _nextClockTimeMax);

        // The clock is placed inside the net bounds. Its x is pulled 15% toward the centre (a
        // random x of 2 with a centre of 0 becomes 1.7), its y is kept between 0 and 80% of the
        // top, and its z is set to the bounds' minimum z.
        Vector3 position = UtilitiesMath.RandomPoint(_net.GetComponent<Collider>().bounds);

        position.x = Mathf.Lerp(position.x, _net.GetComponent<Collider>().bounds.center.x, 0.15f);

        position.y = Mathf.Clamp(position.y, 0, UtilitiesMath.TopCenter(_net.GetComponent<Collider>().bounds).y * 0.8f);
        position.z = _net.GetComponent<Collider>().bounds.min.z;
        
        _activeClock = Instantiate(_clockPrefab as GameObject,position,Quaternion.identity) as GameObject;
      }

      if(Input.GetMouseButton(0))
      {
        // The finger trail follows a point 5 units along the camera ray under the pointer. It is
        // created on the first held frame and destroyed on release.
        Ray fingerRay = UnityEngine.Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
        Vector3 position = fingerRay.GetPoint(5);

        if(_fingerTrail == null)
        {
          _fingerTrail = (Instantiate(_fingerTrailTemplate.gameObject, position, Quaternion.identity) as GameObject).GetComponent<TrailRenderer>();
          Utilities.SetActive(_fingerTrail, true);
        }

        _fingerTrail.transform.position = position;
      }

      if(Input.GetMouseButtonUp(0) && _fingerTrail != null)
      {
        Destroy(_fingerTrail.gameObject);
        _fingerTrail = null;
      }
      AttemptToSpawnBall();
    }
  }

  public void PlayMissSFX()
  {
    this.PlaySound(_sfxMiss, 0.6f);
  }

  public void OnBallDeath(GoalBall inBall)
  {
    // A ball that has already scored only shows the notification. Otherwise the streak resets and
    // the timer changes by _timeChangeForMiss, which is -1 by default.
    ShowNotification("Miss!", inBall.transform.position, Color.red);

    if(!inBall.GoneThroughGoal)
    {
      _streak = 0;
      AddTimer(_timeChangeForMiss);
    }

    AttemptToSpawnBall();
  }

  public void OnScoreGoal(GoalBall inBall)
  {
    // Prevents one ball from being scored twice.
    if(inBall.GoneThroughGoal)
    {
      return;
    }

    inBall.GoneThroughGoal = true;
    //Make the ball feel different after score!
    inBall.GetComponent<Rigidbody>().constraints |= RigidbodyConstraints.FreezePositionZ;
    inBall.GetComponent<Rigidbody>().AddTorque(0, 0, UnityEngine.Random.Range(-30f, 30f));
    inBall.GetComponent<Rigidbody>().velocity *= 0.5f;
    inBall.GetComponent<Rigidbody>().angularDrag = 10;
    inBall.GetComponent<Collider>().material.bounciness = 0.2f;
    inBall.CurveForce = Vector3.zero;
    inBall.GetSpriteRenderer().sortingOrder = 500;

    // Each goal adds one point. The streak text appears from the second goal in a row, but not for
    // golden balls or balls that took a clock, which show their own notices instead. Golden balls
    // earn _coinsPerGoldenGoal in place of the normal amount.
    int increment = 1;
    int coinIncrement = _coinsPerNormalGoal;

    _streak++;

    if(_streak > 1 && !inBall.IsGolden() && !inBall.GotClock)
    {
      ShowNotification(_streak + " In A Row!", _flinger.transform.position);
    }

    if(inBall.IsGolden())
    {
      coinIncrement = _coinsPerGoldenGoal;
      ShowNotification("Golden Ball Bonus!", _flinger.transform.position);
    }

    IncrementScore(increment);
    IncrementCoins(coinIncrement, inBall.transform.position + Vector3.left * 1.5f);

    PlayCoinSFX();

    var scoreParticleSystem = Utilities.Instantiate(this._scoreParticle, this);
    scoreParticleSystem.GetComponent<Renderer>().sortingOrder = 4000;

    scoreParticleSystem.WarpTo(inBall);
    scoreParticleSystem.Play();
    inBall.OnDie();

    AttemptToSpawnBall();
  }

  public void CollectClock()
  {
    // Destroying the clock makes _activeClock compare equal to null, which restarts the countdown
    // in Update.
    AddTimer(5);
    ShowNotification("+TIME", _activeClock.transform.position);
    Destroy(_activeClock.gameObject);
  }
  protected override float GetTimeScale()
  {
    return _timeAccelerationCurve.Evaluate(_gameTimeElapsed);
  }
}
