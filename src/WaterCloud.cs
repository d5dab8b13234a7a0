/*
 * A rain cloud that eases toward a target point on X and Y and switches its rain particle emission
 * on and off.
 */
using UnityEngine;

public class WaterCloud : MonoBehaviour
{
    [SerializeField]
    SpriteRenderer          _spriteRenderer             = null;
    [SerializeField]
    ParticleSystem          _rainParticleSystem         = null;

    private Vector3         _moveTarget;
    private Vector3         _currentVel;

    protected void Awake()
    {
        // Draws the rain one sorting step below the cloud sprite, so drops appear from behind it.
        _rainParticleSystem.GetComponent<Renderer>().sortingOrder = _spriteRenderer.sortingOrder - 1;
        _moveTarget = transform.position;
    }

    public void ToggleRain(bool rainOn)
    {
        // Switching emission off stops new drops but lets existing ones finish.
        _rainParticleSystem.enableEmission = rainOn;
        if (rainOn && !_rainParticleSystem.isPlaying)
        {
            _rainParticleSystem.Play();
        }
    }

    public void MoveTo(Vector3 pos)
    {
        _moveTarget = pos;
    }

    void Update()
    {
        // SmoothDamp with a 0.1 second smoothing time eases toward the target, and only X and Y
        // are applied.
        transform.WarpTo(Vector3.SmoothDamp(transform.position, _moveTarget, ref _currentVel, 0.1f), AxisFlags.XY);
    }
}
