/*
 * Models a user: account fields parsed from a Hashtable, optional social-network profile fields, a
 * free-form data string, a picture texture, and lists of in-app friends, social-network friends
 * and achievements. Every constructor that takes data reaches the six-argument one, which parses
 * the registration date leniently and copies profile fields only when a profile table is given.
 * Friend lists are private Lists exposed as array copies. They change only through the Add
 * methods, which look users up with drClient.User.GetUser or wrap profile tables with the social
 * constructor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class drUser : IdrData
{
	private int _id;
	public int id { get { return _id; } private set { _id = value; } }
	
	private string _username;
	public string username { get { return _username; } private set { _username = value; } }

	private int _gamerScore;
	public int gamerScore { get { return _gamerScore; } private set { _gamerScore = value; } }

	private string _email;
	public string email { get { return _email; } private set { _email = value; } }

	private System.DateTime _regDate;
	public System.DateTime regDate { get { return _regDate; } private set { _regDate = value; } }

	private bool _hasPlatformInfo;
	public bool hasPlatformInfo { get { return _hasPlatformInfo; } private set { _hasPlatformInfo = value; } }
	
	private Hashtable _platformProfile = new Hashtable();
	public Hashtable platformProfile { get { return _platformProfile; } private set { _platformProfile = value; } }

	private string _data;
	public string data { get { return _data; } set { _data = value; } }

	// Platform Info, if avail
	private string _platformName;
	public string platformName { get { return _platformName; } private set { _platformName = value; } }
	
	private string _platformId;
	public string platformId { get { return _platformId; } private set { _platformId = value; } }
	
	private string _platformPictureUrl;
	public string platformPictureUrl { get { return _platformPictureUrl; } private set { _platformPictureUrl = value; } }
	
	private string _platformLocale;
	public string platformLocale { get { return _platformLocale; } private set { _platformLocale = value; } }
	
	private string _platformProfileUrl;
	public string platformProfileUrl { get { return _platformProfileUrl; } private set { _platformProfileUrl = value; } }
	
	
	public drUser(){}
	
	/// <summary>
	/// Keys "userId", "gamerScore", "username", "email" and "regDate" must be present;
	/// "platformProfile" may be absent, because the as-cast then yields null and the profile block
	/// is skipped.
	/// </summary>
	public drUser(Hashtable user) : this(
			int.Parse(user["userId"].ToString()),
			int.Parse(user["gamerScore"].ToString()),
			user["username"].ToString(),
			user["email"].ToString(),
			user["regDate"].ToString(),
			user["platformProfile"] as Hashtable
			) {}
	
	// Builds a user from social network profile data only, used for the
	// appFriends/socialNetworkFriends lists.
	public drUser(Hashtable platformProfile, bool social) : this(0, 0, "", "", "", platformProfile)
	{
		
	}
	
	public drUser(int userId, int gamerScore, string username, string email, string regDate, Hashtable platformProfile)
	{
		id = userId;
		this.gamerScore = gamerScore;
		this.username = username;
		this.email = email;
		
		// Unparseable text leaves regDate at DateTime.MinValue, the default. The social
		// constructor's "" lands here. Only FormatException is caught.
		try
		{
			this.regDate = System.DateTime.Parse(regDate);
		}
		catch(System.FormatException) {}
		
		// With a profile table, keys "name", "uid", "locale", "profileUrl" and "picture" must all
		// be present, or ToString on null throws.
		if(platformProfile != null)
		{
			platformName = platformProfile["name"].ToString();
			platformId = platformProfile["uid"].ToString();
			platformLocale = platformProfile["locale"].ToString();
			platformProfileUrl = platformProfile["profileUrl"].ToString();

			hasPlatformInfo = true;
			// Removes every backslash, so a\/b\/c.jpg becomes a/b/c.jpg.
			platformPictureUrl = platformProfile["picture"].ToString().Replace("\\","");
		}
	}


	private Texture2D _platformImage;
	public Texture2D platformImage {
		get { return _platformImage; }
		set { _platformImage = value; }
	}

	private bool _hasFetchedFriends;
	public bool hasFetchedFriends {
		get { return _hasFetchedFriends; }
		set { _hasFetchedFriends = value; }
	}


	private List<drUser> _appFriends = new List<drUser>();
	public drUser[] appFriends
	{
		get { return _appFriends.ToArray(); }
	}
	
	private List<drUser> _socialNetworkFriends = new List<drUser>();
	public drUser[] socialNetworkFriends
	{
		get { return _socialNetworkFriends.ToArray(); }
	}
	
	private drAchievement[] _achievements = new drAchievement[0];
	public drAchievement[] achievements
	{
		get { return _achievements; }
		set { _achievements = value; }
	}
	
	/// <summary>
	/// Checks a snapshot copy of appFriends for the id before calling GetUser, so a known id
	/// triggers no lookup. A null result is logged and nothing is added.
	/// </summary>
	public void AddAppFriend(int friendId)
	{
		foreach(drUser user in appFriends)
		{
			if(user.id == friendId) return; // Don't re-add
		}
		
		drUser newFriend = drClient.User.GetUser(friendId);
		if(newFriend != null)
		{
			drClient.Log("Added friend, user " + friendId);
			_appFriends.Add(newFriend);
		}
		else
		{
			drClient.Log("Error: drUser.AddAppFriend(): Unable to add friend " + friendId);
		}
	}
	
	/// <summary>
	/// Replaces the whole friend list rather than appending. Lookups that return null are logged
	/// and dropped, and no duplicate check is made.
	/// </summary>
	public void AddAppFriends(ArrayList friends)
	{
		List<drUser> newFriends = new List<drUser>();
		
		foreach(Hashtable friend in friends)
		{
			drUser newFriend = drClient.User.GetUser(int.Parse(friend["userId"].ToString()));
			if(newFriend != null)
			{
				drClient.Log("Added friend, user " + friend["userId"]);
				newFriends.Add(newFriend);
			}
			else
			{
				drClient.Log("Error: drUser.AddAppFriends(): Unable to add friend " + friend["userId"]);
			}
		}
		
		_appFriends = newFriends;
	}

	public void AddSocialNetworkFriend(Hashtable friend)
	{
		AddSocialNetworkFriend(new drUser(friend, true));
	}
	
	/// <summary>
	/// Duplicates are found with Equals below, so profile-only friends with id 0 compare by
	/// platformId.
	/// </summary>
	public void AddSocialNetworkFriend(drUser friend)
	{
		foreach(drUser user in socialNetworkFriends)
		{
			if(user.Equals(friend)) return; // Don't re-add
		}
		
		_socialNetworkFriends.Add(friend);
	}
	
	/// <summary>
	/// Linear search of the achievements array by id.
	/// </summary>
	public bool HasAchievement(int achievementId)
	{
		foreach(drAchievement achievement in achievements)
		{
			if(achievement.id == achievementId) return true;
		}
		
		return false;
	}
	
	public void ClearData()
	{
		data = null;
	}
	
	/// <summary>
	/// Only the argument's id is tested for zero. In that case both platformId strings are parsed
	/// as long, so "0123" and "123" match.
	/// </summary>
	public bool Equals(drUser user)
	{
		if(user == null) return false;
		
		// Users without an id are compared by their platform id
		if(user.id == 0)
		{
			return long.Parse(user.platformId) == long.Parse(this.platformId);
		}
		else
		{
			return user.id == this.id;
		}
	}
}
