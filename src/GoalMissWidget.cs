/*
 * Shows or hides the X-mark sprite.
 */
using UnityEngine;

public class GoalMissWidget : MonoBehaviour
{
	[SerializeField]
	private UISprite _xMark = null;

	public void ShowXMark(bool show)
	{
		Utilities.SetActive(_xMark, show);
	}
}
