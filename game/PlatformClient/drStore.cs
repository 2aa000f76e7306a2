/*
 * Holds a store's id and its items, built from an ArrayList of Hashtables or a ready list; items
 * returns a new array copy on each read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class drStore : IdrData
{
	private int _id;
	public int id { get { return _id; } private set { _id = value; } }
	
	private List<drItem> _items;
	public drItem[] items
	{
		get
		{
			return _items.ToArray();
		}
	}

	public drStore(int id) : this(id, new List<drItem>()) {}
	public drStore(int id, ArrayList items) : this(id, ProcessItems(items)) {}
	public drStore(int id, List<drItem> items)
	{
		this.id = id;
		this._items = items;
	}
	
	/// <summary>
	/// Each Hashtable goes to drItem's public constructor, so every element must carry its fields
	/// under a nested "item" entry.
	/// </summary>
	private static List<drItem> ProcessItems(ArrayList someItems)
	{
		List<drItem> items = new List<drItem>(someItems.Count);

		foreach (Hashtable item in someItems)
		{
			drItem someItem = new drItem(item);
			items.Add(someItem);
		}

		return items;
	}
	
	public bool Equals(drStore store)
	{
		if(store == null) return false;
		return store.id == this.id;
	}
}
