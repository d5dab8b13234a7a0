/*
 * Draws items in random order without repeats within a pass: Next picks a random slot in
 * 0..cursor, swaps it to the cursor position and lowers the cursor, and when one slot is left it
 * returns list[0] and restarts the pass.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Shuffle bag.
/// 
/// Usage:
/// 	Initialize with List<T>
/// 	Get next item using Next()
/// </summary>


public class ShuffleBag<T> {
	private List<T> list;
	
	public List<T> startItems;

	public ShuffleBag() : this (10) {}

	private int cursor = -1;

	private T current = default(T);

	public ShuffleBag (int initialCapacity) {
		list = new List<T>(initialCapacity);
		cursor = list.Count - 1;
	}

	public ShuffleBag(List<T> startItems) {
		list = new List<T>(startItems.Count);
		list.AddRange(startItems);
		cursor = list.Count - 1;
	}

	public void Add(T item, int quantity) {
		for(int i = 0; i < quantity; i++) {
			list.Add(item);
		}

		// Adding restarts the pass over all items.
		cursor = list.Count - 1;
	}

	public void Add(List<T> items) {
		list.AddRange (items);
		cursor = list.Count - 1;
	}

	/// <summary>
	/// With three items the cursor goes 2, 1, 0, so each item comes out once before the reset; the
	/// int form of Random.Range excludes its maximum, hence cursor + 1. An empty bag throws.
	/// </summary>
	public T Next() {
		if(cursor < 1) {
			cursor = list.Count - 1;
			current = list[0];
			return current;
		}
		
		int next = Random.Range(0, cursor + 1);
		current = list [next];
		list [next] = list [cursor];
		list [cursor] = current;
		cursor--;
		
		return current;
	}

	public T Current {
		get {
			return current;
		}
	}
}
