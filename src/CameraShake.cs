/*
 * Shifts this transform's local position away from the rest position saved in Awake by the sum of
 * all active shake offsets, applied each physics step. Each Shake call starts its own coroutine,
 * which adds an Offset to a shared list, updates it every fixed step and removes it when its time
 * runs out, so overlapping shakes add together. Stop empties the list, and OnDisable calls it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    /// <summary>
    /// Saved once in Awake, so any other change to localPosition is overwritten on the next
    /// FixedUpdate.
    /// </summary>
    private Vector3 _basePosition;
    /// <summary>
    /// Offset is a class, so the list and the coroutine that owns an entry share one instance, and
    /// updates in ShakeCo show up in GetShakeOffset without touching the list.
    /// </summary>
    private List<Offset> _offsets = new List<Offset>(2);

    public bool IsShaking { get { return _offsets.Count > 0; } }

    private void Awake()
    {
        _basePosition = transform.localPosition;
    }

    public Vector3 GetShakeOffset()
    {
        Vector3 p = Vector3.zero;
        foreach (Vector3 o in _offsets) p += o;
        return p;
    }

    private void FixedUpdate()
    {
        Vector3 p = GetShakeOffset();
        // Zeroing z keeps the camera's depth fixed, so the shake only moves it in local x and y.
        p.z = 0;
        transform.localPosition = _basePosition + p;
    }

    public void Stop()
    {
        _offsets.Clear();
    }

    public void Shake(CameraShakeParameters inParameters)
    {
        Shake(inParameters.intensity, inParameters.duration, inParameters.sharpness);
    }

    public void Shake(float intensity, float duration, float sharpness = 1f)
    {
        StartCoroutine(ShakeCo(intensity, duration, sharpness));
    }

    IEnumerator ShakeCo(float intensity, float duration, float sharpness)
    {
        // A random phase from 0 to 10 keeps concurrent shakes and the two axes out of step.
        float randoX = Random.value * 10.0f;
        float randoY = Random.value * 10.0f;

        Offset offset = new Offset();
        _offsets.Add(offset);

        float t = 0f;

        while (t < duration)
        {
            // Time advances by fixedDeltaTime because the loop resumes once per physics step.
            t += Time.fixedDeltaTime;
            // With intensity 0.1 and sharpness 5, each axis swings between -0.1 and 0.1, about 0.8
            // cycles per second.
            offset.x = Mathf.Sin((randoX + t) * sharpness) * intensity;
            offset.y = Mathf.Sin((randoY + t) * sharpness) * intensity;

            float p = Mathf.Clamp01(t / duration);

            if (p < 0.5f)
            {
                offset.v = Vector3.Lerp(Vector3.zero, offset, p * 2f);
            }
            else
            {
                offset.v = Vector3.Lerp(offset, Vector3.zero, (p - 0.5f) * 2f);
            }

            offset.v = Vector3.Lerp(offset, Vector3.zero, 1f - (duration - t) / duration);
            yield return new WaitForFixedUpdate();
        }
        // After Stop this entry is already gone, so Remove finds nothing.
        _offsets.Remove(offset);
    }

    void OnDisable()
    {
        Stop();
    }

    class Offset
    {
        public Vector3 v;
        public float x { get { return v.x; } set { v.x = value; } }
        public float y { get { return v.y; } set { v.y = value; } }
        public float z { get { return v.z; } set { v.z = value; } }

        public static implicit operator Vector3(Offset o) { return o.v; }
    }

}

[System.Serializable]
public class CameraShakeParameters
{
    public float intensity = 0.1f;
    public float duration = 1f;
    public float sharpness = 5f;
}
