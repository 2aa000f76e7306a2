using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Master container for all drAchievement objects in a game. It fetches the achievements defined for the
/// game and those of a user from the server, awards and unawards achievements by id, and loads achievement icons.
/// Requests are signed with the client's secret key and version id.
/// </summary>
public class drAchievements : MonoBehaviour{
	
	#region Public Properties
	//this is the latest achievement that was awarded, every successful Award call sets this value to that achievement
	private drAchievement _latestAchievement;
	
	/// <summary>
	/// Gets the latest achievement. Every successful call to {@link drAchievements.Award} sets this property to the drAchievement being awarded
	/// </summary>
	/// <value>The latest achievement.</value>
	public drAchievement latestAchievement{
		get {
			return _latestAchievement;
		}
		private set {
			_latestAchievement = value;
		}
	}
	
	//private
	private drAchievement[] _gameAchievements = new drAchievement[0];
	/// <summary>
	/// Contains all achievements for the game
	/// </summary>
	/// <value>The game achievements.</value>
	public drAchievement[] gameAchievements{
		get {
			return _gameAchievements;
		}
		private set {
			_gameAchievements = value;
		}
	}
	#endregion

	/**
	 * Awards an achievement.
	 * Calling this method can only award existing achievements.
	 *
	 * @param {drAchievement} achievement The achievement to award.
	 */
	public void Award( drAchievement achievement ) {
		// The coroutine runs on this component, so the caller cannot wait for it. To wait for the
		// result, yield the int overload through StartCoroutine.
		StartCoroutine(Award( achievement.id ));
	}

	/**
	 * Awards an achievement by ID.
	 *
	 * @param {int} achievementId The ID of the achievement to award.
	 *
	 * @public
	 */
	public IEnumerator Award( int achievementId ) {
		// generate signature
		string signatureHash = drClient.secretKey + drClient.versionId + achievementId;
		// The server has to rebuild this exact string (secret key, then version id, then
		// achievement id, with no separators) to check the signature, so the order must not
		// change.
		string sig = drUtil.drSha1.Sha1(signatureHash);
				
		// create the form for achievement sending
		WWWForm form = new WWWForm();
		form.AddField("_versionId", drClient.versionId);
		form.AddField("_sig", sig);
		form.AddField("achievementId", achievementId);
				
		
		//build address and send request to server
		string awardAchievementsUrl = drUtil.BuildUrl("achievements/award/", "");
		WWW www = new WWW(awardAchievementsUrl, form);
		yield return www;
				
		Hashtable result = drUtil.ProcessRequest(www, "drAchievements.Award", typeof(Hashtable)) as Hashtable;
		
		if( result != null ) {
			// This is set only when the server returns a Hashtable. A failed award leaves the
			// previous latestAchievement in place.
			latestAchievement = new drAchievement(result);
			drClient.Log("Awarded achievement: " + latestAchievement.name);
		}
	}
	/**
	 * Unawards an achievement by ID.
	 *
	 * @param {int} achievementId The ID of the achievement to unaward.
	 *
	 * @public
	 */
	public IEnumerator Unaward( int achievementId ) {
		// generate signature
		string signatureHash = drClient.secretKey + drClient.versionId + achievementId;
		string sig = drUtil.drSha1.Sha1(signatureHash);
				
		// create the form for achievement sending
		WWWForm form = new WWWForm();
		form.AddField("_versionId", drClient.versionId);
		form.AddField("_sig", sig);
		form.AddField("achievementId", achievementId);
				
		
		//build address and send request to server
		string awardAchievementsUrl = drUtil.BuildUrl("achievements/unaward/", "");
		WWW www = new WWW(awardAchievementsUrl, form);
		yield return www;
				
		Hashtable result = drUtil.ProcessRequest(www, "drAchievements.Unaward", typeof(Hashtable)) as Hashtable;
		
		if( result != null ) {
			drClient.Log("Unawarded achievement: " + achievementId);
		}
	}


	/**
	 * Fetches all achievements of the local user from the server.
	 */
	public IEnumerator FetchAchievements()
	{
		// A null userId selects the local user. Yielding the nested coroutine lets callers wait
		// until the achievements are stored.
		yield return StartCoroutine ( FetchAchievements (null) );
	}

