// The room's closet (the bedroom's clothing shop): the grove's closet catalogue and rows on the room's ShopMenuController, and the tree-planted messages' fade.
using UnityEngine;

public static partial class Scenes
{
	static partial void CoreGameCloset(RoomController r, GameObject root)
	{
		ShopMenuController v = r.vanityShop;
		Closet(v);
		// a button's label hides with its button
		Under(v.unequipper, v.unequipperLabel);
		Under(v.selectedItem, v.selectedItemPrice.transform);
		Under(v.lockedItemBtn, v.lockedItemBtnLabel.transform);
		// the tree-planted messages fade their own panel in when shown (their Show checks that panel)
		for (int i = 1; i <= 3; i++)
		{
			GameObject m = root.transform.Find("TreePlantedMessage" + i).gameObject;
			Object.DestroyImmediate(m.GetComponent<UISprite>());
			TweenAlpha ta = m.GetComponent<TweenAlpha>();
			ta.from = 0f; ta.to = 1f; ta.enabled = false;
		}
	}
}
