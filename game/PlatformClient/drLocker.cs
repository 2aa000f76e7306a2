/*
 * Holds a locker's id and its drLockerItem list, built from an ArrayList of Hashtables or a ready
 * list. items returns a new array copy on each read, and ReplaceItems rebuilds the whole list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class drLocker : IdrData
{
	private int _id;
	public int id { get { return _id; } private set { _id = value; } }
	
	private List<drLockerItem> _items;
	public drLockerItem[] items
	{
		get
		{
			return _items.ToArray();
		}
	}

	public drLocker(int id) : this(id, new List<drLockerItem>()) {}
	public drLocker(int id, ArrayList items) : this(id, ProcessItems(items)) {}
	/// <summary>
	/// Keeps the caller's list reference, so the caller's later changes show up in items.
	/// </summary>
	public drLocker(int id, List<drLockerItem> items)
	{
		this.id = id;
		this._items = items;
	}
	
	public void ReplaceItems(ArrayList items)
	{
		_items = ProcessItems(items);
	}
	
	/// <summary>
	/// Every element must be a Hashtable; any other type throws InvalidCastException in the foreach
	/// cast.
	/// </summary>
	private static List<drLockerItem> ProcessItems(ArrayList someItems)
	{
		List<drLockerItem> items = new List<drLockerItem>(someItems.Count);
		
		foreach(Hashtable item in someItems)
		{
			drLockerItem someItem = new drLockerItem(item);
			items.Add(someItem);
		}
		
		return items;
	}
	
	public bool Equals(drLocker locker)
	{
		if(locker == null) return false;
		return locker.id == this.id;
	}
}
