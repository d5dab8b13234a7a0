/*
 * Drives a seedling's water gauge: it stacks sprite draw depths below a front depth, shows the
 * fill amount, and toggles check and X icons with sounds.
 */
using UnityEngine;

public class WaterFillIndicatorUI : MonoBehaviour
{
	[SerializeField] AudioClip _SFXgood;
	private bool _SFXgoodPlayed = false;
	[SerializeField] AudioClip _SFXbad;

	[SerializeField] UISprite _BGSprite;
	[SerializeField] UISprite _fillSprite;
	[SerializeField] UISprite _checkMark;
	[SerializeField] UISprite _xMark;

	public int frontMostDepth = -13;
	private void Start()
	{
		// The background sits two below frontMostDepth and the fill one below, with both marks at
		// it, so -13 gives -15, -14 and -13.
		_BGSprite.depth = frontMostDepth - 2;
		_fillSprite.depth = frontMostDepth - 1;
		_checkMark.depth = frontMostDepth - 0;
		_xMark.depth = frontMostDepth - 0;
	}

	public void SetFillPct(float pct)
	{
		_fillSprite.fillAmount = pct;
	}

	public void ShowIcons(bool showCheckmark, bool showXMark)
	{
		Utilities.SetActive(_checkMark, showCheckmark);
		// The good sound plays only once per indicator, while the bad sound plays on every call
		// with showXMark true.
		if (showCheckmark && !_SFXgoodPlayed)
		{
			AudioSource.PlayClipAtPoint(_SFXgood, Vector3.zero, 0.6F);
			_SFXgoodPlayed = true;
		}
		Utilities.SetActive(_xMark, showXMark);
		if (showXMark)
		{
			AudioSource.PlayClipAtPoint(_SFXbad, Vector3.zero, 0.8F);
		}
	}
}
