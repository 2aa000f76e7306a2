/*
 * Configures and starts a game-platform client that persists across scene loads. Awake copies the
 * inspector settings into static fields and attaches each service component, so other code can
 * reach the settings and services through drClient's statics. Start then runs as a coroutine, in
 * order: it detects the platform, checks the settings, signs in a test user when running in the
 * editor, resolves networking server addresses, renames the game object, fetches the local player
 * profile and game achievements, and finally sets isReady. Static PauseGame and ResumeGame save
 * and restore Time.timeScale.
 */
using UnityEngine;
using System;
using System.Collections;
using DR_Enums;
using DR_Responses;

public class drClient : MonoBehaviour
{
	/// <summary>
	/// Maximum number of local-user fetches in FetchLocalPlayerProfile, with a one-second wait
	/// after each failed fetch.
	/// </summary>
	private const int userFetchAttempts = 10;

	public static Version		clientVersion		= new Version("1.2");
	public static string		appPlatform			= "solvobex";
	/// <summary>
	/// Set once by DeterminePlatform at the start of Start, and stays UNKNOWN for any runtime that
	/// method does not match.
	/// </summary>
	public static drPlatform	platform			= drPlatform.UNKNOWN;
	public static float			gameTime			= Time.timeScale;
	
	public string	solvoBexVersionSecretKey	 = "";
	public int		solvoBexVersionId			 = 0;
	public bool		useDrServers				 = true;
	public string	testUsername				 = "";
	public string	testPassword				 = "";
	public static string apiUrl		  		= "https://api.gameplatform.example/api/";
	public static string apiVersion	  = "1";
	/// <summary>
	/// versionId and secretKey are overwritten in Awake from the inspector fields, so these initial
	/// values only hold before Awake runs.
	/// </summary>
	public static int versionId		  = 0;
	public static string secretKey	   = "";

	public GUISkin solvoBexGuiSkin;
	public static GUISkin guiSkin;
	public static drConsole Console;
	public static drUsers User;
	public static drLeaderboards Leaderboard;
	public static drSocialPublishing SocialPublishing;
	public static drDataStore DataStore;
	public static drAchievements Achievement;
	public static drLockers Locker;
	public static drStorefront Storefront;
	public static drWallets Wallet;
	public static drUtil Util;
	public static drToken Token;

	/// <summary>
	/// The three IPs are filled by GetServerIPs, and the ports are fixed here. They reach
	/// MasterServer and Network only when all three lookups succeed.
	/// </summary>
	private string	masterServerIP				 = "";
	private int		masterServerPort			 = 12345;
	private string	natFacilitatorIP			 = "";
	private int		natFacilitatorPort			 = 50000;
	private string	connectionTesterIP			 = "";
	private int		connectionTesterPort		 = 10735;
	public bool		getLocalUserOnStart			 = true;
	public bool		getGameAchievementsOnStart	 = true;

	public bool			developmentMode			  = true;
	public static bool	devMode					  = false;

	/// <summary>
	/// isReady becomes true at the end of Start even when the profile fetch failed, so callers
	/// should also check failedToInitialize.
	/// </summary>
	public static bool	isReady					  = false;
	public static bool	failedToInitialize		  = false;

	public int			tokenExpiry				  = 60;
	public static int	expiry					  = 0;

	public KeyCode	consoleToggleKey		= KeyCode.BackQuote;
	public static KeyCode consoleKey		= KeyCode.BackQuote;

	public enum drPlatform
	{
		WebSupported,
		WebUnknown,
		Editor,
		Standalone,
		UNKNOWN,
	}
	
	/// <summary>
	/// The services are added here, before Start runs, because Start uses Console and Util right
	/// away. The static copies let those components read settings without a reference to this
	/// instance.
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad(this);
		
		versionId = solvoBexVersionId;
		secretKey = solvoBexVersionSecretKey;
		guiSkin = solvoBexGuiSkin;
		devMode = developmentMode;
		expiry = tokenExpiry;
		consoleKey = consoleToggleKey;

