/*
 * Makes a seedling sprite tappable. Each frame it projects its collider's bounds to screen space
 * and, when a touch begins inside that rectangle, sends its current color to the
 * ColorTapController and can snap to changeScale before easing back to unit scale. A
 * ColorizeSeedling child spawned from prefab shows the color, picked by _currentColor from the
 * list passed to SetControllerAndOrder. Idle is replayed whenever no animation is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmoothMoves;

[RequireComponent(typeof(BoxCollider), typeof(SpriteRenderer))]
public class TapColorChange : MonoBehaviour 
{
    public Vector3 changeScale;
    public bool shouldChangeScale;
    public BoneAnimation anims;
    public ColorizeSeedling prefab;
    public Vector3 prefabScale;
    public Vector3 prefabPos;
    public ColorizeSeedling colors;
    public Vector2 blinkTime;
    
    int _currentColor;
    ColorTapController _controller;
	
	List<Color> _colors;
    bool _changed;
    SquashStretch _mySquashStretch;
    Vector3 _upperRight;
    Vector3 _lowerLeft;
    float _timeToBlink;

    private void Start()
    {
        _timeToBlink = Random.Range(.25f, blinkTime.y);
        colors =(ColorizeSeedling)Instantiate(prefab);
        colors.transform.parent = transform;
        colors.transform.localPosition = prefabPos;
        colors.transform.localScale = prefabScale;
        colors.SetBunny();
        anims = colors.gameObject.GetComponent<BoneAnimation>();
        // Deferred to the end of the frame; UpdateDisplay indexes _colors, so
        // SetControllerAndOrder must have run by then.
        StartCoroutine(UpdateDisplayInAFrame());
    }

	// Update is called once per frame
	void Update () 
    {
        if(shouldChangeScale && _changed && transform.localScale != Vector3.one)
        {
            // Moves 15% of the way toward unit scale each frame; SquashStretch is turned back on
            // only once the scale is exactly one.
            transform.localScale = Vector3.Slerp(transform.localScale , Vector3.one, .15f);
            if (transform.localScale == Vector3.one)
                _mySquashStretch.enabled = true;
        }
		if(Input.touchCount > 0)
		{
			// Two opposite corners of the collider's bounds are projected, giving a screen
			// rectangle for the touch test.
			_upperRight = Camera.main.WorldToScreenPoint(GetComponent<Collider>().bounds.center + GetComponent<Collider>().bounds.extents);
	        _lowerLeft =  Camera.main.WorldToScreenPoint(GetComponent<Collider>().bounds.center - GetComponent<Collider>().bounds.extents);

			foreach(Touch touch in Input.touches)
			{
				if(touch.phase == TouchPhase.Began)
				{
					if(touch.position.x <= _upperRight.x)
					{
						if(touch.position.x >= _lowerLeft.x)
						{
							if(touch.position.y <= _upperRight.y)
							{	
								if(touch.position.y >= _lowerLeft.y)
								{
									ImTouched();
									// At most one tap is handled per frame.
									break;
								}
							}
						}
					}
				}
			}
		}
        if(!anims.isPlaying)
        {
            anims.Play("idle");
        }
	}

	public void SetControllerAndOrder(ColorTapController controller, List<Color> colors)
	{
		_controller = controller;
		_colors = colors;
	}
    public void SetIndex(int newIndex)
    {
        // Setting the same index again changes nothing and plays no happy animation.
        if (_currentColor == newIndex)
            return;

        _currentColor = newIndex;
        StartCoroutine(UpdateDisplayInAFrame());
        StartCoroutine(PlayHappyInAFrame());
    }

    IEnumerator PlayHappyInAFrame()
    {
        yield return new WaitForEndOfFrame();
        // Random.Range with ints returns 0 to 9, so values 6 to 9 pick happy1 (40%) and the rest
        // pick happy2. Idle is queued after either.
        anims.Play(Random.Range(0, 10) > 5 ? "happy1" : "happy2");
        anims.PlayQueued("idle");
    }

    void UpdateDisplay()
    {
        _mySquashStretch = GetComponent<SquashStretch>();
        anims = colors.gameObject.GetComponent<BoneAnimation>();
        colors.SetColor(_colors[_currentColor]);
    }

    IEnumerator UpdateDisplayInAFrame()
    {
        yield return new WaitForEndOfFrame();
        UpdateDisplay();
    }

    void ImTouched()
    {
        // Reports the color shown at the moment of the tap, before any SetIndex call from the
        // controller changes it.
        _controller.RecieveChange(_colors[_currentColor], this);
        _changed = true;
        if (shouldChangeScale)
            transform.localScale = changeScale;
        if (shouldChangeScale && _mySquashStretch != null )
            _mySquashStretch.enabled = false;
    }
}
