/*
 * A watering minigame seedling that counts rain particle hits until it is watered enough or
 * overwatered. On Start it scales in, picks how many drops it needs and creates a fill indicator
 * under the WaterController's minigame UI; each particle collision then adds drops and updates
 * that indicator. Every frame the indicator is placed over the seedling by converting its position
 * through the main camera's viewport into the UI camera's world space. MoveToX slides it sideways
 * with random hops, while Shrivel and LeaveAndBeHappy move it away and then destroy both the
 * indicator and the seedling. Controller must be assigned before Start and Update run, since both
 * read from it.
 */
using UnityEngine;
using System.Collections;

public class SeedlingWater : SeedlingBase
{
    [SerializeField]
    private WaterFillIndicatorUI    _waterFillUIPrefab                  = null;
    private WaterFillIndicatorUI    _waterFillUI                        = null;
    /// <summary>
    /// Must be set by the spawner before Start; Start and Update dereference it without a check.
    /// </summary>
    public WaterController          Controller                          { get; set; }

    private Collider                _collider                           = null;

    [SerializeField]
    private Vector3                 _widgetOffsetInViewportCoordinates  = new Vector3(0, -150, 0);
    [SerializeField]
    private AnimationCurve          _shrivelCurve                       = new AnimationCurve();
    [SerializeField]
    private AnimationCurve          _scaleUpCurve                       = new AnimationCurve();
    [SerializeField]
    private AnimationCurve          _bounceCurve                        = new AnimationCurve();

    [SerializeField]
    private int                     _dropsNeededMin                     = 10;
    [SerializeField]
    private int                     _dropsNeededMax                     = 100;
    /// <summary>
    /// Chosen in Start; the integer Random.Range excludes its maximum, so the defaults give 10 to
    /// 99 drops.
    /// </summary>
    private int                     _dropsNeeded                        = 10;
    [Range(0f, 1f)]
    [SerializeField]
    private float                   _wateredEnoughPct                   = 0.8f;

    /// <summary>
    /// Grows by the number of collision events reported for each particle hit and is never reset
    /// here.
    /// </summary>
    private int                     _dropsCollected                     = 0;
    public  bool                    IsFancy                             { get; set;}

    private float                   _targetXPos                         = 0f;

    private float                   baseSpeed                           = 4f;

    [SerializeField]
    private float                   _timeToConsiderWateringSuccessful   = 1f;
    /// <summary>
    /// Starts at -1, so a seedling that was never watered already counts as having waited.
    /// </summary>
    private float                   _timeOfLastWatering                 = -1f;

    private Coroutine               _bounceCoroutine                    = null;

    protected override void Awake()
    {
        base.Awake();
        _collider = GetComponent<Collider>();
    }

    /// <summary>
    /// Reused buffer for collision events; it only grows, to the size the particle system reports
    /// as safe.
    /// </summary>
    ParticleCollisionEvent[] collisionEvents = new ParticleCollisionEvent[16];
    protected override void Start()
    {
        base.Start();

        // From the womb to the tomb :D Oh god this keeps being relevant
        AppearToFullSize();

        // Could be weird if this has a limited set of values
        _targetXPos = transform.GetX();

        _dropsNeeded = Random.Range(_dropsNeededMin, _dropsNeededMax);

        // Instantiate widget
        _waterFillUI = Utilities.Instantiate(_waterFillUIPrefab, Controller.MinigameUIController);
        _waterFillUI.DefaultLocals();
        _waterFillUI.transform.localScale = _waterFillUIPrefab.transform.localScale;
        _waterFillUI.SetFillPct(0);
        _waterFillUI.ShowIcons(false, false);
        Controller.MinigameUIController.gameObject.GetComponent<UIPanel>().Refresh();
    }

    public void SetFancy() { IsFancy = true; }

    /// <summary>
    /// With _dropsNeeded 10, 8 drops give 0.8; values past 1 mean overwatered.
    /// </summary>
    public float GetWateredPct()
    {
        return (float)_dropsCollected / (float)_dropsNeeded;
    }

    public bool WateredPerfectly
    {
        // With 10 drops needed and the default 0.8: 8 drops gives 0.8 and fails, 9 gives 0.9 and
        // passes, 11 gives 1.1 and counts as overwatered.
        get { return GetWateredPct() > _wateredEnoughPct && GetWateredPct() <= 1f; }
    }

    public bool WateredPerfectlyAndDoneWaiting
    {
        get
        {
            // Also needs more than _timeToConsiderWateringSuccessful seconds since the last hit,
            // so a seedling still under the rain is not yet counted as done.
            return WateredPerfectly && Time.timeSinceLevelLoad - _timeOfLastWatering > _timeToConsiderWateringSuccessful;
        }
    }

    public bool OverWatered
    {
        get { return GetWateredPct() > 1f; }
    }