		Console = gameObject.AddComponent<drConsole>();
		User = gameObject.AddComponent<drUsers>();
		Leaderboard = gameObject.AddComponent<drLeaderboards>();
		SocialPublishing = gameObject.AddComponent<drSocialPublishing>();
		DataStore = gameObject.AddComponent<drDataStore>();
		Achievement = gameObject.AddComponent<drAchievements>();
		Locker = gameObject.AddComponent<drLockers>();
		Storefront = gameObject.AddComponent<drStorefront>();
		Wallet = gameObject.AddComponent<drWallets>();
		Util = gameObject.AddComponent<drUtil>();
		Token = gameObject.AddComponent<drToken>();
	}
	
	// Use this for initialization
	IEnumerator Start()
	{
		DeterminePlatform();
		Console.Log("Using platform: "+platform);
		Console.Log("Using app platform: "+appPlatform);
		
		CheckRequiredInformation();
		
		// Only in the editor is a session fetched with the test credentials, and this happens
		// before any other API call. CheckRequiredInformation has already warned if the
		// credentials are empty.
		if(platform == drPlatform.Editor)
		{
			yield return StartCoroutine(Util.FetchSession(testUsername, testPassword));
		}
		
		if(useDrServers == true)
		{
			yield return StartCoroutine(GetServerIPs());
		}
		
		// The name becomes a SHA-1 hash of the secret key, the current time and a random integer
		// from 0 to 9998, because the integer Random.Range excludes its maximum.
		gameObject.name = (drUtil.drSha1.Sha1(""+secretKey+Time.time+UnityEngine.Random.Range(0,9999).ToString()));
		
		if(getLocalUserOnStart == true)
		{
			yield return StartCoroutine(FetchLocalPlayerProfile());
		}
		
		if(getGameAchievementsOnStart == true)
		{
			yield return StartCoroutine(Achievement.FetchGameAchievements());
		}
		// Reached even when the local user could not be fetched; that case sets failedToInitialize
		// before it returns early from the profile fetch.
		isReady = true;
	}

	void OnFailedToConnectToMasterServer(NetworkConnectionError info) {
        Console.Log( "Error: drClient.OnFailedToConnectToMasterServer(): " +  MasterServer.ipAddress + ":" + MasterServer.port + " (" + info + ")" );
    }

	public IEnumerator FetchLocalPlayerProfile()
	{
		// The public overload fetches everything: the user image, the friends and the friends'
		// images.
		yield return StartCoroutine(FetchLocalPlayerProfile(true, true, true));
	}

	/// <summary>
	/// Only runs for app platform "solvobex" or a supported web platform. Up to 10 fetches with a 1
	/// second wait after each failure, so about 10 s of waiting before giving up.
	/// </summary>
	private IEnumerator FetchLocalPlayerProfile(bool getLocalUserImage, bool getFriends, bool getFriendsImage)
	{
		// When this check fails, nothing is fetched and failedToInitialize stays false. For
		// example, a web page with ?platform=other sets appPlatform to "other" and leaves platform
		// at WebUnknown.
		if(drClient.appPlatform == "solvobex" || drClient.platform == drClient.drPlatform.WebSupported)
		{
			for(int i=1; i<=userFetchAttempts; i++)
			{
				Console.Log("Attempt "+i+" to fetch local user");
				yield return StartCoroutine(User.FetchLocalUser());
				// The loop breaks before the wait, so a success on attempt 3 costs two seconds of
				// waiting.
				if(User.localUser != null) break;
				yield return new WaitForSeconds(1);//For some reason fast get calls can cause requests to not count, so wait a second
			}
			
			if(User.localUser == null)
			{
				failedToInitialize = true;
				yield break;
			}
			
			if(getLocalUserImage == true)
			{
				yield return StartCoroutine(User.FetchImage(User.localUser.id));
			}
			
			if(getFriends == true)
			{
				if(User.localUser == null)
				{
					failedToInitialize = true;
				}
				else if(drClient.platform == drClient.drPlatform.WebSupported)
				{
					yield return StartCoroutine(User.FetchAppFriends());
					drUser[] friends = User.localUser.appFriends;
					
					if(getFriendsImage == true)
					{
						// Images are fetched one after another, each coroutine finishing before
						// the next starts.
						for(int i=0, length=friends.Length; i<length; i++)
						{
							drUser friend = friends[i];
							yield return StartCoroutine(User.FetchImage(friend.id));
						}
					}
				}
				// This flag is set even when no friends were loaded, as on non-web platforms.
				User.localUser.hasFetchedFriends = true;
			}
		}
	}
	
	void CheckRequiredInformation()
	{
		// Only logs; initialization carries on with the missing values.
		if(secretKey.Length == 0) Console.Log("Error: drClient.CheckRequiredInformation(): Secret key has not been set.");
		if(versionId == 0) Console.Log("Error: drClient.CheckRequiredInformation(): Version ID has not been set.");
		
		if(platform == drPlatform.Editor)
		{
			if(testUsername == "" || testPassword == "") Console.Log("Warning: drClient.CheckRequiredInformation(): Test username or password not set. API calls will not work in IDE.");
		}
	}
	
	/// <summary>
	/// Resolves the three hostnames through the API in sequence and takes each response body as the
	/// IP string. Successful lookups update the private fields even when another lookup fails.
	/// </summary>
	IEnumerator GetServerIPs()
	{
		bool hasError = false;

		WWW www = new WWW(apiUrl+"ip/resolve/hostname/masterserver.gameplatform.example");
		yield return www;

		if(www.error != null)
		{
			Console.Log("Error: drClient.GetServerIPs(): "+www.error);
			hasError = true;
		}
		else
		{
			masterServerIP = www.data;
		}

		www = new WWW(apiUrl+"ip/resolve/hostname/facilitator.gameplatform.example");
		yield return www;
		
		if(www.error != null)
		{
			Console.Log("Error: drClient.GetServerIPs(): "+www.error);
			hasError = true;
		}
		else
		{
			natFacilitatorIP = www.data;
		}
		
		www = new WWW(apiUrl+"ip/resolve/hostname/connectiontester.gameplatform.example");
		yield return www;

		if(www.error != null)
		{
			Console.Log("Error: drClient.GetServerIPs(): "+www.error);
			hasError = true;
		}
		else
		{
			connectionTesterIP = www.data;
		}

		if(hasError == false)
		{
			MasterServer.ipAddress = masterServerIP;
			MasterServer.port = masterServerPort;
			Network.natFacilitatorIP = natFacilitatorIP;
			Network.natFacilitatorPort = natFacilitatorPort;
			Network.connectionTesterIP = connectionTesterIP;
			Network.connectionTesterPort = connectionTesterPort;
		}
	}
	
	/// <summary>
	/// Maps Application.platform, then for web players reads the platform from the page's source
	/// URL. For example, a source ending in ?platform=facebook yields "facebook" and becomes
	/// WebSupported.
	/// </summary>
	void DeterminePlatform()
	{
		drPlatform p = drPlatform.UNKNOWN;
		
		switch(Application.platform)
		{
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.WindowsEditor:
			p = drPlatform.Editor;
			break;
		case RuntimePlatform.OSXPlayer:
		case RuntimePlatform.OSXDashboardPlayer:
		case RuntimePlatform.WindowsPlayer:
			p = drPlatform.Standalone;
			break;
		case RuntimePlatform.WindowsWebPlayer:
		case RuntimePlatform.OSXWebPlayer:
			p = drPlatform.WebUnknown;
			break;
		default:
			p = drPlatform.UNKNOWN;
			break;
		}
		
		if(p == drPlatform.WebUnknown)
		{
			string source = Application.srcValue;
			string platformKey = "?platform=";
			int pos = source.IndexOf(platformKey);
			
			if(pos != -1)
			{
				pos += platformKey.Length;
				// Everything after the key is taken, so ?platform=facebook&x=1 gives
				// "facebook&x=1". That value sets appPlatform but does not match below, so the
				// platform stays WebUnknown.
				string setPlatform = source.Substring(pos);
				if(setPlatform.Length > 0)
				{
					appPlatform = setPlatform;
				}
				
				// An empty value after the key leaves appPlatform at its previous value,
				// "solvobex" by default.
				if(appPlatform.Length > 0)
				{
					if(appPlatform == "facebook" || appPlatform == "myspace")
					{
						p = drPlatform.WebSupported;
					}
				}
			}
		}
		platform = p;
	}
	
	public static void PauseGame()
	{
		// Pair each PauseGame with a ResumeGame. A second PauseGame before resuming records 0, so
		// ResumeGame would keep time stopped.
		gameTime = Time.timeScale;
		Time.timeScale = 0f;
	}
	
	public static void ResumeGame()
	{
		Time.timeScale = gameTime;
	}
	
	public static void Log(object message)
	{
		// Goes through the static Console, which exists only after Awake has run.
		Console.Log(message);
	}
}
