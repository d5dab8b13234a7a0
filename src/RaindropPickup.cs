/*
 * Moves a falling pickup straight down in world space at fallSpeed, optionally spinning it at a
 * rate picked once in Start, and destroys it below minY. An optional prefab is spawned as a child
 * turned 180 degrees. If that child has an Animation, it plays "walk" while unpaused and is
 * stopped while paused.
 */
using UnityEngine;

public class RainDropPickup : MonoBehaviour {

    public float timeDelta;
    public int coinDelta;
    public int scoreDelta;

    public float fallSpeed;

    public float minY;

    public GameObject prefab;

    public bool doRotation;
    public float maxRotation;
    private float _myRotation;

    public bool doWiggleMovement;
    public float maxWiggle;
    public float wiggleTime;

    private bool _paused;

    private float _startTime;

    private Animation _myAnimation;

    void Start()
    {
        _startTime = Time.timeSinceLevelLoad;

        if(doRotation)
        {
            _myRotation = Random.Range(-maxRotation, maxRotation);
        }

		if (prefab != null)
		{
			GameObject snail = Instantiate(prefab);
			snail.transform.parent = transform;
			snail.transform.localPosition = Vector3.zero;
			snail.transform.localEulerAngles = Vector3.forward * 180.0f;

			if (snail.GetComponent<Animation>() != null)
			{
				_myAnimation = snail.GetComponent<Animation>();
			}
		}
    }

    void Update()
    {
        if(_paused)
        {
            // Velocity is zeroed every paused frame so the physics body cannot drift either.
            GetComponent<Rigidbody2D>().velocity = Vector2.zero;

			if (_myAnimation != null && _myAnimation.isPlaying)
			{
				_myAnimation.Stop();
			}
            
            return;
        }

		if (_myAnimation != null && !_myAnimation.isPlaying)
		{
			_myAnimation.Play("walk");
		}



        transform.Translate(new Vector3(0, 1, 0 ) * -fallSpeed * Time.deltaTime, Space.World);        


        // A rate of exactly 0, which is also the result when doRotation is off, skips rotation.
        if(_myRotation != 0.0f)
        {
            transform.Rotate(0,0, _myRotation * Time.deltaTime, Space.World);
        }

        if(transform.position.y < minY)
        {
            Destroy(gameObject);
        }

    }

    void Pause()
    {
        _paused = true;
    }
    
    void UnPause()
    {
        _paused = false;
    }
}
