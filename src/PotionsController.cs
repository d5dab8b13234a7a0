using UnityEngine;

/// <summary>
/// The potion kinds; their order is the index into the potion shop's gift weights.
/// </summary>
public class PotionsController {
	public enum Potion {
		WATER,
		GROW,
		LOVE,
		ENERGY,
		MASTER,
		WONDER
	}
}
