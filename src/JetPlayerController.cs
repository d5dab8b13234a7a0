/*
 * Drives the jet player. A touch that begins sets an upward velocity, and once any touch has
 * happened, FixedUpdate applies gravity, moves by the velocity and tilts the body according to
 * vertical speed. Trigger contacts decide the outcome. An object with a JetPickup reports its
 * amounts to the controller and plays a happy animation. Anything else marks the player dead,
 * stops scrolling, spins the body and plays a sad animation.
 */
using UnityEngine;
using System.Collections;

public class JetPlayerController : MonoBehaviour {

    public float tapForce;
    public float gravity;

    public Vector2 rotatationMinMax;
    public Vector2 rotationMinMaxSpeed;

    public JetController manager;

    public Animation anims;
    public ColorizeSeedling colors;

	public AudioSource jet;

    /// <summary>
    /// Once set, Update stops reading input and later triggers are ignored.
    /// </summary>
    private bool _isDead;
    private bool _paused;

    private Vector2 _velocity = Vector2.zero;
    private Vector2 _oldVel;

    private bool _animPlayed;

    /// <summary>
    /// Gravity and movement stay off until the first touch, so the player hovers at its start
    /// position.
    /// </summary>
    bool hasTapped;

    void Start()
    {
        hasTapped = false;

		StartCoroutine( PlayAnimInAFrame() );
    }

	IEnumerator PlayAnimInAFrame()
	{
		yield return new WaitForEndOfFrame();

		anims.Play("setup");
	}

    void Update()
    {
        if(_paused || _isDead)
        {
            return;
        }

        if(Input.touchCount > 0)
        {
            hasTapped = true;

            foreach(Touch t in Input.touches)
            {
                if(t.phase == TouchPhase.Began)
                {
					jet.Play();

                    // Velocity is replaced rather than added, so each tap gives the same lift
                    // regardless of how fast the player was falling.
                    _velocity = Vector2.up * tapForce;

                    break;
                }
            }
        }

        // After a happy animation finishes, returns to the setup animation.
        if(!_isDead && !anims.isPlaying && _animPlayed)
        {
            _animPlayed = false;
            anims.Play("setup");
        }
    }

    void FixedUpdate()
    {
        if(_paused || !hasTapped)
        {
            return;
        }

        _velocity -= Vector2.up * gravity * Time.fixedDeltaTime;

        // Velocity is added once per fixed step without time scaling, so tapForce is a distance
        // per step.
        transform.position += new Vector3(_velocity.x, _velocity.y, 0.0f);

        // Maps vertical speed into 0..1 across rotationMinMaxSpeed. For a range of −0.1 to 0.1,
        // speed 0 gives 0.5, halfway between the two tilt angles.
        float rotation = Mathf.Clamp01( (_velocity.y - rotationMinMaxSpeed.x) / (rotationMinMaxSpeed.y - rotationMinMaxSpeed.x) );
        transform.eulerAngles = Vector3.forward * Mathf.Lerp(rotatationMinMax.x, rotatationMinMax.y, rotation);
    }

    void OnTriggerEnter2D(Collider2D c)
    {
        if(_isDead)
        {
            return;
        }

        if(c.gameObject.GetComponent<JetPickup>() == null)
        {
            StartCoroutine( manager.pManager.TakeScreenshot() );
            // Setting hasTapped keeps FixedUpdate moving the body after a crash even if the player
            // never tapped.
            hasTapped = true;
            _isDead = true;
            manager.StopScrolling();

            GetComponent<Rigidbody2D>().AddTorque(Random.Range(-1.0f, 1.0f), ForceMode2D.Impulse);

            anims.Play("sad");
        }
        else
        {
            JetPickup j = c.gameObject.GetComponent<JetPickup>();

            manager.Pickup(j.scoreDelta, j.coinDelta, j.timeDelta);

            anims.Play( Random.Range(0, 10) > 5 ? "happy1" : "happy2");

            // Crossing points stay in place and raise the scroll speed. Other pickups are
            // destroyed on contact.
            if(c.gameObject.GetComponent<JetCrossPoint>() == null)
            {
                Destroy(c.gameObject);
            }
            else
            {
                manager.CrossPoint();
            }

            _animPlayed = true;
        }
    }

    public bool IsAlive()
    {
        return !_isDead;
    }

    void Pause()
    {
        _paused = true;
        // The velocity is saved and zeroed so FixedUpdate adds nothing while paused; UnPause
        // restores it.
        _oldVel = _velocity;
        _velocity = Vector2.zero;
    }
    
    void UnPause()
    {
        _paused = false;
        _velocity = _oldVel;
    }
}
