/*
 * Scales an object per axis according to how far it moved since the previous frame, deforming it
 * toward maxDeform as that movement nears maxDeformSpeed.
 */
using UnityEngine;

public class SquashStretch : MonoBehaviour
{
    public Vector3 maxDeform;
    public float maxDeformSpeed;

    private Vector3 lastPos;
    private Vector3 defaultScale;
    private Vector3 traveled;

    // Use this for initialization
    void Start()
    {
        defaultScale = transform.localScale;
        lastPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // Displacement is measured per frame, not per second.
        traveled = (lastPos - transform.position);

        // For each axis, the movement divided by maxDeformSpeed, clamped to 0..1, blends from the
        // starting scale to maxDeform; with maxDeformSpeed 0.2 and 0.1 moved on x, x gets the
        // halfway scale.
        traveled.Set(
            Mathf.Lerp(defaultScale.x, maxDeform.x,
                Mathf.Clamp01(Mathf.Abs(traveled.x) / maxDeformSpeed)),
            Mathf.Lerp(defaultScale.y, maxDeform.y,
                Mathf.Clamp01(Mathf.Abs(traveled.y) / maxDeformSpeed)),
            Mathf.Lerp(defaultScale.z, maxDeform.z,
                Mathf.Clamp01(Mathf.Abs(traveled.z) / maxDeformSpeed)));

        // stretch in that direction
        transform.localScale = Vector3.Lerp(transform.localScale, traveled,
            3f);


        lastPos = transform.position;
    }

    private void OnMouseDown()
    {
        // pop back to default
        transform.localScale = Vector3.one;
    }
}
