using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Handles fetching/posting scores to leaderboards.
/// </summary>
public class drLeaderboards : MonoBehaviour
{
	//MEMBER VARIABLES-----------------------------------------------
	private drLeaderboardEntry _userEntry;
	private List<drLeaderboard> leaderboards = new List<drLeaderboard>();
	
	//PROPERTIES-----------------------------------------------------
	/// <summary>
	/// Gets the entry for the local user.
	/// </summary>
	/// <value>The entry if it's been cached.</value>
	public drLeaderboardEntry userEntry {
		get{ return this._userEntry; }
		private set{ this._userEntry = value; }
	}
	
	//PUBLIC METHODS-------------------------------------------------
	/// <summary>
	/// Starts the coroutine to fetch all leaderboard entries.
	/// </summary>
	/// <param name="leaderboardId">Leaderboard identifier.</param>
	/// <param name="size">The size of the leaderboard.</param>
	public IEnumerator FetchEntries(int leaderboardId, int size) {
		// yield return on StartCoroutine makes the caller wait until the full fetch and caching
		// finish.
		yield return StartCoroutine(FetchEntries(leaderboardId, size, 0, false));
	}

	/// <summary>
	/// Starts the coroutine to fetch leaderboard entries for friends only.
	/// </summary>
	/// <param name="leaderboardId">Leaderboard identifier.</param>
	/// <param name="size">Size of the leaderboard.</param>
	/// <param name="friendsOnly">If set to <c>true</c>, get scores for friends only.</param>
	public IEnumerator FetchEntries(int leaderboardId, int size, bool friendsOnly) {
		yield return StartCoroutine(FetchEntries(leaderboardId, size, 0, friendsOnly));
	}
	
	/// <summary>
	/// Starts the coroutine to fetch leaderboard entries with an offset.
	/// </summary>
	/// <param name="leaderboardId">Leaderboard identifier.</param>
	/// <param name="size">Size of the leaderboard.</param>
	/// <param name="offset">Starting offset (rank).</param>
	public IEnumerator FetchEntries(int leaderboardId, int size, int offset) {
		yield return StartCoroutine(FetchEntries(leaderboardId, size, offset, false));
	}
	
	/// <summary>
	/// Fetches entries over WWW.
	/// </summary>
	/// <param name="leaderboardId">Leaderboard identifier.</param>
	/// <param name="size">Size of the leaderboard.</param>
	/// <param name="offset">Starting offset (rank).</param>
	/// <param name="friendsOnly">If set to <c>true</c>, get scores for friends only.</param>
	public IEnumerator FetchEntries(int leaderboardId, int size, int offset, bool friendsOnly) {
		//Build URL for request
		string p = drClient.secretKey + drClient.versionId + friendsOnly + leaderboardId + offset + drClient.appPlatform + size;
		// The signed string is the values run together with no separator, in a different order
		// from the query below. Adding, removing or reordering a value changes the hash. The bool
		// is appended as "True" or "False".
		string sig = drUtil.drSha1.Sha1(p);
		
		string parameters = "";
		parameters += "?_versionId=" + drClient.versionId;
		parameters += "&_sig=" + sig;
		parameters += "&leaderboardId="+leaderboardId;
		parameters += "&offset="+offset;
		parameters += "&size="+size;
		parameters += "&friends="+friendsOnly;
		parameters += "&platform="+drClient.appPlatform;
		
		string url = drUtil.BuildUrl("leaderboard/get-top-scores/", parameters);
		
		WWW www = new WWW(url);
		
		// Suspends the coroutine until the request completes, whether it succeeded or failed.
		yield return www;
		
		ArrayList result = drUtil.ProcessRequest(www, "drLeaderboards.FetchEntries", typeof(ArrayList)) as ArrayList;
		// On a null result the cache is left as it was, so earlier entries for this board stay
		// visible.
		if( result != null )
			yield return StartCoroutine(CacheEntries(result, leaderboardId));
	}
	
