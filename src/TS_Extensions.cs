/*
 * Shuffles a list in place, swapping each position with a random one at or after it
 * (Fisher–Yates).
 */
using UnityEngine;
using System.Collections.Generic;
using ZKWCryptoPlayerPrefs;
using System;

internal static class TS_Extensions {
	
	public static void TS_Shuffle<T>(this List<T> inList)
	{
		for(int i = 0; i < inList.Count; i++)
		{
			T tmpItem = inList[i];
			int curRandomIndex = UnityEngine.Random.Range(i, inList.Count);
			inList[i] = inList[curRandomIndex];
			inList[curRandomIndex] = tmpItem;
		}
	}
}
