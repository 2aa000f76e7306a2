/*
 * Runs the dr client services against the host's server once Ready has passed. Each call is an
 * IEnumerator that Session.Await runs to its end, returning what the call printed. A Get before
 * the matching fetch gives null, and later fetches refill the same cached object. Steps run in
 * order, because each one relies on the server state the step before left.
 */
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ServiceTests
{
	[Fact]
	public void LeaderboardsFetchPostAndEmbed()
	{
		using (Session s = new Session())
		{
			s.Ready();
			Assert.Null(drClient.Leaderboard.GetLeaderboard(1));
			Assert.Contains("Fetching information for leaderboard 1", s.Await(drClient.Leaderboard.FetchEntries(1, 10)));
			// Later fetches refill this same board object, so the test reads it again after each
			// call below.
			drLeaderboard board = drClient.Leaderboard.GetLeaderboard(1);
			Assert.Equal(new[] { "Aliens Removed", "Time", "Medal" }, new[] { board.val1Name, board.val2Name, board.val3Name });
			Assert.Equal(drLeaderboard.OrderDirection.Descending, board.direction);
			Assert.Equal(new[] { 3500, 3000 }, board.entries.Select(e => e.score));
			// Posting 4000 puts pat above the 3500 score; the null val2 prints as nothing, which
			// leaves two spaces.
			Assert.Contains("Posted new score.", s.Await(drClient.Leaderboard.PostScore(1, 4000, new object[] { "40", null, "ALMIGHTY" })));
			s.Await(drClient.Leaderboard.FetchEntries(1, 2));
			Assert.Equal(new[] { "1 pat 4000  ALMIGHTY", "2 fran 3500 310.5 PUNY HUMAN" },
				board.entries.Select(e => e.rank + " " + e.user.username + " " + e.score + " " + e.val2 + " " + e.val3));
			// Offset 2 skips the first two entries, leaving only rank 3.
			s.Await(drClient.Leaderboard.FetchEntries(1, 10, 2));
			Assert.Equal(new[] { 3 }, board.entries.Select(e => e.rank));
			// With the flag set, only users 1 and 2 come back.
			s.Await(drClient.Leaderboard.FetchEntries(1, 10, true));
			Assert.Equal(new[] { 1, 2 }, board.entries.Select(e => e.user.id));
			s.Await(drClient.Leaderboard.FetchUserCentricLeaderboard(1, 2, 0, 1, false));
			Assert.Equal(new[] { 2, 3 }, board.entries.Select(e => e.user.id));
			s.Await(drClient.Leaderboard.FetchEntry(1));
			Assert.Equal(4000, drClient.Leaderboard.userEntry.score);
			// The name column shows the platform name, Fran Friend, not the username fran.
			drClient.Leaderboard.Embed(1, 80);
			Assert.Contains("Rank | Name | Score | Aliens Removed | Time | Medal", Engine.Drawn);
			Assert.Contains("2 | Fran Friend | 3500 | 40 | 310.5 | PUNY HUMAN", Engine.Drawn);
		}
	}

	[Fact]
	public void AchievementsAreFetchedAwardedAndUnawarded()
	{
		using (Session s = new Session())
		{
			s.Ready();
			// Achievement 2 is known right after Ready, with no fetch, but its icon needs a
			// further wait to load.
			Assert.Equal("Clean Sweep", drClient.Achievement.GetAchievement(2).name);
			Assert.Null(drClient.Achievement.GetAchievement(3));
			s.Run("wait 0.1");
			Assert.True(drClient.Achievement.GetAchievement(2).iconLoaded);
			s.Await(drClient.Achievement.FetchAchievements());
			Assert.True(drClient.User.localUser.HasAchievement(1));
			Assert.True(drClient.User.localUser.achievements[0].hasDate);
			// Awarding sets latestAchievement; the user's own list changes only after the next
			// fetch.
			Assert.Contains("Awarded achievement: Clean Sweep", s.Await(drClient.Achievement.Award(2)));
			Assert.Equal(2, drClient.Achievement.latestAchievement.id);
			s.Await(drClient.Achievement.FetchAchievements());
			Assert.True(drClient.User.localUser.HasAchievement(2));
			Assert.Contains("Unawarded achievement: 2", s.Await(drClient.Achievement.Unaward(2)));
			s.Await(drClient.Achievement.FetchAchievements());
			Assert.False(drClient.User.localUser.HasAchievement(2));
			// Awarding the unknown id 9 leaves latestAchievement at 2.
			s.Await(drClient.Achievement.Award(9));
			Assert.Equal(2, drClient.Achievement.latestAchievement.id);
			s.Await(drClient.Achievement.FetchAchievements(2));
			Assert.Empty(drClient.User.GetUser(2).achievements);
		}
	}

	[Fact]
	public void TheDataStoreSavesLoadsAndClears()
	{
		using (Session s = new Session())
		{
			s.Ready();
			// Save is not awaited, so the test waits on the log for two save messages.
			drClient.DataStore.Save(new Hashtable { { "level", 3 } });
			drClient.DataStore.Save(2, new ArrayList { "a", 1 });
			s.Until(() => Regex.Matches(s.Log, "Saved data for user").Count == 2);
			s.Await(drClient.DataStore.Load());
			// Load keeps the stored data as its JSON text.
			Assert.Equal("{\"level\":3}", drClient.User.localUser.data);
			s.Await(drClient.DataStore.LoadById(2));
			Assert.Equal("[\"a\",1]", drClient.User.GetUser(2).data);
			// Clearing sets the local copy to null, and a later Load reports that there is nothing
			// to load.
			Assert.Contains("Cleared your data.", s.Await(drClient.DataStore.ClearMyData()));
			Assert.Null(drClient.User.localUser.data);
			Assert.Contains("You have no data to load", s.Await(drClient.DataStore.Load()));
		}
	}

	[Fact]
	public void ATokenIsHandedOutOnce()
	{
		using (Session s = new Session())
		{
			s.Ready();
			// The token is handed out once; a second GetToken gives null.
			Assert.Contains("Expires in 60 seconds.", s.Await(drClient.Token.Generate()));
			Assert.NotNull(drClient.Token.GetToken());
			Assert.Null(drClient.Token.GetToken());
		}
	}

	/// <summary>
	/// Reads the slot number printed after "added: " or "slot: ", so the item can be moved from the
	/// slot the server chose.
	/// </summary>
	private static int Slot(string log) { return int.Parse(Regex.Match(log, @"(?:added|slot): (\d+)").Groups[1].Value); }

	[Fact]
	public void LockersAddRemoveTransferAndFetch()
	{
		using (Session s = new Session())
		{
			s.Ready();
			int shields = Slot(s.Await(drClient.Locker.AddItem(2, 1, 3)));
			Assert.Contains("Item removed from locker.", s.Await(drClient.Locker.RemoveItem(1, 1, 1)));
			Assert.Contains("Item transfered to slot", s.Await(drClient.Locker.TransferItem(1, 1, shields, 2, 2)));
			Assert.Contains("Item transfered to slot", s.Await(drClient.Locker.TransferItem(1, 1, 1, 2, null)));
			// Locker 2 is not user 3's, and the earlier remove already emptied slot 1, so both
			// calls fail.
			Assert.Contains("Error: drLocker.Transfer(): Locker 2 is not that user's", s.Await(drClient.Locker.TransferItem(1, 1, shields, 2, 3)));
			Assert.Contains("Error: drLocker.RemoveItem(): No slot 1 in locker 1", s.Await(drClient.Locker.RemoveItem(1, 1, 1)));
			// A locker is not cached until it is fetched.
			Assert.Null(drClient.Locker.GetLocker(1));
			s.Await(drClient.Locker.FetchLocker(1));
			s.Await(drClient.Locker.FetchLocker(2));
			Assert.Equal(new[] { "Shield x2" }, drClient.Locker.GetLocker(1).items.Select(i => i.item.name + " x" + i.quantity));
			Assert.Equal(new[] { "Shield x1", "Ray Gun x1" }, drClient.Locker.GetLocker(2).items.Select(i => i.item.name + " x" + i.quantity));
			Assert.Equal(2, drClient.Locker.GetLocker(2).items[1].userId);
			Assert.Equal("blue", drClient.Locker.GetLocker(2).items[1].item.other);
			s.Await(drClient.Locker.AddItem(1, 1, 1));
			s.Await(drClient.Locker.FetchLocker(1));
			Assert.Equal(new[] { "Shield x2", "Ray Gun x1" }, drClient.Locker.GetLocker(1).items.Select(i => i.item.name + " x" + i.quantity));
		}
	}

	[Fact]
	public void TheStorefrontListsAndSellsOnlyWhenPaid()
	{
		using (Session s = new Session())
		{
			s.Ready();
			s.Await(drClient.Storefront.FetchStore(1));
			Assert.Equal(new[] { "Ray Gun 30", "Shield 20" }, drClient.Storefront.GetStore(1).items.Select(i => i.name + " " + i.price));
			Assert.Equal("", drClient.Storefront.GetStore(1).items[1].other);
			// Buying fails, and successfulTransaction stays false, until the server's BillingPaid
			// is set.
			Assert.Contains("Failed to buy item.", s.Await(drClient.Storefront.Buy(1, 2, 1, 1, 1)));
			Assert.False(drStorefront.successfulTransaction);
			s.host.server.BillingPaid = true;
			Assert.Contains("Item successfully bought.", s.Await(drClient.Storefront.Buy(1, 2, 1, 1, 2)));
			Assert.True(drStorefront.successfulTransaction);
			s.Await(drClient.Wallet.FetchBalance(1));
			Assert.Equal(60, drClient.Wallet.GetWallet(1).balance);
			// ShowRMT and HideRMT are plain calls, wrapped by Call so that Await can capture the
			// external calls they print.
			Assert.Contains("ExternalCall jsAPI_ShowRMT()", s.Await(Call(drClient.Storefront.ShowRMT)));
			Assert.Contains("ExternalCall jsAPI_HideRMT()", s.Await(Call(drClient.Storefront.HideRMT)));
		}
	}

	/// <summary>
	/// Runs the action at once and ends, turning a void call into a routine for Await.
	/// </summary>
	private static IEnumerator Call(System.Action call) { call(); yield break; }

	[Fact]
	public void WalletsKeepTheirBalance()
	{
		using (Session s = new Session())
		{
			s.Ready();
			Assert.Null(drClient.Wallet.GetWallet(1));
			// 100 - 30 = 70, + 5 = 75, and sending 25 to wallet 2 leaves 50.
			Assert.Contains("Balance for Wallet 1 is 100.", s.Await(drClient.Wallet.FetchBalance(1)));
			Assert.Contains("New Balance: 70.", s.Await(drClient.Wallet.Debit(1, 30)));
			Assert.Contains("New Balance: 75.", s.Await(drClient.Wallet.Credit(1, 5)));
			Assert.Contains("New Balance: 50.", s.Await(drClient.Wallet.Transfer(1, 25, 2)));
			Assert.Equal(50, drClient.Wallet.GetWallet(1).balance);
			// 51 is more than the 50 held, so the debit is refused and the balance stays at 50.
			Assert.Contains("Insufficient funds", s.Await(drClient.Wallet.Debit(1, 51)));
			Assert.Equal(50, drClient.Wallet.GetWallet(1).balance);
			s.Await(drClient.Wallet.FetchBalance(2));
			Assert.Equal(75, drClient.Wallet.GetWallet(2).balance);
		}
	}

	[Fact]
	public void SocialPublishingCallsThePage()
	{
		using (Session s = new Session())
		{
			// No Ready is needed; the page call is printed with strings quoted and lists written
			// as JSON arrays.
			drClient.SocialPublishing.Publish("Title", "Text", "http://localhost/a", new ArrayList { "i.png" }, new ArrayList { "http://localhost/b" }, "");
			drClient.SocialPublishing.Invite("Join", "Play Area 44", "Accept");
			Assert.Contains("ExternalCall jsAPI_SocialPublish(\"Title\", \"Text\", \"http://localhost/a\", [\"i.png\"], [\"http://localhost/b\"], \"\")", s.Log);
			Assert.Contains("ExternalCall jsAPI_SendInvite(\"Join\", \"Play Area 44\", \"Accept\")", s.Log);
		}
	}
}
