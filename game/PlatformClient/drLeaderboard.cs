/*
 * Describes a leaderboard: id, name, description, labels for three extra value columns, creation
 * date and sort direction, plus an entries array that callers assign. Both constructors and the
 * Hashtable SetInfo route into the eight-argument SetInfo. Because SetInfo is public, metadata can
 * be refreshed on an existing object without touching entries.
 */
using UnityEngine;
using System.Collections;

public class drLeaderboard : IdrData
{
	public enum OrderDirection { Ascending, Descending };
	
	private int _id;
	public int id { get { return _id; } private set { _id = value; } }
	
	private string _name;
	public string name { get { return _name; } private set { _name = value; } }

	private string _description;
	public string description { get { return _description; } private set { _description = value; } }
	
	private string _val1Name;
	public string val1Name { get { return _val1Name; } private set { _val1Name = value; } }

	private string _val2Name;
	public string val2Name { get { return _val2Name; } private set { _val2Name = value; } }

	private string _val3Name;
	public string val3Name { get { return _val3Name; } private set { _val3Name = value; } }

	private System.DateTime _dateCreated;
	public System.DateTime dateCreated { get { return _dateCreated; } private set { _dateCreated = value; } }

	private OrderDirection _direction;
	public OrderDirection direction { get { return _direction; } private set { _direction = value; } }
	
	
	
	public drLeaderboard(Hashtable leaderboard)
	{
		SetInfo(leaderboard);
	}
	
	public drLeaderboard(	int id, 
							string name,
							string description,
							string val1Name,
							string val2Name,
							string val3Name,
							System.DateTime dateCreated,
							OrderDirection direction
						)
	{
		SetInfo(	id,
					name,
					description,
					val1Name,
					val2Name,
					val3Name,
					dateCreated,
					direction
				);
	}

	/// <summary>
	/// Starts as an empty array rather than null, so callers can loop over entries before any are
	/// assigned.
	/// </summary>
	private drLeaderboardEntry[] _entries = new drLeaderboardEntry[0];
	public drLeaderboardEntry[] entries
	{
		get { return _entries; }
		set { _entries = value; }
	}
	
	/// <summary>
	/// Needs keys "leaderboardId", "name", "description", "val1Name", "val2Name", "val3Name",
	/// "created" and "orderDirection"; a missing key throws when ToString is called on null, and
	/// bad id or date text throws from Parse.
	/// </summary>
	public void SetInfo(Hashtable info)
	{
		SetInfo(	int.Parse(info["leaderboardId"].ToString()),
					info["name"].ToString(),
					info["description"].ToString(),
					info["val1Name"].ToString(),
					info["val2Name"].ToString(),
					info["val3Name"].ToString(),
					System.DateTime.Parse(info["created"].ToString()),
					GetDirection(info["orderDirection"].ToString())
				);
	}
	
	public void SetInfo(	int id, 
							string name,
							string description,
							string val1Name,
							string val2Name,
							string val3Name,
							System.DateTime dateCreated,
							OrderDirection direction
						)
	{
		this.id = id;
		this.name = name;
		this.description = description;
		this.val1Name = val1Name;
		this.val2Name = val2Name;
		this.val3Name = val3Name;
		this.dateCreated = dateCreated;
		this.direction = direction;
	}
	
	/// <summary>
	/// Only the exact text "ASC" yields Ascending; "asc", "DESC" or anything else yields
	/// Descending.
	/// </summary>
	private static OrderDirection GetDirection(string dir)
	{
		if(dir == "ASC")
		{
			return OrderDirection.Ascending;
		}
		else
		{
			return OrderDirection.Descending;
		}
	}
	
	/// <summary>
	/// Single-line summary; id and dateCreated are left out.
	/// </summary>
	public override string ToString()
	{
		string output = "";
		output += "Name: " 			+ name				+ "; ";
		output += "Description: " 	+ description		+ "; ";
		output += "Val 1 Name: " 	+ val1Name			+ "; ";
		output += "Val 2 Name: " 	+ val2Name			+ "; ";
		output += "Val 3 Name: " 	+ val3Name			+ "; ";
		output += "Direction: " 	+ direction				;
		
		return output;
	}

	/// <summary>
	/// Compares ids only.
	/// </summary>
	public bool Equals(drLeaderboard leaderboard)
	{
		if(leaderboard == null) return false;
		return leaderboard.id == this.id;
	}
}
