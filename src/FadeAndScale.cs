/*
 * Scales a sprite from startScale to endScale while fading its alpha from startFade to zero over
 * time seconds, then destroys the object.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class FadeAndScale : MonoBehaviour {
    public float time;
    public float startFade;

    public Vector3 startScale;
    public Vector3 endScale;
    private float _goTime;

    private SpriteRenderer _renderer;
    private Color _startFadeColor;
    private Color _endFadeColor;

	// Use this for initialization
	void Start () {
        _renderer = GetComponent<SpriteRenderer>();
        // Only alpha is animated, and the RGB colour read at Start is kept at both ends.
        _startFadeColor = new Color(_renderer.color.r, _renderer.color.g, _renderer.color.b, startFade);
        _endFadeColor = new Color(_renderer.color.r, _renderer.color.g, _renderer.color.b, 0f);
        transform.localScale = startScale;
        _goTime = 0f;
	}
	
	// Update is called once per frame
	void Update () {
	    // Progress is _goTime / time; with time zero or less the object is destroyed on its first
	    // update.
	    if (_goTime < time) {
            transform.localScale = Vector3.Lerp(startScale, endScale, _goTime / time);
            _renderer.color = Color.Lerp(_startFadeColor, _endFadeColor, _goTime / time);
            _goTime += Time.deltaTime;
        }
        else {
            Destroy(gameObject);
        }
	}
}
