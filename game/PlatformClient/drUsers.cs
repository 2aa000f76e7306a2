/*
 * Fetches user profiles and friend lists with signed requests and caches them as drUser objects in
 * one list. The local user is whichever entry sits first in that list, so the local profile must
 * be fetched before any other. FetchUser and FetchLocalUser add profiles through ParseUser, which
 * skips ids already cached. FetchAppFriends fetches the local user first when needed. FetchImage
 * works only for users already in the cache.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class drUsers : MonoBehaviour
{
	private List<drUser> users = new List<drUser>();
	public drUser localUser { get { return (users.Count == 0) ? null : users[0]; } }
	
	
	public IEnumerator FetchLocalUser() {
		yield return StartCoroutine( FetchUser(null) );
	}
	
	
	public IEnumerator FetchUser(int? userId) {
		// Only explicit ids are checked against the cache; a null id always sends a request, and
		// ParseUser then ignores the result if that id is already stored.
		if (userId != null && GetUser(Convert.ToInt32(userId)) != null) {
			drClient.Log("User " + userId + " already cached. Fetch cancelled.");
			yield break;
		}
		
		//------ Compile the url and other base data needed for the request ------//
		//
		string urlWithoutSig = "";
		// The userId joins the signed string only when it is also sent in the query, so the
		// signature covers the same values as the parameters.
		if (userId == null)
			urlWithoutSig = drClient.secretKey + drClient.versionId + drClient.appPlatform;
		else
			urlWithoutSig = drClient.secretKey + drClient.versionId + drClient.appPlatform + userId;
		
		string sig = drUtil.drSha1.Sha1(urlWithoutSig);

		//
		string url = "";
		url += "?_versionId=" + drClient.versionId;
		url += "&_sig=" + sig;
		url += "&platform=" + drClient.appPlatform;
		if (userId != null)
			url += "&userId=" + userId;
		
		
		//
		string apiRoute = drUtil.BuildUrl("profiles/get-user-profile/", url);
		
		//
		WWW request = new WWW(apiRoute);
		yield return request;
		
		
		// An explicit cast: a null result passes through, but any non-Hashtable result would throw
		// InvalidCastException here.
		Hashtable profile = (Hashtable) drUtil.ProcessRequest(request, "drProfiles.FetchLocalUserProfile", typeof(Hashtable));
		if (profile != null) {
			ParseUser(profile);
		}
	}

	public IEnumerator FetchAppFriends() {
		// Friend ids are recorded on localUser, so the coroutine stops if the local profile still
		// cannot be fetched.
		if (localUser == null) {
			yield return StartCoroutine(FetchLocalUser());
			if (localUser == null) yield break;
		}
		
		//------ Compile the url and other base data needed for the request ------//
		//
		string urlWithoutSig = drClient.secretKey + drClient.versionId + drClient.appPlatform;
		string sig = drUtil.drSha1.Sha1(urlWithoutSig);
		
		//
		string url = "";
		url += "?_versionId=" + drClient.versionId;
		url += "&_sig=" + sig;
		url += "&platform=" + drClient.appPlatform;
		
		
		//
		string apiRoute = drUtil.BuildUrl("friends/get-app-friends/", url);
		
		//
		WWW request = new WWW(apiRoute);
		yield return request;
		
		
		//------ Parse and store the user's app friends ------//
		//
		ArrayList processedFriends = drUtil.ProcessRequest(request, "drProfiles.FetchMyAppFriends", typeof(ArrayList)) as ArrayList;
		// With an empty list or a failed request, hasFetchedFriends stays false.
		if (processedFriends == null) yield break;
		if (processedFriends.Count == 0) {
			drClient.Log("You have no app friends");
			yield break;
		}
		foreach (Hashtable friend in processedFriends) {
			drUser user = new drUser(friend);
			// An already cached friend keeps its existing drUser object and the new one is
			// dropped, but the id is still added to the local user's app friends.
			if (GetUser(user.id) == null)
				users.Add(user);
			
			localUser.AddAppFriend(user.id);
		}
		
		// Set only after every returned friend has been processed.
		localUser.hasFetchedFriends = true;
	}
	
	
	public IEnumerator FetchAllFriends() {
		//------ Compile the url and other base data needed for the request ------//
		//
		string urlWithoutSig = drClient.secretKey + drClient.versionId + drClient.appPlatform;
		string sig = drUtil.drSha1.Sha1(urlWithoutSig);
		
		//
		string url = "";
		url += "?_versionId=" + drClient.versionId;
		url += "&_sig=" + sig;
		url += "&platform=" + drClient.appPlatform;
		
		//
		string apiRoute = drUtil.BuildUrl("friends/get-all-friends/", url);
		
		//
		WWW request = new WWW(apiRoute);
		yield return request;
		
		
		
		//------ Parse and store the user's app friends ------//
		//
		ArrayList processedFriends = drUtil.ProcessRequest(request, "drProfiles.FetchMyAppFriends", typeof(ArrayList)) as ArrayList;
		if (processedFriends == null) yield break;
		if (processedFriends.Count == 0) {
			drClient.Log("You have no friends");
			yield break;
		}
		// Each entry's platformProfile table goes to the local user only; these friends are not
		// added to the user cache, so GetUser will not find them.
		foreach (Hashtable friend in processedFriends) {
			localUser.AddSocialNetworkFriend((Hashtable) friend["platformProfile"]);
		}
	}


	public IEnumerator FetchImage(int userId) {
		drUser user = GetUser(userId);
		if (user == null) {
			drClient.Log("Cannot fetch image for user " + userId + "; this uuser has not been fetched yet");
			yield break;
		}
		
		// Downloads only when the user has platform info and no image yet, so repeated calls do
		// not download the picture again.
		if (user.hasPlatformInfo && user.platformImage == null) {
			//------ Download the profile image ------//
			//
			string imageUrl = user.platformPictureUrl;
			
			//
			WWW request = new WWW(imageUrl);
			yield return request;
			
			//
			if (request.error != null) {
				drClient.Log("Error: drProfiles.FetchImage(): " + request.error);
				yield break;
			}
			else {
				drClient.Log("Loaded profile picture for user" + userId.ToString());
				Texture2D image = request.texture;
				// Keeps the texture alive across scene loads so the image cached on the user
				// survives scene changes.
				DontDestroyOnLoad(image);
				user.platformImage = image;
			}
		}
	}


	public void ParseUser(Hashtable profile) {
		if (profile["userId"] == null)  {
			drClient.Log ("Error: drProfiles.ParseUserProfile(): Bad profile given");
			return;
		}
		
		
		int userId = Convert.ToInt32(profile["userId"]);
		drUser existingUser = GetUser(userId);
		// An existing entry is never updated, so the first profile parsed for an id is the one
		// that stays.
		if (existingUser == null) {
			drUser user = new drUser(profile);
			users.Add(user);
			drClient.Log("Fetched profile " + profile["userId"].ToString());
		}
	}
	
	/// <summary>
	/// Linear search over the cache, returning the first match or null when no user has the id.
	/// </summary>
	public drUser GetUser(int userId) {
		foreach(drUser user in users) {
			if (user.id == userId)
				return user;
		}
		return null;
	}
}
