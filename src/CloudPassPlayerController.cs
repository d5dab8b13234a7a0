/*
 * Moves the player vertically with its own velocity: a touch pushes up and gravity pulls down
 * otherwise, with height clamped between minY and maxY and the sprite tilted by speed. Trigger
 * contacts either pass a JetPickup's values to the controller or kill the player. Death stops
 * scrolling and lets the body fall below minY.
 */
using UnityEngine;
using System.Collections;

public class CloudPassPlayerController : MonoBehaviour {
    public float tapForce;
    public float gravity;
    public float maxY;
    public float minY;
    public bool doRotation = true;

    public CloudPassController manager;
    public AudioSource flapSound;
    public Animation anims;
    public ColorizeSeedling color;

    private Vector2 _velocity = Vector2.zero;
    public Vector2 rotationMinMax;
    public Vector2 rotationMinMaxSpeed;

    private bool _isDead;
    private bool _paused;
    private Vector2 _oldVel;
    private bool _animPlayed;

    void Start() {
        color.SetBee();
        StartCoroutine(PlayAnimInAFrame());
    }

    private IEnumerator PlayAnimInAFrame() {
        yield return new WaitForEndOfFrame();
        anims.Play("setup");
    }

    public void Update () {
        if (_paused) {
            return;
        }

        if (!flapSound.isPlaying) {
            flapSound.Play();
        }

        // The sound is started every frame above, so once dead it is stopped again in the same
        // frame.
        if (flapSound.isPlaying && _isDead) {
            flapSound.Stop();
        }

        if (transform.position.y <= minY && !_isDead) {
            flapSound.Stop();
            transform.position = new Vector3(transform.position.x, minY, 0f);
        }
        else if (transform.position.y >= maxY) {
            transform.position = new Vector3(transform.position.x, maxY, 0f);
        }

        // When a happy animation finishes, _animPlayed returns the player to the setup animation.
        if (!_isDead && !anims.isPlaying && _animPlayed) {
            anims.Play("setup");
            _animPlayed = false;
        }
    }

    public void FixedUpdate() {
        if (_paused) {
            return;
        }

        if (transform.position.y >= maxY) {
            _velocity = Vector2.zero;
        }

        // user press
        if (Input.touchCount > 0 && !_isDead) {
            // Velocity is in units per physics step: it grows by force times step time, and the
            // position moves by the whole velocity each step.
            _velocity += Vector2.up * tapForce * Time.fixedDeltaTime;
        }
        else {
            _velocity += Vector2.up * -1 * gravity * Time.fixedDeltaTime;

            if (transform.position.y <= minY && !_isDead) {
                _velocity = Vector2.zero;
            }
        }

        // Maps vertical speed onto the tilt range; e.g. speeds -0.2 to 0.2 with velocity 0 give
        // pct 0.5, halfway between the two angles.
        float pct = Mathf.Clamp01((_velocity.y - rotationMinMaxSpeed.x) / (rotationMinMaxSpeed.y - rotationMinMaxSpeed.x));
        if (doRotation) {
            transform.eulerAngles = Vector3.forward * Mathf.Lerp(rotationMinMax.x, rotationMinMax.y, pct);
        }
        transform.position += new Vector3(0, _velocity.y, 0f);
    }

    void OnTriggerEnter2D(Collider2D c) {
        if (_isDead) {
            return;
        }
        // Any trigger without a JetPickup is fatal, and later contacts are ignored once dead.
        if (c.gameObject.GetComponent<JetPickup>() == null) {
            StartCoroutine(manager.pManager.TakeScreenshot());

            _isDead = true;
            manager.StopScrolling();
            GetComponent<Rigidbody2D>().AddTorque(UnityEngine.Random.Range(-30f, 30f), ForceMode2D.Impulse);
            anims.Play("sad");
        }
        else {
            JetPickup pk = c.gameObject.GetComponent<JetPickup>();
            manager.Pickup(pk.scoreDelta, pk.coinDelta, pk.timeDelta, pk.coinPartDelta);
            Destroy(c.gameObject);
            // The integer range is 0 to 9, so 6 to 9 pick happy1, four times in ten.
            anims.Play(UnityEngine.Random.Range(0, 10) > 5 ? "happy1" : "happy2");
            _animPlayed = true;
        }
    }

    void OnDestroy() {
        flapSound.Stop();
    }

    public bool IsAlive() {
        return !_isDead;
    }

    private void Pause() {
        _paused = true;
        // The velocity is stored so UnPause can resume the motion.
        _oldVel = _velocity;
        _velocity = Vector2.zero;
        flapSound.Stop();
    }

    private void UnPause() {
        _paused = false;
        _velocity = _oldVel;
    }
}