	/// <summary>
	/// Starts the coroutine to fetch user-centric leaderboard entries.
	/// Entries are fetched from above and below the user's rank.
	/// </summary>
	/// <param name="leaderboardId">Leaderboard identifier.</param>
	/// <param name="userId">User identifier.</param>
	/// <param name="pageUp">The number of ranks above the user to fetch.</param>
	/// <param name="pageDown">The number of ranks below the user to fetch.</param>
	/// <param name="friendsOnly">If set to <c>true</c>, entries are fetched for friends only.</param>
	public IEnumerator FetchUserCentricLeaderboard(int leaderboardId, int userId, int pageUp, int pageDown, bool friendsOnly) {
		//Build URL for request
		string p = drClient.secretKey + drClient.versionId + friendsOnly + leaderboardId + pageDown + pageUp + drClient.appPlatform + userId;
		// Signed order here is friendsOnly, leaderboardId, pageDown, pageUp, platform, userId, not
		// the order they appear in the query.
		string sig = drUtil.drSha1.Sha1(p);
		
		string parameters = "";
		parameters += "?_versionId=" + drClient.versionId;
		parameters += "&_sig=" + sig;
		parameters += "&leaderboardId="+leaderboardId;
		parameters += "&pageDown="+pageDown;
		parameters += "&pageUp="+pageUp;
		parameters += "&userId="+userId;
		parameters += "&friends="+friendsOnly;
		parameters += "&platform="+drClient.appPlatform;
		
		string url = drUtil.BuildUrl("leaderboard/get-user-leaderboard/", parameters);
		
		WWW www = new WWW(url);
		
		yield return www;
		
		ArrayList result = drUtil.ProcessRequest(www, "drLeaderboards.FetchUserLeaderboard", typeof(ArrayList)) as ArrayList;
		if( result != null )
			yield return StartCoroutine(CacheEntries(result, leaderboardId));
	}
	
	/// <summary>
	/// Starts the coroutine to fetch user leaderboard record.
	/// </summary>
	/// <param name="leaderboardId">Leaderboard identifier.</param>
	public IEnumerator FetchEntry(int leaderboardId) {
		yield return StartCoroutine(FetchEntry(leaderboardId, drClient.User.localUser.id ));
	}
	
	/// <summary>
	/// Starts the coroutine to fetch user leaderboard record.
	/// </summary>
	/// <param name="leaderboardId">Leaderboard identifier.</param>
	/// <param name="userId">User identifier.</param>
	public IEnumerator FetchEntry(int leaderboardId, int userId) {
		
		// Cleared before the request so that a failed fetch leaves userEntry null instead of
		// holding a previous user's or board's record.
		if( this.userEntry != null )
			this.userEntry = null;
		
		//Build URL for request
		string p = drClient.secretKey + drClient.versionId + leaderboardId + drClient.appPlatform + userId;
		string sig = drUtil.drSha1.Sha1(p);
		
		string parameters = "";
		parameters += "?_versionId=" + drClient.versionId;
		parameters += "&_sig=" + sig;
		parameters += "&leaderboardId="+leaderboardId;
		parameters += "&platform="+drClient.appPlatform;
		parameters += "&userId="+userId;
		
		string url = drUtil.BuildUrl("leaderboard/get-user-record/", parameters);
		
		WWW www = new WWW(url);
		
		yield return www;
		
		Hashtable result = drUtil.ProcessRequest(www, "drLeaderboards.FetchUserRecord", typeof(Hashtable)) as Hashtable;
		if( result != null )
			this.userEntry = new drLeaderboardEntry(result);
	}
	