	/**
	 * Fetches all user achievements from the server.
	 *
	 * @param {int} userId The ID to fetch achievements for. Passing 'null' fetchs achievements for the local user.
	 */
	public IEnumerator FetchAchievements( int? userId )
	{		
		// create the signature
		string signatureHash = drClient.secretKey + drClient.versionId + userId;
		// When userId is null it concatenates as an empty string, so the signature covers only the
		// secret key and version id. This matches the request, which then carries no userId field.
		string sig = drUtil.drSha1.Sha1(signatureHash);
		
		// build the get vars
		string getVars =  "?_versionId=" + drClient.versionId;
		getVars +=  "&_sig=" + sig;
		if(userId != null) {
			getVars +=  "&userId=" + userId;
		}
		
		// post the request
		string url = drUtil.BuildUrl("achievements/get-user-achievements/", getVars);
		WWW www = new WWW(url);
		yield return www;
		
		ArrayList result = drUtil.ProcessRequest(www, "drAchievements.FetchAchievements", typeof(ArrayList)) as ArrayList;
		
		if( result != null ) {
			drAchievement[] achievementsArray = ProcessAchievements( result );

			if( userId != null )
			{
				// get the user
				drClient.Log ("Fetched achievements for user " + userId);
				// userId is known to be non-null on this branch, so the conversion gets a value.
				drUser user = drClient.User.GetUser(System.Convert.ToInt32(userId));
				user.achievements = achievementsArray;
			}
			else
			{
				// get the local user
				drClient.Log ("Fetched achievements for local user.");
				drUser localUser = drClient.User.localUser;
				localUser.achievements = achievementsArray;
				
			}
		}
	}
	

	/**
	 * Fetches a list of all achievements defined for the current game.
	 */
	public IEnumerator FetchGameAchievements()
	{
		// create the signature
		string signatureHash = drClient.secretKey + drClient.versionId;
		string sig = drUtil.drSha1.Sha1(signatureHash);
		
		// build the get vars
		string getVars = "";
		getVars +=  "?_versionId=" + drClient.versionId;
		getVars +=  "&_sig=" + sig;
		
		// post the request
		string url = drUtil.BuildUrl("achievements/get-game-achievements/", getVars);
		WWW www = new WWW(url);
		yield return www;
		
		ArrayList result = drUtil.ProcessRequest(www, "drAchievements.FetchGameAchievements", typeof(ArrayList)) as ArrayList;
		
		if( result != null ) {
			// replace any existing achievements
			gameAchievements = ProcessAchievements( result );
			drClient.Log( "Fetched Game Achievements" );
		}
	}
	
	/**
	 * Fetch the icon of the achievement in this object from the web.
	 */
	public void FetchIcon( drAchievement achievement)
	{
		StartCoroutine(FetchIconCoroutine(achievement));
	}

	private IEnumerator FetchIconCoroutine(drAchievement achievement)
	{		
		
		// If the icon isn't loaded, fetch it from the web
		if (achievement.icon == null)
		{
			WWW www = new WWW(achievement.iconUrl);
			yield return www;
			
			if(www.error != null) {
				var errMsg = "Error: drAchievements.FetchIcon(): " + www.error;
				drClient.Log(errMsg);
			}
			else {
				achievement.icon = www.texture;
				drClient.Log("Loaded icon for achievement " + achievement.name);
			}
		}
	}
	
	/**
	 * Fetches a certain achievement by ID.
	 */
	public drAchievement GetAchievement( int id)
	{
		// This is a linear scan that returns the first achievement with a matching id. It returns
		// null when none matches, including before FetchGameAchievements has finished.
		foreach(drAchievement achievement in gameAchievements) {
			if(achievement.id == id) {
				return achievement;
			}
		}
		
		return null;
	}

	private static drAchievement[] ProcessAchievements( System.Collections.ArrayList result ) {
		// The output has the same length and order as the server list.
		drAchievement[] achievements = new drAchievement[ result.Count ];
		for( int i = 0; i < result.Count; i++ ) {
			Hashtable t = result[i] as Hashtable;
			achievements[i] = new drAchievement( t );
		}
		return achievements;
	}
}
