/*
 * Models a tree that burns as a stack of fire records, each tied to one sprite from a fixed pool.
 * AddFire activates an idle sprite and pushes a record whose timer grows every LateUpdate while
 * time remains; a full timer adds another fire. In a frame where water particles hit the tree,
 * only the newest record shrinks instead, and putting out the last fire calls the FireController
 * for time, coins, score and sound when time remains. While burning, a coroutine asks the
 * controller to spread fire at random intervals. The water flag lives for one frame: collisions
 * set it and LateUpdate clears it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FieryTree : MonoBehaviour {
  private FireController _controller;
  [SerializeField] private Collider _collider;
  [SerializeField] private SpriteRenderer _spriteTree;
  [SerializeField] private Sprite _spriteHappy;
  [SerializeField] private Sprite _spriteScared;
  [SerializeField] private AudioClip _putOutClip;
  [SerializeField] private Vector2 _periodSpread = new Vector2(10f, 20f);
  [SerializeField] private float _minScaleFactor = 0.33f;
  [SerializeField] private float _minAlphaFactor = 0.33f;
  [SerializeField] private float _fireGrowFactor = 1f;
  [SerializeField] private float _fireShrinkFactor = 1f;
  [SerializeField] private Vector2 _timeSalt = new Vector2(0.8f, 1.2f);
  [SerializeField] private SpriteRenderer[] _fireVFX;
  [SerializeField] private float _defaultExtinguishValue;
  /// <summary>
  /// Indexed by how many fires are already burning: the nth new fire uses entry n times a random
  /// salt, and fires past the table use the default value unsalted.
  /// </summary>
  [SerializeField] private float[] _fireCountToExtinguishValue;

  private List<FireRecord> _activeFires = new List<FireRecord>();
  private Vector3 _startScaleFireVFX;
  private bool _collectedWaterThisFrame;

  /// <summary>
  /// Looked up once on first use and cached afterwards.
  /// </summary>
  private FireController controller {
    get {
      if (!_controller) _controller = FindObjectOfType<FireController>();
      return _controller;
    }
  }

  public SpriteRenderer SpriteTree => _spriteTree;
  public bool IsOnFire => _activeFires.Count > 0;

  private void Awake() {
    // The first sprite's scale becomes the base scale for every fire sprite, which LateUpdate then
    // shrinks from.
    _startScaleFireVFX = _fireVFX.Length > 0 ? _fireVFX[0].transform.localScale : Vector3.one;
  }

  public void ResetForSpawn() {
    _spriteTree.sprite = _spriteHappy;

    _collectedWaterThisFrame = false;

    foreach (var vfx in _fireVFX) {
      if (vfx) Utilities.SetActive(vfx, false);
    }

    _activeFires.Clear();

    StartFireSpreading();
  }

  public void AddFire() {
    // The pool size caps how many fires can burn at once.
    if (_activeFires.Count >= _fireVFX.Length) return;

    SpriteRenderer fireVFX = _fireVFX.Where(vfx => !vfx.gameObject.activeInHierarchy).FirstOrDefault();

    if (!fireVFX) return;

    _collider.enabled = true;

    _spriteTree.sprite = _spriteScared;

    FireRecord record = new FireRecord();

    record.spriteRenderer = fireVFX;

    Utilities.SetActive(record.spriteRenderer, true);
    record.spriteRenderer.transform.localScale = _startScaleFireVFX;

    Animator animator = record.spriteRenderer.GetComponent<Animator>();

    // A random start phase keeps several flames from animating in step.
    animator.Play("FireSpriteAnimation", -1, Random.Range(0f, 1f));

    int count = _activeFires.Count;

    // With a table of [4, 6] and salt (0.8, 1.2), a second fire (count 1) gets a full time between
    // 4.8 and 7.2.
    record.timeStart =
        count < _fireCountToExtinguishValue.Length ?
        _fireCountToExtinguishValue[count] * Random.Range(_timeSalt.x, _timeSalt.y) :
        _defaultExtinguishValue;

    // Each new fire starts half grown.
    record.timeToExtinguish = record.timeStart / 2f;

    _activeFires.Add(record);
  }

  public void StopFireSpreading() {
    StopCoroutine("FireSpread_Coroutine");
  }

  public void StartFireSpreading() {
    // Stopping first means repeated calls never run two coroutines.
    StopFireSpreading();

    if (controller.IsResetting || controller.IsExiting) return;

    StartCoroutine("FireSpread_Coroutine");
  }

  IEnumerator FireSpread_Coroutine() {
    while (true) {
      while (!IsOnFire) yield return null;

      yield return new WaitForSeconds(Random.Range(_periodSpread.x, _periodSpread.y));

      // The fire may have been put out during the wait.
      if (IsOnFire) controller.AttemptFireSpread(this);
    }
  }

  private void LateUpdate() {
    if (IsOnFire) {
      // Only the newest fire reacts, so fires are put out in reverse order of arrival.
      FireRecord record = _activeFires.Last();

      if (_collectedWaterThisFrame) {
        // Once the timer reaches zero, water puts fires out eight times faster.
        float END_GAME_PUTOUT_FACTOR = controller.GetTime() <= 0 ? 8f : 1f;
        record.timeToExtinguish -= Time.deltaTime * _fireShrinkFactor * END_GAME_PUTOUT_FACTOR;

        record.timeToExtinguish = Mathf.Clamp(record.timeToExtinguish, 0f, record.timeStart);

        if (record.timeToExtinguish <= 0f) {
          _activeFires.RemoveAt(_activeFires.Count - 1);

          Utilities.SetActive(record.spriteRenderer, false);

          if (!IsOnFire) {
            if (controller.GetTime() > 0) {
              controller.AddTimer(5f);
              controller.IncrementCoins(2, transform.position);
              controller.PlayCoinSFX();
              controller.IncrementScore(2);
              controller.PlaySound(_putOutClip, 1f);
            }

            _collider.enabled = false;
            _spriteTree.sprite = _spriteHappy;
          }
        }
      } else if (controller.GetTime() > 0) {
        record.timeToExtinguish += Time.deltaTime * _fireGrowFactor;
        record.timeToExtinguish = Mathf.Clamp(record.timeToExtinguish, 0f, record.timeStart);

        // The full record stays clamped at its maximum while another fire is added on top.
        if (record.timeToExtinguish >= record.timeStart) AddFire();
      }

      // For example, 3 of 6 seconds gives t = 0.5, which then sets both scale and alpha.
      float t = record.timeToExtinguish / record.timeStart;
      float scaleLerp = UtilitiesMath.Map(t, 0f, 1f, _minScaleFactor, 1f, true);
      float alphaLerp = UtilitiesMath.Map(t, 0f, 1f, _minAlphaFactor, 1f, true);

      record.spriteRenderer.transform.localScale = scaleLerp * _startScaleFireVFX;

      var color = record.spriteRenderer.color;
      color.a = alphaLerp;

      record.spriteRenderer.color = color;
    }

    // Water must hit again in the next frame to keep shrinking the fire.
    if (_collectedWaterThisFrame) _collectedWaterThisFrame = false;
  }

  public Vector3 GetRandomFirePosition() {
    if (_activeFires.Count > 0) return Utilities.RandomElement(_activeFires).spriteRenderer.transform.position;

    return transform.position;
  }

  void OnParticleCollision(GameObject inOther) {
    _collectedWaterThisFrame = true;

    // Every hit restarts the spreading coroutine, so its random wait begins again.
    StartFireSpreading();
  }

  [System.Serializable]
  private class FireRecord {
    public float timeStart;
    public float timeToExtinguish;
    public SpriteRenderer spriteRenderer;
  }
}