	/// <summary>
	/// Starts the coroutine to load leaderboard information.
	/// </summary>
	/// <param name="leaderboardId">Leaderboard identifier.</param>
	IEnumerator FetchLeaderboardInfo(int leaderboardId) {
		//Build URL for request
		string p = drClient.secretKey + drClient.versionId + leaderboardId;
		string sig = drUtil.drSha1.Sha1(p);
		
		string parameters = "";
		parameters += "?_versionId=" + drClient.versionId;
		parameters += "&_sig=" + sig;
		parameters += "&leaderboardId="+leaderboardId;
		
		string url = drUtil.BuildUrl("leaderboard/get-leaderboard-info/", parameters);
		
		WWW www = new WWW(url);
		
		yield return www;
		
		Hashtable result = drUtil.ProcessRequest(www, "drLeaderboards.FetchLeaderboardInfo", typeof(Hashtable)) as Hashtable;
		
		if( result != null ) {
			//NOTE: Only cache the basic info. DO NOT attempt to cache the entries, as they
			//		are lost upon deserialization.
			
			//See if the leaderboard already exists
			//(we don't want to overwrite its data)
			drLeaderboard leaderboard = this.GetLeaderboard(leaderboardId);
			
			//If it doesn't, create it
			if( leaderboard == null ) {
				// Only added when absent, so GetLeaderboard never finds two boards with one id.
				leaderboard = new drLeaderboard(result);
				this.leaderboards.Add(leaderboard);
			}
			//Otherwise, just update the info
			else
				leaderboard.SetInfo(result);
		}
	}
	
	/// <summary>
	/// Starts the coroutine to post a score to a leaderboard.
	/// This function posts as the local user.
	/// </summary>
	/// <param name="leaderboardId">Leaderboard identifier.</param>
	/// <param name="score">Score.</param>
	public IEnumerator PostScore(int leaderboardId, int score) {
		// An empty array means only the leaderboard id and score are signed and posted.
		yield return StartCoroutine(PostScore(leaderboardId, score, new object[]{}));
	}
	
	/// <summary>
	/// Starts the coroutine to post a score to a leaderboard.
	/// This function posts as the local user.
	/// </summary>
	/// <param name="leaderboardId">Leaderboard identifier.</param>
	/// <param name="score">Score.</param>
	/// <param name="vals">Secondary values. This can be anything. To be displayed on the leaderboard with the entry.</param>
	public IEnumerator PostScore(int leaderboardId, int score, object[] vals) {
		string p = drClient.secretKey + drClient.versionId + leaderboardId + score;
		// Null secondary values are left out of the signed string, matching the form below, which
		// also skips them; non-null values are appended with no separator in array order.
		foreach( object val in vals )
			if( val != null ) p += "" + val;
		
		string sig = drUtil.drSha1.Sha1(p);
		
		WWWForm form = new WWWForm();
		form.AddField("_versionId", drClient.versionId);
		form.AddField("_sig", sig);
		form.AddField("leaderboardId", leaderboardId);
		form.AddField("score", score);
		int i=0;
		// i advances even for null values, so each field keeps its array position: {a, null, c}
		// posts val1=a and val3=c, while the signature above covers only "a" then "c".
		foreach( object val in vals ) {
			if( val != null )
				form.AddField("val" + (i+1), val.ToString());
			i++;
		}
		
		// The score goes in a POST form body, so no query string is added to the URL.
		string url = drUtil.BuildUrl("leaderboard/post-score/");
		WWW www = new WWW(url, form);
		
		yield return www;
		
		object success = drUtil.ProcessRequest(www, "drLeaderboards.PostScore", typeof(int) );
		if( success != null ) {
			// A successful request can still report failure; only a value of 1 counts as posted.
			if( System.Convert.ToInt32(success) == 1 )
				drClient.Log("Posted new score.");
			else
				drClient.Log("Failed to posted score.");
		}
	}
	
	/// <summary>
	/// Gets a leaderboard.
	/// </summary>
	/// <returns>The leaderboard, if it's been cached; otherwise null.</returns>
	/// <param name="leaderboardId">Leaderboard identifier.</param>
	public drLeaderboard GetLeaderboard(int leaderboardId) {
		// Linear search; returns the first board whose id matches, or null when none is cached.
		foreach (drLeaderboard leaderboard in leaderboards)
			if( leaderboard.id == leaderboardId )
				return leaderboard;
		
		return null;
	}
	
