/*
 * In Awake, unless createLines is off, creates one line per configured pair of net anchors. It
 * clones the template for each pair, hands the clone to its HoopsLineUpdater, and then hides the
 * template. In the editor, gizmos draw the same pairs as green lines.
 */
using UnityEngine;

public class HoopsNetSetup : MonoBehaviour
{
	[SerializeField]
	LineRenderer _lineRendererTemplate;

	[System.Serializable]
	class NetStringPair
	{
		public Transform a;
		public Transform b;
	}

	[SerializeField]
	NetStringPair[] netStrings;

	[SerializeField]
	bool createLines = true;

	private void Awake()
	{
		if (!createLines) return;
		foreach (NetStringPair pair in netStrings)
		{
			LineRenderer newLR = Utilities.Instantiate(_lineRendererTemplate, pair.a);
			HoopsLineUpdater lineData = newLR.GetComponent<HoopsLineUpdater>();
			lineData.SetUp(pair.a, pair.b, newLR);
		}
		Utilities.SetActive(_lineRendererTemplate, false);
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.green;

		foreach (NetStringPair pair in netStrings)
		{
			if (pair.a != null && pair.b != null)
			{
				Gizmos.DrawLine(pair.a.position, pair.b.position);
			}
		}
	}
}
