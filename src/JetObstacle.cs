/*
 * Opens an obstacle's gap by moving its top and bottom pieces symmetrically about center. The
 * spacing is the sum of both box heights plus width.
 */
using UnityEngine;

public class JetObstacle : MonoBehaviour {

    public BoxCollider2D topBox;
    public BoxCollider2D bottomBox;

    public GameObject top;
    public GameObject bottom;

    public float minWidth;

    public void Set(float center, float width)
    {
        minWidth = topBox.bounds.size.y + bottomBox.bounds.size.y;
        float fullWidth = minWidth + width;

        // Example: box heights 1 and 1, width 2 and center 0.5 move the top up 2.5 and the bottom
        // down 1.5.
        top.transform.Translate(Vector3.up * (fullWidth / 2.0f + center));
        bottom.transform.Translate(Vector3.up * (fullWidth / -2.0f + center));
    }
}
