/*
 * Moves the raindrop catcher sideways to follow one tracked finger and absorbs falling pickups
 * that hit it from above. Update locks onto the first touch that begins and follows it until it
 * ends, is cancelled or disappears, then waits for a new touch. The x position is clamped to
 * ±maxX. Each catch is reported to the manager, which must be set through SetManager before any
 * collision, and the drop is then pulled in, shrunk and destroyed.
 */
using UnityEngine;
using UnityEngine.iOS;
using System.Collections;

public class RainDropCharacterController : MonoBehaviour {
	public float timeToAbsorb = 0.5f;

	/// <summary>
	/// −1 means no finger is being tracked.
	/// </summary>
	private int _touchId = -1;

	private RainDropController _manager;

    public float speed;

    public float maxX;
    public float maxXPadding;

    public ParticleSystem splashAnim;

    private bool _paused;

	void Start()
	{
		_touchId = -1;
	}

    public void SetManager(RainDropController controller)
    {
        _manager = controller;
    }

    void Update()
    {
        if(_paused)
        {
            return;
        }

        if (_touchId == -1)
		{
			if (Input.touchCount > 0)
			{
				foreach (Touch t in Input.touches)
				{
					if (t.phase == TouchPhase.Began)
					{
						_touchId = t.fingerId;
						break;
					}
				}
				
			}
		}
		else
		{
			Touch t = new Touch();
			bool found = false;
			foreach (Touch ft in Input.touches)
			{
				if (ft.fingerId == _touchId)
				{
					t = ft;
					found = true;
					break;
				}
			}
			
			if (!found || t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
			{
				_touchId = -1;
			}
			else
			{
				Ray ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
				
				// Moves along the ray by the camera's distance from z 0, and only x is then
				// applied to the character.
				Vector3 hitPos = ray.GetPoint(-1.0f * Camera.main.transform.position.z);
				transform.localPosition = new Vector3(hitPos.x, transform.localPosition.y, 0);
			}
		}

        if(Mathf.Abs( transform.position.x ) > maxX)
        {
            // Example: with maxX 3, an x of −4.2 becomes −3.
            transform.position = new Vector3( maxX * ( transform.position.x > 0 ? 1.0f : -1.0f), transform.position.y, transform.position.z );
        }

    }

    void OnCollisionEnter2D(Collision2D c)
    {
        if(_paused)
        {
            return;
        }

		if (c.gameObject.GetComponent<RainDropPickup>() != null)
		{
			// Only drops whose center is above the character are collected. Contacts from the side
			// or below are ignored.
			if (c.transform.position.y > transform.position.y)
			{		
                splashAnim.Stop();
                splashAnim.Play();

                RainDropPickup p = c.gameObject.GetComponent<RainDropPickup>();
                
                _manager.PickupCollected(p.timeDelta, p.scoreDelta, p.coinDelta );
                

                StartCoroutine( ShrinkThenDestroy(c.gameObject) );
			}
		}
    }

	IEnumerator ShrinkThenDestroy(GameObject gO)
	{
		RainDropPickup p = gO.GetComponent<RainDropPickup>();
		// Removing the pickup script, body and collider first stops the drop falling, colliding or
		// being collected again while it animates.
		Destroy (p);

		Destroy ( gO.GetComponent<Rigidbody2D>() );
		Destroy ( gO.GetComponent<Collider2D>() );

		float absorbTime = timeToAbsorb;

		while (absorbTime > 0.0f)
		{
			// The ratio falls from 1 to 0. Because the drop's own current position is the end
			// point each frame, it closes in faster than linearly. Scale equals the ratio, so with
			// timeToAbsorb 0.5 it is half size after 0.25 s.
			gO.transform.position = Vector3.Lerp(transform.position, gO.transform.position, absorbTime / timeToAbsorb); 
			gO.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, absorbTime / timeToAbsorb); 

            yield return new WaitForEndOfFrame();

			absorbTime -= Time.deltaTime;
		}

		Destroy (gO);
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
