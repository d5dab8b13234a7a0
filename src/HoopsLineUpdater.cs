/*
 * Keeps a two-point line drawn between two transforms, updating both ends every physics step once
 * SetUp has supplied them.
 */
using UnityEngine;

public class HoopsLineUpdater : MonoBehaviour
{
	public void SetUp(Transform inA, Transform inB, LineRenderer inLineRenderer)
	{
		a = inA;
		b = inB;
		lr = inLineRenderer;
		lr.SetVertexCount(2);
	}

	Transform a;
	Transform b;
	LineRenderer lr;

	void FixedUpdate()
	{
		if (lr != null)
		{
			lr.SetPosition(0, a.transform.position);
			lr.SetPosition(1, b.transform.position);
		}
	}
}
