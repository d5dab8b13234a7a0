/*
 * Stores the pressed state from OnPress and forwards it to the hose every frame; SetFillPct sets
 * the fill sprite.
 */
using UnityEngine;

public class FireHoseButton : MonoBehaviour
{
    [SerializeField]
    private UISprite _fillSprite = null;

	[SerializeField]
	private WaterHose _hose = null;

    private bool _state = false;

    public void SetFillPct(float pct)
    {
        _fillSprite.fillAmount = pct;
    }

	public void OnPress(bool pressed)
	{
		_state = pressed;
	}

    void Update()
    {
        _hose.UpdateState(_state);
    }
}
