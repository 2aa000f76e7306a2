/*
 * Holds one achievement's id, name, description, icon address, score and optional earned date,
 * built from a server-style Hashtable or from explicit values. Every constructor funnels into the
 * six-argument one, which stores the values and then passes the new object to
 * drClient.Achievement.FetchIcon; icon and date stay publicly settable afterwards.
 */
using UnityEngine;
using System.Collections;

public class drAchievement : IdrData
{
	private int _id;
	public int id { get { return _id; } private set { _id = value; } }
	
	private string _name;
	public string name { get { return _name; } private set { _name = value; } }

	private string _description;
	public string description { get { return _description; } private set { _description = value; } }

	private string _iconUrl;
	public string iconUrl { get { return _iconUrl; } private set { _iconUrl = value; } }

	private int _score;
	public int score { get { return _score; } private set { _score = value; } }

	private System.DateTime _date;
	public System.DateTime date { get { return _date; } set { _date = value; } }

	private Texture2D _icon;
	public Texture2D icon { get { return _icon; } set { _icon = value; } }
	
	public bool iconLoaded
	{
		get { return icon != null; }
	}
	
	/// <summary>
	/// DateTime.MinValue is the "no date" marker, set by the five-argument constructor and by
	/// GetDateFromHashItem when there is no "date" entry.
	/// </summary>
	public bool hasDate
	{
		get { return date != System.DateTime.MinValue; }
	}
	
	/// <summary>
	/// Keys "id", "name", "description", "icon" and "score" must be present, or ToString on null
	/// throws; non-numeric id or score makes int.Parse throw.
	/// </summary>
	public drAchievement(Hashtable achievement) : this(
			int.Parse(achievement["id"].ToString()),
			achievement["name"].ToString(),
			achievement["description"].ToString(),
			achievement["icon"].ToString(),
			int.Parse(achievement["score"].ToString()),
			GetDateFromHashItem(achievement["date"])
		) {}
	
	public drAchievement(int id, string name, string description, string iconUrl, int score): this(id, name, description, iconUrl, score, System.DateTime.MinValue) {}
	public drAchievement(int id, string name, string description, string iconUrl, int score, System.DateTime date)
	{
		this.id = id;
		this.name = name;
		this.description = description;
		this.iconUrl = iconUrl;
		this.score = score;
		this.date = date;
		
		// Fetch the image
		drClient.Achievement.FetchIcon(this);
	}

	/// <summary>
	/// A null item gives MinValue; otherwise the text is parsed, and unparseable text throws
	/// FormatException.
	/// </summary>
	private static System.DateTime GetDateFromHashItem(object hashItem)
	{
		if(hashItem == null) return System.DateTime.MinValue;
		
		return System.DateTime.Parse(hashItem.ToString());
	}
	
	public override string ToString()
	{
		string output = "";
		output += "Name: " 			+ name				+ "; ";
		output += "Description: " 	+ description		+ "; ";
		output += "Score: " 		+ score					;
		
		return output;
	}

	/// <summary>
	/// Identity is the id alone, so objects with different dates still match.
	/// </summary>
	public bool Equals(drAchievement achievement)
	{
		if(achievement == null) return false;
		return achievement.id == this.id;
	}
}
