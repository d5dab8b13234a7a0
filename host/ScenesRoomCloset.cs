// The room's closet (the bedroom's clothing shop): the grove's closet catalogue and rows on the room's ShopMenuController, and its buttons.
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
		// the return button puts what the tree wears back in the inventory
		Click(W("ReturnItems", v.gameObject), v, "ReturnItemsToInventory");
	}
}