    void OnParticleCollision(GameObject other)
    {
        ParticleSystem particle = other.GetComponent<ParticleSystem>();

        int safeLength = particle.GetSafeCollisionEventSize();
        // Growing the buffer before the call lets all events fit, so every drop hit is counted.
        if (collisionEvents.Length < safeLength)
        {
            collisionEvents = new ParticleCollisionEvent[safeLength];
        }

        int numCollisionEvents = particle.GetCollisionEvents(gameObject, collisionEvents);

        _dropsCollected += numCollisionEvents;

        // The happy animation is only triggered when it is not already playing, so repeated hits
        // do not restart it.
        if (!OverWatered && !IsPlaying(SeedlingAnimation.Happy))
        {
            PlayAnimation(SeedlingAnimation.Happy);
        }

        _waterFillUI.SetFillPct(GetWateredPct());
        _waterFillUI.ShowIcons(WateredPerfectly, OverWatered);

        // Each hit restarts the waiting period checked by WateredPerfectlyAndDoneWaiting.
        _timeOfLastWatering = Time.timeSinceLevelLoad;
    }

    public void MoveToX(float x)
    {
        // Calling again with the same target does nothing, so the running bounce is not restarted.
        if (_targetXPos == x)
            return;

        _targetXPos = x;

        Vector3 newPos = transform.position;
        newPos.x = _targetXPos;

        InterpolateToPositionWithSpeed(InterpolationTarget.Seedling, newPos, baseSpeed);

        if (_bounceCoroutine != null)
            StopCoroutine(_bounceCoroutine);
        // Any earlier bounce is stopped first so that two coroutines never write the sprite height
        // at once.
        _bounceCoroutine = StartCoroutine(BounceCoroutine());
    }

    protected override void Update()
    {
        base.Update();

        // Position the water widget at the 3d position
        Vector3 vpTarget = Controller.MainCamera.WorldToViewportPoint(transform.position);
        vpTarget += _widgetOffsetInViewportCoordinates;
        Vector3 wpTarget = Controller.UICameraUnityCamera.ViewportToWorldPoint(vpTarget);
        if (_waterFillUI)
        {
            _waterFillUI.transform.position = wpTarget;
        }

        // Enable the collider once we stop moving
        if (!IsInterpolatingPosition() && !_collider.enabled)
        {
            _collider.enabled = true;
        }
    }

    public void Shrivel()
    {
        StartCoroutine(Shrivel_Coroutine());
    }

    IEnumerator Shrivel_Coroutine()
    {
        PlayAnimation(SeedlingAnimation.Sad);
        yield return StartCoroutine(Fall_Coroutine());
    }

    IEnumerator Fall_Coroutine()
    {
        Debug.Log("Fall_Coroutine");
        // Moves ten units straight down at baseSpeed, then removes the indicator and the seedling
        // and broadcasts Refresh for the UI.
        InterpolateToPositionWithSpeed(InterpolationTarget.Seedling, transform.position - Vector3.up * 10, baseSpeed);
        while (IsInterpolatingPosition())
        {
            yield return null;
        }
        Destroy(_waterFillUI.gameObject);
        NGUITools.Broadcast("Refresh");
        Destroy(gameObject);
    }

    public void AppearToFullSize()
    {
        Scale(InterpolationTarget.Sprite, _scaleUpCurve);
    }

    
    public void LeaveAndBeHappy()
    {
        PlayAnimation(SeedlingAnimation.Happy);
        StartCoroutine(Leave_Coroutine());
    }
    IEnumerator Leave_Coroutine()
    {
        Debug.Log("Leave_Coroutine");
        // Like the fall, but moves ten units to the left before cleaning up.
        InterpolateToPositionWithSpeed(InterpolationTarget.Seedling, transform.position - Vector3.right * 10, baseSpeed);
        while (IsInterpolatingPosition())
        {
            yield return null;
        }
        Destroy(_waterFillUI.gameObject);
        NGUITools.Broadcast("Refresh");
        Destroy(gameObject);
    }

    /// <summary>
    /// Hops continue while the seedling moves and stop once it is overwatered. Each hop draws a
    /// factor from 0.5 to 1.5 that scales both height and playback speed, so a factor of 1.5 makes
    /// a hop one and a half times taller that ends in two thirds of the curve's duration. The
    /// sprite is set back to height 0 between hops.
    /// </summary>
    IEnumerator BounceCoroutine()
    {
        while (IsInterpolatingPosition() && !OverWatered)
        {
            float randomHeightFactor = Random.Range(0.5f, 1.5f);
            float t = 0;

            while (t < _bounceCurve.GetDuration())
            {
                spriteTransform.SetLocalY(_bounceCurve.Evaluate(t) * randomHeightFactor);
                yield return null;
                t += Time.deltaTime * randomHeightFactor;
            }

            spriteTransform.SetLocalY(0);

            yield return null;
        }
    }
}
