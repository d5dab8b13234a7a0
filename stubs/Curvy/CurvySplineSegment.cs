// Stand-in for Curvy's CurvySplineSegment (spline control point): keeps its handle scale.
using UnityEngine;

public class CurvySplineSegment : MonoBehaviour
{
    public float HandleScale = 1f;
}
