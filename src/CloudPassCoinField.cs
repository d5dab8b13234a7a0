/*
 * Spawns a rectangular grid of coin instances as children of this obstacle, spacing them by each
 * coin's collider size, then shifts the whole field up or down by a random offset.
 */
using UnityEngine;

public class CloudPassCoinField : CloudPassObstacle {
    public int maxRows;
    public int minRows;

    public int maxCols;
    public int minCols;

    public GameObject coinPrefab;

    // Use this for initialization
    void Start () {
        // Integer Random.Range excludes the upper bound, so rows run from minRows to maxRows - 1,
        // and equal bounds give exactly minRows.
        int rows = UnityEngine.Random.Range(minRows, maxRows);
        int cols = UnityEngine.Random.Range(minCols, maxCols);
        for (int r = 0; r < rows; r++) {
            for (int c = 0; c < cols; c++) {
                GameObject go = Instantiate(coinPrefab) as GameObject;
                go.transform.parent = gameObject.transform;

                Vector3 size = go.GetComponent<Collider2D>().bounds.size;

                go.transform.localPosition = new Vector3(size.x * c, size.y * r, 0f);
            }
        }
        transform.Translate(0, UnityEngine.Random.Range(minMaxYOffset.x, minMaxYOffset.y), 0f);
	}
}
