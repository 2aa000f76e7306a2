/*
 * Holds one leaderboard row: the user, score, three extra text values, rank and date. The
 * Hashtable constructor builds the nested drUser from the "profile" entry, parses the other fields
 * and delegates to the explicit constructor.
 */
using UnityEngine;
using System.Collections;

public class drLeaderboardEntry
{
	private drUser _user;
	public drUser user { get { return _user; } private set { _user = value; } }
	
	private int _score;
	public int score { get { return _score; } private set { _score = value; } }

	private string _val1;
	public string val1 { get { return _val1; } private set { _val1 = value; } }

	private string _val2;
	public string val2 { get { return _val2; } private set { _val2 = value; } }

	private string _val3;
	public string val3 { get { return _val3; } private set { _val3 = value; } }

	private int _rank;
	public int rank { get { return _rank; } private set { _rank = value; } }

	private System.DateTime _date;
	public System.DateTime date { get { return _date; } private set { _date = value; } }
	
    /// <summary>
    /// Every key must be present; "profile" goes to drUser's Hashtable constructor, and the numeric
    /// and date fields go through Parse, which throws on bad text.
    /// </summary>
    public drLeaderboardEntry(Hashtable entry) : this(
    		new drUser(entry["profile"] as Hashtable),
    		int.Parse(entry["score"].ToString()),
    		entry["val1"].ToString(),
    		entry["val2"].ToString(),
    		entry["val3"].ToString(),
    		int.Parse(entry["rank"].ToString()),
    		System.DateTime.Parse(entry["date"].ToString())
    	) {}
    
    public drLeaderboardEntry(drUser user, int score, string val1, string val2, string val3, int rank, System.DateTime date)
    {
    	this.user = user;
    	this.score = score;
    	this.val1 = val1;
    	this.val2 = val2;
    	this.val3 = val3;
    	this.rank = rank;
    	this.date = date;
    }
    
	/// <summary>
	/// Reads user.username, so an entry built with a null user throws here.
	/// </summary>
	public override string ToString()
	{
		string output = "";
		output += "User: " 		+ user.username		+ "; ";
		output += "Score: " 	+ score				+ "; ";
		output += "Val 1: " 	+ val1				+ "; ";
		output += "Val 2: " 	+ val2				+ "; ";
		output += "Val 3: " 	+ val3				+ "; ";
		output += "Rank: " 		+ rank					;
		
		return output;
	}
    
	/// <summary>
	/// Entries match when user id, date and score agree; rank and the three values are ignored, so
	/// the same result reported at a different rank still counts as equal.
	/// </summary>
	public bool Equals(drLeaderboardEntry entry)
	{
		if(entry == null) return false;
		return entry.user.id == this.user.id &&
				entry.date == this.date &&
				entry.score == this.score;
	}
}
