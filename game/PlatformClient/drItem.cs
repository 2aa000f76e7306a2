/*
 * Represents an item with id, name, price, description and a free-form "other" text, parsed from a
 * Hashtable or given directly.
 */
using UnityEngine;
using System.Collections;

public class drItem : IdrData
{
	private int _id;
	public int id { get { return _id; } private set { _id = value; } }
	
	private string _name;
	public string name { get { return _name; } private set { _name = value; } }

	private int _price;
	public int price { get { return _price; } private set { _price = value; } }
	
	private string _other;
	public string other { get { return _other; } private set { _other = value; } }

	private string _description;
	public string description { get { return _description; } private set { _description = value; } }
	
	
	/// <summary>
	/// Reads the fields from the table's nested "item" entry; the private overload's bool only
	/// makes its signature differ from this one.
	/// </summary>
	public drItem(Hashtable item) : this(item["item"] as Hashtable, true) {}
	private drItem(Hashtable item, bool inner) : this(
			int.Parse(item["itemId"].ToString()),
			item["name"].ToString(),
			int.Parse(item["price"].ToString()),
			item["other"],
			item["description"].ToString()
		){}
	
	public drItem(int id, string name, int price, object other, string description)
	{
		this.id = id;
		this.name = name;
		this.price = price;
		// A missing "other" becomes an empty string, so other is never null after construction.
		if(other == null)
		{
			this.other = "";
		}
		else
		{
			this.other = other.ToString();
		}
		this.description = description;
	}
	
	public bool Equals(drItem item)
	{
		if(item == null) return false;
		return item.id == this.id;
	}
}
