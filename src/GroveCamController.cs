/*
 * Scrolls an object sideways by mouse or touch drag and lets it glide on after release. Each frame
 * Update applies the drag, slows the glide, moves by the remaining velocity and clamps to the
 * bounds, in that order, so the clamp sees the final position of the frame. The velocity vx and
 * the last pointer position prevPos are shared across these steps. Until SetMinMax is called both
 * bounds are 0, so the x position is held at 0.
 */
using UnityEngine;

public class GroveCamController : MonoBehaviour {
    public float relativeSpeed = 1f;
    /// <summary>
    /// Glide speed in local units per frame before relativeSpeed scaling; a positive value moves
    /// right.
    /// </summary>
    private float vx = 0f;
    private float minPos;
    private float maxPos;
    private Vector3 touchOrigin;
    private Vector3 prevPos;
    private float offset;
    private float startTime = 0f;
    /// <summary>
    /// Subtracted from the size of the speed every frame.
    /// </summary>
    private float friction = .25f;
    /// <summary>
    /// Cap applied to each release's fling.
    /// </summary>
    private float maxVelocity = 15f;

    // Use this for initialization 
    void Start() {

    }

    // Update is called once per frame 
    private void Update() {
        ApplyForce();
        ApplyFriction();
        UpdatePosition();
        CheckExtremes();
    }

    private void ApplyForce() {
        if (Input.GetMouseButtonDown(0)) {
            touchOrigin = Input.mousePosition;
            prevPos = touchOrigin;
            startTime = Time.time;
            vx = 0;
            offset = 0;
        }
        if (Input.GetMouseButton(0)) {
            // A pointer that has not moved since the last frame restarts the fling measurement
            // here, so pausing before release gives a small fling instead of one measured from the
            // original touch.
            if (Input.mousePosition == prevPos) {
                touchOrigin = Input.mousePosition;
                startTime = Time.time;
                vx = 0;
            }
            offset = Input.mousePosition.x - prevPos.x;
            // The object moves opposite to the pointer: dragging right by 10 pixels with
            // relativeSpeed 1 shifts it 10 units left.
            transform.localPosition = new Vector3(transform.localPosition.x - (offset * relativeSpeed), transform.localPosition.y, transform.localPosition.z);
        }
        if (Input.GetMouseButtonUp(0)) {
            float duration = Time.time - startTime;
            offset = 0;
            float length = touchOrigin.x - Input.mousePosition.x;
            // Example: releasing 300 pixels left of the origin after 0.5 s gives 300 / 50 = 6, a
            // rightward glide; a larger result is clamped to 15.
            float velocity = ((touchOrigin.x - Input.mousePosition.x) / (duration * 100));
            if (velocity > 0 && velocity > maxVelocity) {
                velocity = maxVelocity;
            }
            if (velocity < 0 && velocity < -maxVelocity) {
                velocity = -maxVelocity;
            }
            // Holds of 0.03 s or less add nothing, which keeps a tap from being read as a fling.
            if (duration > 0.030f) {
                vx += velocity;
            }
        }
        // Updated every frame, pressed or not, so the next frame's delta is measured from here.
        prevPos = Input.mousePosition;
    }

    private void ApplyFriction() {
        // Example: a speed of 6 loses 0.25 per frame, is 0.25 after 23 frames, and is snapped to
        // zero on the 24th.
        if (vx > 0) {
            vx -= friction;
        }
        else if (vx < -0) {
            vx += friction;
        }
        // Snapping small speeds to zero stops the value from flipping sign around zero.
        if (vx < .25f && vx > -.25f) {
            vx = 0;
            prevPos = Input.mousePosition;
        }
        // Speeds beyond 20 in either direction are set back to 15.
        if (vx > 20 && vx > 0) {
            vx = maxVelocity;
        }
        if (vx < -20 && vx < 0) {
            vx = -maxVelocity;
        }
    }

    private void UpdatePosition() {
        transform.localPosition = new Vector3(transform.localPosition.x + (vx * relativeSpeed), transform.localPosition.y, transform.localPosition.z);
    }

    private void CheckExtremes() {
        // Reaching either bound also zeroes the glide, so it does not keep pushing against that
        // edge.
        if (transform.localPosition.x < minPos) {
            transform.localPosition = new Vector3(minPos, transform.localPosition.y, transform.localPosition.z);
            vx = 0;
        }
        if (transform.localPosition.x > maxPos) {
            transform.localPosition = new Vector3(maxPos, transform.localPosition.y, transform.localPosition.z);
            vx = 0;
        }
    }
    
    /// <summary>
    /// Bounds are scaled by relativeSpeed: with min -10, max 10 and relativeSpeed 2, x is held
    /// between -20 and 20.
    /// </summary>
    public void SetMinMax(float min, float max) {
        minPos = min * relativeSpeed;
        maxPos = max * relativeSpeed;
    }
}