	/// <summary>
	/// Caches the leaderboard entries.
	/// </summary>
	/// <returns>IEnumerator.</returns>
	/// <param name="result">Result.</param>
	/// <param name="leaderboardId">Leaderboard identifier.</param>
	private IEnumerator CacheEntries(ArrayList result, int leaderboardId) {
		drLeaderboard leaderboard = GetLeaderboard( leaderboardId );
		if( leaderboard == null ) {
			drClient.Log("Fetching information for leaderboard " + leaderboardId);
			// Unknown leaderboard: load its info first, then retry caching. The check below stops
			// the retry when the info request fails, so entries are dropped instead of looping.
			yield return StartCoroutine(FetchLeaderboardInfo(leaderboardId));
			if( GetLeaderboard( leaderboardId ) != null )
				yield return StartCoroutine(CacheEntries(result, leaderboardId));
		} else {
			List<drLeaderboardEntry> list = new List<drLeaderboardEntry>(result.Count);
			// Every element must be a Hashtable; any other element type throws
			// InvalidCastException in this loop.
			foreach( Hashtable hashtable in result )
				list.Add(new drLeaderboardEntry(hashtable));
			
			// Replaces the whole entries array, so earlier pages or user-centric results for this
			// board are discarded.
			leaderboard.entries = list.ToArray();
			
			drClient.Log("Loaded entries for leaderboard " + leaderboardId);
		}
	}
	
	//UI STUFF----------------------------------------------------
	/// <summary>
	/// Embed a leaderboard on your OnGUI function.
	/// This is a convenience method for debugging.
	/// Always hides secondary values from the leaderboard.
	/// </summary>
	/// <param name="leaderboardId">Leaderboard identifier.</param>
	public void Embed(int leaderboardId) {
		Embed(leaderboardId, 80f);
	}
	
	/// <summary>
	/// Embed a leaderboard on your OnGUI function.
	/// This is a convenience method for debugging.
	/// Always hides secondary values from the leaderboard.
	/// </summary>
	/// <param name="leaderboardId">Leaderboard identifier.</param>
	/// <param name="colWidth">Column width.</param>
	public void Embed(int leaderboardId, float colWidth) {
		drLeaderboard leaderboard = this.GetLeaderboard(leaderboardId);
		if( leaderboard == null )
			return;
		
		GUILayout.BeginHorizontal();

		// Header and row cells use the same widths and the same null checks so columns line up.
		// With the default 80: rank and score 40, name 160, val1 and val2 80, val3 160.
		GUILayout.Label("Rank", GUILayout.Width(colWidth / 2f));
		GUILayout.Label("Name", GUILayout.Width(colWidth * 2f));
		GUILayout.Label("Score", GUILayout.Width(colWidth / 2f));
		// A secondary column is shown only when the board names it; the matching cell in each row
		// uses the same test.
		if( leaderboard.val1Name != null )
			GUILayout.Label(leaderboard.val1Name, GUILayout.Width(colWidth));
		if( leaderboard.val2Name != null )
			GUILayout.Label(leaderboard.val2Name, GUILayout.Width(colWidth));
		if( leaderboard.val3Name != null )
			GUILayout.Label(leaderboard.val3Name, GUILayout.Width(colWidth*2f));
		
		GUILayout.EndHorizontal ();
		
		//Entries are either null or empty
		if( leaderboard.entries.Length > 0 ) {
			foreach (drLeaderboardEntry entry in leaderboard.entries) {
				GUILayout.BeginHorizontal();
	
				GUILayout.Label(""+entry.rank, GUILayout.Width(colWidth / 2f));
				//NOTE: Showing e-mail as username in editor, platformName on an iOS device.
				//This is effectively so you don't have to enter in username on the portal,
				//therefore simplifying testing.
				if( drClient.platform == drClient.drPlatform.Editor )
					GUILayout.Label(entry.user.username, GUILayout.Width(colWidth * 2f));
				else
					GUILayout.Label(entry.user.platformName, GUILayout.Width(colWidth * 2f));
				GUILayout.Label(""+entry.score, GUILayout.Width(colWidth / 2f));
				if( leaderboard.val1Name != null )
					GUILayout.Label(entry.val1, GUILayout.Width(colWidth));
				if( leaderboard.val2Name != null )
					GUILayout.Label(entry.val2, GUILayout.Width(colWidth));
				if( leaderboard.val3Name != null )
					GUILayout.Label(entry.val3, GUILayout.Width(colWidth*2f));
				
				GUILayout.EndHorizontal ();
			}
		} else {
			GUILayout.Label("No scores!");
		}
	}
}
