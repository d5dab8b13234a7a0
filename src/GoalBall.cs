/*
 * Drives a single ball from spawn to removal. Every instance joins a shared static set, so a new
 * ball ignores collisions with the balls already in play. GiveBall in the flinger calls OnSpawn
 * and OnReset, and the flinger then launches the ball. FixedUpdate adds CurveForce on every step
 * and holds the body still while the controller is paused. Goalie hits, miss triggers and scored
 * goals call OnDie, which fades the sprite and destroys the object. The scale and fade animations
 * each keep one tracked coroutine, and their flags are read by IsInterpolating and by the death
 * sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GoalBall : AnimatedSeedling
{
  /// <summary>
  /// This set is shared by all balls. Awake reads it before adding itself, so each pair of balls
  /// gets IgnoreCollision once. OnDestroy removes the ball's entry.
  /// </summary>
  private static HashSet<GoalBall> _balls = new HashSet<GoalBall>();

  private GoalController _controller;

  /// <summary>
  /// The controller is looked up on first use. FixedUpdate reads it on every physics step, which
  /// also fills _controller for the collision and trigger handlers that read the field directly.
  /// </summary>
  private GoalController Controller
  {
    get
    {
      if(_controller == null)
      {
        _controller = GameObject.FindObjectOfType<GoalController>();
      }

      return _controller;
    }
  }

  [SerializeField]
  private ParticleSystem _sparkleParticleSystem;

  [SerializeField]
  private TrailRenderer _trailRenderer;
  public TrailRenderer TrailRenderer
  {
    get { return _trailRenderer; }
  }

  [SerializeField]
  private SpriteRenderer _spriteRenderer;

  public SpriteRenderer GetSpriteRenderer()
  {
    return _spriteRenderer;
  }

  [SerializeField]
  private Sprite _spriteGolden;

  public bool GoneThroughGoal { get; set; }

  public bool IsDead { get; set; }
  public bool GotClock { get; set; }

  public Vector3 CurveForce { get; set; }

  bool _paused = false;

  IEnumerator _scaleCoroutine;
  IEnumerator _alphaCoroutine;
  bool _interpolatingScale = false;
  bool _interpolatingAlpha = false;

  [SerializeField]
  AnimationCurve _deathCurve = new AnimationCurve();

  [SerializeField]
  float _timeBeforeFade = 2;

  [SerializeField]
  AnimationCurve _spawnCurve = new AnimationCurve();

  protected void Awake()
  {
    foreach(GoalBall ball in _balls)
    {
      Physics.IgnoreCollision(ball.GetComponent<Collider>(), GetComponent<Collider>());
    }

    _balls.Add(this);

    SetGolden(false);
  }

  // Use this for initialization
  protected override void Start()
  {
    base.Start();

    _sparkleParticleSystem.GetComponent<Renderer>().sortingOrder = 4000;
  }

  void OnDestroy()
  {
    _balls.Remove(this);
  }

  public bool IsGolden()
  {
    return _spriteRenderer.sprite == _spriteGolden;
  }

  public void SetGolden(bool inGolden)
  {
    if(inGolden)
    {
      _spriteRenderer.sprite = _spriteGolden;
      _sparkleParticleSystem.SetActive(true);
    }
    else
    {
      _sparkleParticleSystem.SetActive(false);
    }
  }

  void Pause()
  {
    // Stores the velocity, then zeroes it and turns gravity off so the ball hangs in place. The
    // _paused flag makes repeated calls on each step harmless and lets Unpause restore the stored
    // velocity once.
    if(!_paused)
    {
      _paused = true;
      _pausedVelocity = GetComponent<Rigidbody>().velocity;
      GetComponent<Rigidbody>().useGravity = false;
      GetComponent<Rigidbody>().velocity = Vector3.zero;
    }
  }

  void Unpause()
  {
    if(_paused)
    {
      _paused = false;
      GetComponent<Rigidbody>().useGravity = true;
      GetComponent<Rigidbody>().velocity = _pausedVelocity;
    }
  }

  Vector3 _pausedVelocity = Vector3.zero;

  void FixedUpdate()
  {
    if(Controller.IsPaused)
    {
      Pause();
    }
    else
    {
      Unpause();
    }

    // Applied on every step regardless of mass. The flinger sets it from the swipe's bend, and it
    // is cleared on goalie hits and on scores.
    GetComponent<Rigidbody>().AddForce(CurveForce, ForceMode.Acceleration);
  }

  public void OnDie()
  {
    IsDead = true;
    StartCoroutine(OnDie_Coroutine());
  }

  IEnumerator OnDie_Coroutine()
  {
    // The ball stays visible for _timeBeforeFade seconds and then fades along _deathCurve. The
    // loop waits until Fade_Coroutine clears _interpolatingAlpha before destroying the object.
    yield return new WaitForSeconds(_timeBeforeFade);
    Fade(_deathCurve);
    while(_interpolatingAlpha)
    {
      yield return null;
    }

    Destroy(gameObject);

  }

  public void OnSpawn()
  {
    Scale(transform, _spawnCurve);
  }

  public void OnFire()
  {
  }

  public void OnReset()
  {
    this.GetComponent<Rigidbody>().velocity = Vector3.zero;
    this.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
    transform.SetZRotation(0);

    GoneThroughGoal = false;
    GotClock = false;
  }

  IEnumerator Scale(Transform inTarget, AnimationCurve inScaleCurve)
  {
    // Stops any running scale coroutine so two never write localScale together. The flag is reset
    // here because a stopped coroutine never reaches its own reset.
    if(_scaleCoroutine != null)
    {
      StopCoroutine(_scaleCoroutine);
      _interpolatingScale = false;
    }

    _scaleCoroutine = Scale_Coroutine(inTarget, inScaleCurve);
    StartCoroutine(_scaleCoroutine);
    return _scaleCoroutine;
  }

  IEnumerator Scale_Coroutine(Transform inScaler, AnimationCurve inScaleCurve)
  {
    _interpolatingScale = true;

    Vector3 baseScale = inScaler.transform.localScale;
    float duration = inScaleCurve.GetDuration();

    Vector3 startPos = inScaler.transform.localPosition;

    // Starting one frame early makes the first pass evaluate t = 0. The ball rises from 5 units
    // below its starting local y up to that y while its scale follows the curve. With a 0.5 s
    // curve, at t = 0.25 it sits 2.5 units low.
    float t = -Time.deltaTime;
    while(t < duration)
    {
      t += Time.deltaTime;
      t = Mathf.Clamp(t, 0, duration);

      inScaler.transform.SetLocalY(startPos.y + (1.0f - t / duration) * (-5.0f));
      inScaler.localScale = baseScale * inScaleCurve.Evaluate(t);

      yield return null;
    }

    _interpolatingScale = false;
  }

  public IEnumerator Fade(AnimationCurve inFadeCurve)
  {
    if(_alphaCoroutine != null)
    {
      StopCoroutine(_alphaCoroutine);
      _interpolatingAlpha = false;
    }

    _alphaCoroutine = Fade_Coroutine(inFadeCurve);
    StartCoroutine(_alphaCoroutine);
    return _alphaCoroutine;
  }

  IEnumerator Fade_Coroutine(AnimationCurve inFadeCurve)
  {
    _interpolatingAlpha = true;

    float baseAlpha = _spriteRenderer.color.a;
    float duration = inFadeCurve.GetDuration();

    float t = -Time.deltaTime;
    while(t < duration)
    {
      t += Time.deltaTime;
      t = Mathf.Clamp(t, 0, duration);

      Color newColor = _spriteRenderer.color;
      // The alpha is the starting alpha times the curve value, so a curve that ends at 0 leaves
      // the sprite invisible. With a base alpha of 1 and a curve value of 0.3, the alpha is 0.3.
      newColor.a = baseAlpha * inFadeCurve.Evaluate(t);
      _spriteRenderer.color = newColor;

      yield return null;
    }

    _interpolatingAlpha = false;
  }

  /// <summary>
  /// Reports only the scale animation. The flinger ignores input while the spawn scale-in runs.
  /// </summary>
  public bool IsInterpolating()
  {
    return _interpolatingScale;
  }

  void OnCollisionEnter(Collision inCollision)
  {
    // Balls that have scored or are dying skip goalie and trigger handling. A goalie hit forces
    // the z velocity negative so the ball heads back away from the goal, removes the curve and
    // counts as a miss.
    if(!GoneThroughGoal && !IsDead)
    {
      var isGoalie = inCollision.transform.name.Contains("Goalie");
      if(isGoalie)
      {
        var newVelocity = GetComponent<Rigidbody>().velocity;
        newVelocity.z = -Mathf.Abs(GetComponent<Rigidbody>().velocity.z);
        GetComponent<Rigidbody>().velocity = newVelocity;
        CurveForce = Vector3.zero;

        OnDie();
        _controller.OnBallDeath(this);
        _controller.PlayMissSFX();
      }
    }

    // Runs whatever the ball's state, so a post hit plays the miss sound even after a goal.
    if(inCollision.gameObject.tag == "Goal_Post")
    {
      Debug.Log("MISS SFX!!!!!!!!!!!");
      _controller.PlayMissSFX();
    }
  }

  void OnTriggerEnter(Collider c)
  {
    if(!GoneThroughGoal && !IsDead)
    {
      // The miss and clock checks are independent, so a trigger whose name matches both does both.
      var isMiss = c.transform.name.Contains("Miss") || c.transform.name.Contains("miss");
      if(isMiss)
      {
        OnDie();
        _controller.OnBallDeath(this);
      }

      var isClock = c.transform.name.Contains("Clock") || c.transform.name.Contains("clock");
      if(isClock)
      {
        GotClock = true;
        _controller.CollectClock();
      }
    }
  }
}
