/*
 * Ties one item to a user's locker slot with a quantity, parsed from a Hashtable or given
 * directly.
 */
using UnityEngine;
using System.Collections;

public class drLockerItem
{
	private int _userId;
	public int userId { get { return _userId; } private set { _userId = value; } }
	
	private int _slotId;
	public int slotId { get { return _slotId; } private set { _slotId = value; } }
	
	private int _quantity;
	public int quantity { get { return _quantity; } private set { _quantity = value; } }

	private drItem _item;
	public drItem item { get { return _item; } private set { _item = value; } }
	
	/// <summary>
	/// The "item" entry is cast to Hashtable and handed to drItem's Hashtable constructor, which
	/// then reads its own "item" entry from it.
	/// </summary>
	public drLockerItem(Hashtable lockerItem) : this(
			int.Parse(lockerItem["userId"].ToString()),
			int.Parse(lockerItem["slotId"].ToString()),
			int.Parse(lockerItem["quantity"].ToString()),
			new drItem(lockerItem["item"] as Hashtable)
		) {}
	
	public drLockerItem(int userId, int slotId, int quantity, drItem item)
	{
		this.userId = userId;
		this.slotId = slotId;
		this.quantity = quantity;
		this.item = item;
	}
	
	/// <summary>
	/// Matches on user, slot and item id; quantity is not compared. A null item on the argument
	/// throws when Equals is called on it.
	/// </summary>
	public bool Equals(drLockerItem lockerItem)
	{
		if(lockerItem == null) return false;
		return lockerItem.userId == this.userId &&
				lockerItem.slotId == this.slotId &&
				lockerItem.item.Equals(this.item);
	}
}
