/*
 * Tests the client's start-up, platform detection, request handling, user cache, console and pause
 * clock, each through its own disposable Session, by checking static state and the log. Most tests
 * call Ready before reading anything that start-up sets. Run takes host commands such as key,
 * button, wait and show, and returns text in which the GUI stub records a window as its title
 * followed by a colon, and a button by its label.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class ClientTests
{
	/// <summary>
	/// Reaches the client through the object that holds the console; in the stub, GetComponent
	/// gives the first component of that type, or null if there is none.
	/// </summary>
	private static drClient Client() { return drClient.Console.gameObject.GetComponent<drClient>(); }

	[Fact]
	public void TheClientStartsOnASupportedWebPage()
	{
		using (Session s = new Session())
		{
			s.Ready();
			Assert.False(drClient.failedToInitialize);
			Assert.Equal(drClient.drPlatform.WebSupported, drClient.platform);
			Assert.Contains("Using app platform: facebook", s.Log);
			Assert.DoesNotContain("Error", s.Log);
			Assert.Equal("127.0.0.1", MasterServer.ipAddress);
			Assert.Equal(12345, MasterServer.port);
			Assert.Equal("127.0.0.1", Network.natFacilitatorIP);
			Assert.Equal(10735, Network.connectionTesterPort);
			Assert.Equal(1, drClient.User.localUser.id);
			Assert.NotNull(drClient.User.localUser.platformImage);
			// Only user 2 counts as an app friend here, which is why a later test finds user 2
			// already cached.
			Assert.Equal(new[] { 2 }, drClient.User.localUser.appFriends.Select(f => f.id));
			Assert.True(drClient.User.localUser.hasFetchedFriends);
			Assert.Equal(2, drClient.Achievement.gameAchievements.Length);
			Assert.Equal(44, drClient.versionId);
		}
	}

	[Fact]
	public void TheEditorSignsInWithTheTestAccount()
	{
		using (Session s = new Session(RuntimePlatform.WindowsEditor))
		{
			s.Ready();
			Assert.Contains("Signed in as tester", s.Log);
			Assert.Equal(drClient.drPlatform.Editor, drClient.platform);
			Assert.Equal("tester", drClient.User.localUser.username);
			Assert.False(drClient.failedToInitialize);
		}
	}

	[Fact]
	public void AWrongPasswordLeavesTheClientFailed()
	{
		using (Session s = new Session(RuntimePlatform.WindowsEditor))
		{
			// The password is set before Ready so that the sign-in made during start-up uses it;
			// the log then shows ten attempts before localUser stays null.
			Client().testPassword = "wrong";
			s.Ready();
			Assert.Contains("Error: drUtil.FetchSession(): Wrong username or password", s.Log);
			Assert.Contains("Attempt 10 to fetch local user", s.Log);
			Assert.Null(drClient.User.localUser);
			Assert.True(drClient.failedToInitialize);
		}
	}

	[Fact]
	public void MissingSecretKeyAndVersionAreLogged()
	{
		using (Session s = new Session(RuntimePlatform.WindowsPlayer))
		{
			// Both values are blanked, and both errors must appear, so one missing value does not
			// hide the other from the check.
			drClient.secretKey = "";
			drClient.versionId = 0;
			s.Ready();
			Assert.Contains("Error: drClient.CheckRequiredInformation(): Secret key has not been set.", s.Log);
			Assert.Contains("Error: drClient.CheckRequiredInformation(): Version ID has not been set.", s.Log);
			Assert.True(drClient.failedToInitialize);
		}
	}

	/// <summary>
	/// Worked cases: on a web player, the app platform is the text after "platform=", so
	/// "facebook&amp;x=1" is kept whole and counts as unknown. A page with no parameter gives the
	/// default app platform. An editor ignores the page address, a dashboard player counts as
	/// standalone, and a Linux player counts as unknown.
	/// </summary>
	[Theory]
	[InlineData(RuntimePlatform.WindowsWebPlayer, "http://localhost/g.unity3d?platform=facebook", drClient.drPlatform.WebSupported, "facebook")]
	[InlineData(RuntimePlatform.OSXWebPlayer, "http://localhost/g.unity3d?platform=myspace", drClient.drPlatform.WebSupported, "myspace")]
	[InlineData(RuntimePlatform.OSXWebPlayer, "http://localhost/g.unity3d?platform=facebook&x=1", drClient.drPlatform.WebUnknown, "facebook&x=1")]
	[InlineData(RuntimePlatform.WindowsWebPlayer, "http://localhost/g.unity3d", drClient.drPlatform.WebUnknown, "solvobex")]
	[InlineData(RuntimePlatform.OSXEditor, "?platform=facebook", drClient.drPlatform.Editor, "solvobex")]
	[InlineData(RuntimePlatform.OSXDashboardPlayer, "", drClient.drPlatform.Standalone, "solvobex")]
	[InlineData(RuntimePlatform.LinuxPlayer, "", drClient.drPlatform.UNKNOWN, "solvobex")]
	public void ThePlatformComesFromTheRuntimeAndThePageAddress(RuntimePlatform runtime, string page, drClient.drPlatform expected, string appPlatform)
	{
		using (Session s = new Session())
		{
			Application.platform = runtime;
			Application.srcValue = page;
			// Ready is not called, so the platform comes only from the two inputs set just above.
			Engine.Send(Client(), "DeterminePlatform");
			Assert.Equal(expected, drClient.platform);
			Assert.Equal(appPlatform, drClient.appPlatform);
		}
	}

	[Fact]
	public void ProcessRequestLogsErrorsAndGivesTheTypeAskedFor()
	{
		using (Session s = new Session())
		{
			s.Ready();
			// The calls cover failures in order: a transport failure, an error sent by the server,
			// an answer that cannot be parsed, and an answer of the wrong shape. Each gives null
			// and a log line prefixed with the caller's name.
			Assert.Null(drUtil.ProcessRequest(new WWW("http://127.0.0.1:1/"), "Test.Transport", typeof(int)));
			Assert.Contains("Error: Test.Transport(): ", s.Log);
			Assert.Null(drUtil.ProcessRequest(new WWW(drUtil.BuildUrl("leaderboard/get-user-record/", "?leaderboardId=1&userId=99")), "Test.Server", typeof(Hashtable)));
			Assert.Contains("Error: Test.Server(): No score for user 99", s.Log);
			Assert.Null(drUtil.ProcessRequest(new WWW(drClient.apiUrl + "ip/resolve/hostname/x"), "Test.Unreadable", typeof(string)));
			Assert.Contains("Error: Test.Unreadable(): Unreadable answer: 127.0.0.1", s.Log);
			Assert.Null(drUtil.ProcessRequest(new WWW(drUtil.BuildUrl("leaderboard/get-leaderboard-info/", "?leaderboardId=1")), "Test.Shape", typeof(ArrayList)));
			Assert.Contains("Error: Test.Shape(): Expected ArrayList", s.Log);
			// The successful calls come back as the type asked for: a table, the integer 0, or an
			// empty string.
			Hashtable token = (Hashtable)drUtil.ProcessRequest(new WWW(drUtil.BuildUrl("transaction-token/generate/", "?expiry=60")), "Test", typeof(Hashtable));
			Assert.Equal(60, token["expires"]);
			Assert.Equal(0, drUtil.ProcessRequest(new WWW(drUtil.BuildUrl("datastore/clear/"), new WWWForm()), "Test", typeof(int)));
			Assert.Equal("", drUtil.ProcessRequest(new WWW(drUtil.BuildUrl("datastore/get-user-data/")), "Test", typeof(string)));
		}
	}

	[Fact]
	public void UsersAreFetchedOnceAndCached()
	{
		using (Session s = new Session())
		{
			s.Ready();
			Assert.Contains("User 2 already cached", s.Await(drClient.User.FetchUser(2)));
			Assert.Contains("Fetched profile 3", s.Await(drClient.User.FetchUser(3)));
			Assert.Equal("tester", drClient.User.GetUser(3).username);
			Assert.False(drClient.User.GetUser(3).hasPlatformInfo);
			// Fetching user 3 a second time hits the cache instead of the server.
			Assert.Contains("User 3 already cached", s.Await(drClient.User.FetchUser(3)));
			Assert.Contains("Loaded profile picture for user2", s.Log);
			Assert.NotNull(drClient.User.GetUser(2).platformImage);
			Assert.Contains("Cannot fetch image for user 9", s.Await(drClient.User.FetchImage(9)));
			s.Await(drClient.User.FetchAllFriends());
			// A second fetch of all friends still leaves exactly two names, so repeating the fetch
			// adds no duplicates.
			s.Await(drClient.User.FetchAllFriends());
			Assert.Equal(new[] { "Fran Friend", "Sam Social" }, drClient.User.localUser.socialNetworkFriends.Select(f => f.platformName));
			s.Await(drClient.User.FetchAppFriends());
			Assert.Single(drClient.User.localUser.appFriends);
			Assert.Null(drClient.User.GetUser(9));
			string api = drClient.apiUrl;
			// Pointing the API at a failing address checks that both friend fetches log an error
			// instead of throwing, and the address is restored afterwards for the rest of the
			// test.
			drClient.apiUrl = "http://127.0.0.1:1/";
			string failed = s.Await(drClient.User.FetchAppFriends()) + s.Await(drClient.User.FetchAllFriends());
			Assert.Contains("Error: drProfiles.FetchMyAppFriends(): ", failed);
			Assert.DoesNotContain("NullReferenceException", failed);
			drClient.apiUrl = api;
		}
	}

	[Fact]
	public void TheConsoleKeepsTheClientsMessagesAndToggles()
	{
		using (Session s = new Session())
		{
			s.Ready();
			drClient.Log(12345);
			// A message logged before the console is toggled is still kept, and the console only
			// appears after the toggle key is pressed.
			Assert.DoesNotContain("window Console:", s.Run("wait 0.02", "show"));
			string shown = s.Run("key BackQuote", "show");
			Assert.Contains("window Console:", shown);
			Assert.Contains("Fetched profile 1", shown);
			Assert.Contains("12345", shown);
			Assert.DoesNotContain("Fetched profile 1", s.Run("button Clear", "wait 0.02", "show"));
			Assert.DoesNotContain("window Console:", s.Run("key BackQuote", "show"));
			// With devMode off, the toggle key does nothing.
			drClient.devMode = false;
			Assert.DoesNotContain("window Console:", s.Run("key BackQuote", "show"));
			drClient.devMode = true;
			// The scene is rebuilt with a client whose toggle key is None, so BackQuote no longer
			// opens the console.
			Engine.Reset();
			Engine.sceneBuilder = name => new GameObject("drClient").AddComponent<drClient>().consoleToggleKey = KeyCode.None;
			Engine.LoadScene("welcome");
			Assert.Equal(KeyCode.None, drClient.consoleKey);
			Assert.DoesNotContain("window Console:", s.Run("key BackQuote", "show"));
		}
	}

	[Fact]
	public void PauseStopsTheGameClockAndResumeRestartsIt()
	{
		using (Session s = new Session())
		{
			s.Run("wait 0.1");
			drClient.PauseGame();
			float paused = Time.time;
			s.Run("wait 1");
			// While paused, Time.time does not move over a wall-clock wait.
			Assert.Equal(paused, Time.time);
			drClient.ResumeGame();
			s.Run("wait 1");
			// After resuming, the clock moves on by the time waited, to two decimal places,
			// without catching up the paused second.
			Assert.Equal(paused + 1, Time.time, 2);
		}
	}
}
