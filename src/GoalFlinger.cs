/*
 * Turns a pointer swipe that starts on the held ball into a throw. Update runs a two-state
 * machine: a press on a collider named like a ball starts recording, each held frame samples the
 * pointer in viewport space into a short history, and release fires when that history gives a
 * usable direction. FireForce builds the launch from the history. Swipe length sets the upward
 * force, and the ground point under the swipe's bend or end sets the horizontal aim, bounded by
 * two limit transforms. The swipe's bend also sets the ball's sideways curve and spin, after which
 * the ball is released so the controller can hand over another.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GoalFlinger : MonoBehaviour
{

  [SerializeField]
  AudioClip _sfxThrow;

  enum State
  {
    AwaitingFling,
    ProcessingFling,
  }

  State _state = State.AwaitingFling;

  [SerializeField]
  private GoalController _controller;

  [SerializeField]
  private Transform _maxLeft;

  [SerializeField]
  private Transform _maxRight;

  /// <summary>
  /// Unit directions from the flinger to each limit. FireForce uses only their x values to bound
  /// the aim.
  /// </summary>
  public Vector3 ToMaxLeft
  {
    get
    {
      Vector3 toMaxLeft = _maxLeft.transform.position - transform.position;
      toMaxLeft = toMaxLeft.normalized;
      return toMaxLeft;
    }
  }

  public Vector3 ToMaxRight
  {
    get
    {
      Vector3 toMaxLeft = _maxRight.transform.position - transform.position;
      toMaxLeft = toMaxLeft.normalized;
      return toMaxLeft;
    }
  }

  GoalBall _ball = null;

  public GoalBall Ball { get { return _ball; } }

  public GoalBall GetActiveFlingTarget()
  {
    return _ball;
  }

  Vector3 _debugGroundPos;

  [SerializeField]
  float _minDistanceVerticalForce = 0.1f, _maxDistanceVerticalForce = .3f;
  [SerializeField]
  float _minVerticalForce = 750, _maxVerticalForce = 1250;

  [SerializeField]
  float _curveForce = 10;

  [SerializeField]
  float _curveFactorMultiplier = 1.0f;

  public void GiveBall(GoalBall ball)
  {
    // Takes over a newly spawned ball. The trail is unparented and shortened to 0.5 s while the
    // ball is held, and its previous time is saved for Fire to restore. Gravity is off, so the
    // ball waits at the flinger.
    _ball = ball;
    _ball.TrailRenderer.transform.parent = null;
    _defaultTrailTime = _ball.TrailRenderer.time;
    _ball.TrailRenderer.time = 0.5f;

    _ball.OnSpawn();
    _ball.OnReset();

    _ball.GetComponent<Rigidbody>().useGravity = false;

    _ball.transform.position = this.transform.position;
  }

  [SerializeField]
  int _maxPositionHistory = 4;
  [SerializeField]
  float _positionHistoryEpsilon = 0.1f;

  public struct PositionRecord
  {
    public Vector2 position;
    public float time;
  }

  List<PositionRecord> _positionHistory = new List<PositionRecord>();
  public List<PositionRecord> PositionHistory { get { return _positionHistory; } }

  [SerializeField]
  float _xzForceMagnitude = 500;
  float _defaultTrailTime = 1.0f;

  void Update()
  {
    // No input is handled while paused, without a ball, or while the ball's spawn scale-in runs.
    if(_controller.IsPaused || Ball == null || Ball.IsInterpolating())
      return;

    if(_state == State.AwaitingFling)
    {
      if(Input.GetMouseButtonDown(0))
      {
        RaycastHit hitInfo;
        if(Physics.Raycast(_controller.MainCamera.ScreenPointToRay(Input.mousePosition), out hitInfo))
        {
          if(hitInfo.collider.name.Contains("Ball") || hitInfo.collider.name.Contains("ball"))
          {
            _state = State.ProcessingFling;
            _positionHistory.Clear();
          }
        }
      }
    }

    if(_state == State.ProcessingFling)
    {
      if(!Input.GetMouseButton(0))
      {
        if(CanFire())
        {
          Fire();
        }

        // The state returns to waiting even when firing is refused, so the same ball can be swiped
        // again.
        _state = State.AwaitingFling;
      }
      else
      {
        RecordFling();
      }
    }
  }

  void RecordFling()
  {
    Vector2 p = Camera.main.ScreenToViewportPoint(Input.mousePosition).ToVector2();
    // The far-off starting point means the first sample is always recorded. Later samples must
    // move at least _positionHistoryEpsilon in viewport units, where 0.1 is a tenth of the screen.
    Vector2 lastP = _positionHistory.Count > 0 ? _positionHistory[_positionHistory.Count - 1].position : new Vector2(10000, 10000);
    float diff = (p - lastP).magnitude;
    if(diff >= _positionHistoryEpsilon)
    {
      _positionHistory.Add(new PositionRecord() { position = p, time = Time.realtimeSinceStartup });

      // Dropping index 1 keeps the swipe's first point while the rest slide along. With a limit of
      // 4, [p0,p1,p2,p3] plus p4 becomes [p0,p2,p3,p4].
      if(_positionHistory.Count > _maxPositionHistory)
        _positionHistory.RemoveAt(1);
    }
  }

  bool CanFire()
  {
    return !Mathf.Approximately(GetPositionHistorySum().sqrMagnitude, 0) &&
        !Mathf.Approximately(GetPositionHistoryDirection().sqrMagnitude, 0);
  }

  Vector3 GetPositionHistorySum()
  {
    // Adds each step between samples, ignoring downward motion. Samples (0.5,0.1), (0.5,0.3) and
    // (0.6,0.25) give steps (0,0.2) and (0.1,0), for a sum of (0.1,0.2).
    Vector2 sum = Vector2.zero;
    for(int i = 0; i < _positionHistory.Count - 1; i++)
    {
      PositionRecord r1 = _positionHistory.ElementAt(i);
      PositionRecord r2 = _positionHistory.ElementAt(i + 1);

      Vector2 v = (r2.position - r1.position);
      v.y = Mathf.Max(0, v.y);

      sum += v;
    }

    return (Vector3)sum;
  }

  Vector3 GetPositionHistoryDirection()
  {
    Vector3 sum = GetPositionHistorySum();

    Vector3 direction = sum / _positionHistory.Count;
    direction.Normalize();
    // Screen up becomes world forward: the normalized y is moved into z and then cleared.
    direction.z = Mathf.Max(0, direction.y);
    direction.y = 0;

    return direction;
  }

  Vector3 GetPositionHistoryGroundDirection(bool useInflectionIndex)
  {
    // Walks back from the bend, or from the last sample, until a camera ray through a sample hits
    // something. It then aims from the ball to that point on the horizontal plane. An index of -1
    // skips the loop and returns zero, which FireForce treats as no aim.
    int iPos = useInflectionIndex ? GetPositionHistoryInflectionIndex() : _positionHistory.Count - 1;

    RaycastHit info;
    for(int i = iPos; i >= 0; i--)
    {
      bool didHit = Physics.Raycast(_controller.MainCamera.ViewportPointToRay(_positionHistory[i].position), out info);

      if(didHit)
      {
        _debugGroundPos = info.point;
        Vector3 direction = info.point - Ball.transform.position;
        direction.Normalize();
        direction.y = 0;

        return direction;
      }
    }

    return Vector3.zero;
  }

  int GetPositionHistoryInflectionIndex()
  {
    // Picks the interior sample with the lowest inflection value. Starting at 2, the largest
    // possible value, means a perfectly straight swipe or one with fewer than three samples
    // returns -1.
    float minValue = 2;
    int minIndex = -1;

    for(int i = 1; i < _positionHistory.Count - 1; i++)
    {
      float value = GetInflectionValueForIndex(i);
      if(value < minValue)
      {
        minValue = value;
        minIndex = i;
      }
    }

    return minIndex;
  }

  float GetInflectionValueForIndex(int i)
  {
    // Scores how close sample i lies to the straight line from the first sample to the last. The
    // values d and e are the cosines of the angles at each end, cubed and clamped, so a point on
    // the line scores 2. For a start of (0,0), an end of (0,1) and i at (0.5,0.5), both cosines
    // are 0.707, which cube to 0.354, giving a value of 0.707.
    Vector2 a = (_positionHistory[i].position - _positionHistory[0].position);
    Vector2 b = (_positionHistory[i].position - _positionHistory[_positionHistory.Count - 1].position);
    Vector2 c = (_positionHistory[_positionHistory.Count - 1].position - _positionHistory[0].position);

    float d = Vector2.Dot(a.normalized, c.normalized);
    float e = Vector2.Dot(b.normalized, -c.normalized);

    d = d * d * d;
    e = e * e * e;

    float val = Mathf.Clamp01(d) + Mathf.Clamp01(e);

    return val;
  }

  float GetCurveFactor()
  {
    int index = GetPositionHistoryInflectionIndex();
    if(index < 0)
    {
      return 0;
    }

    float factor = GetInflectionValueForIndex(index);
    // Straighter swipes give smaller factors. The example above gives 2 - 0.707 = 1.293 times the
    // multiplier, negated when the swipe ends left of the bend.
    factor = (2.0f - factor) * _curveFactorMultiplier;

    Vector2 inflection = _positionHistory[index].position;
    PositionRecord last = _positionHistory[_positionHistory.Count - 1];
    if(last.position.x < inflection.x)
    {
      factor *= -1;
    }

    return factor;
  }

  Vector3 FireForce()
  {
    Vector3 sum = GetPositionHistorySum();
    Vector3 direction = GetPositionHistoryGroundDirection(true);

    // A backward or missing aim from the bend falls back to the swipe end.
    if(direction.z <= 0)
    {
      direction = GetPositionHistoryGroundDirection(false);
    }

    // Swipe length maps linearly onto the vertical force. With the defaults, a length of 0.2 is
    // halfway between 0.1 and 0.3, which gives 1000, halfway between 750 and 1250. Shorter or
    // longer lengths clamp to the ends.
    float percentage = (sum.magnitude - _minDistanceVerticalForce) / (_maxDistanceVerticalForce - _minDistanceVerticalForce);

    percentage = Mathf.Clamp01(percentage);
    float verticalForce = _minVerticalForce + percentage * (_maxVerticalForce - _minVerticalForce);

    // Aim beyond a limit is moved into forward push. An x of 0.8 against a right limit of 0.5
    // becomes 0.5, and z is raised by 0.3.
    float clampedX = Mathf.Clamp(direction.x, ToMaxLeft.x, ToMaxRight.x);
    float overshootX = direction.x - clampedX;
    direction.z += Mathf.Abs(overshootX);
    direction.x = clampedX;

    Vector3 force = new Vector3(
          direction.x * _xzForceMagnitude,
          verticalForce,
          direction.z * _xzForceMagnitude);

    Debug.Log("Distance = " + sum.magnitude + ", percent = " + percentage + ", force = " + force);

    return force;
  }

  void Fire()
  {
    // Records the release position before the force is computed.
    RecordFling();
    Vector3 force = FireForce();

    Debug.Log("Firing with force " + force + " (" + force.magnitude + ")", this);

    // A throw without forward push is dropped, and the ball stays with the flinger.
    if(force.z <= 0)
    {
      return;
    }

    _ball.GetComponent<Rigidbody>().useGravity = true;
    _ball.GetComponent<Rigidbody>().AddForce(force);

    // CurveForce keeps pulling sideways in GoalBall.FixedUpdate, and the spin takes the opposite
    // sign. A factor of -1.293 with a _curveForce of 10 gives an x acceleration of -12.93 and a z
    // torque of 64.65.
    float curveFactor = GetCurveFactor();
    _ball.CurveForce = Vector3.right * curveFactor * _curveForce;
    float rotationDir = -50.0f * curveFactor;
    Vector3 rotationForce = new Vector3(0, 0, rotationDir);
    _ball.GetComponent<Rigidbody>().AddTorque(rotationForce);

    // The trail goes back on the ball at its default offset with its saved length. Clearing _ball
    // lets the controller spawn the next ball.
    _ball.TrailRenderer.transform.ParentTo(_ball);
    _ball.TrailRenderer.transform.DefaultLocalPR();

    _ball.TrailRenderer.time = _defaultTrailTime;
    _ball.OnFire();
    _ball = null;

    _controller.PlaySound(_sfxThrow, 1.0f);
  }

  void OnDrawGizmos()
  {
    // Draws the last ground hit and the samples at their viewport coordinates, with the bend
    // sample in red.
    Gizmos.DrawSphere(_debugGroundPos, .3f);

    int index = GetPositionHistoryInflectionIndex();
    for(int i = 0; i < _positionHistory.Count; i++)
    {
      Color color = Color.white;
      if(i == index)
      {
        color = Color.red;
      }

      Gizmos.color = color;
      Gizmos.DrawWireSphere(_positionHistory[i].position, .1f);
    }
  }
}
