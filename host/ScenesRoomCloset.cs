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
		// its On Click lists, as the grove's copy: a row's buy button picks the row, the tabs, buy, wear or remove, unlock early; the return button puts what the tree wears back in the inventory
		Click(v.item.transform.Find("BuyButton").gameObject, v, "ItemClicked", v.item);
		foreach (Transform c in v.categoryMenu.transform) Click(c.gameObject, v, "MoveIndicator", c.gameObject);
		Click(v.selectedItem, v, "ItemPurchased");
		Click(v.unequipper, v, "EquipOrUnequip");
		Click(v.lockedItemBtn, v, "UnlockItem");
		Click(W("ReturnItems", v.gameObject), v, "ReturnItemsToInventory");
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
