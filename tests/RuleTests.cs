/*
 * Checks the dr client's data and utility classes without a host: SHA-1 hex, JSON decoding and
 * encoding, and how users, leaderboards, lockers, stores and entries are built from decoded
 * Hashtables and compared.
 */
using System.Collections;
using Xunit;

public class RuleTests
{
	/// <summary>
	/// The picture URL holds JSON-escaped slashes, which drUser turns back into plain ones.
	/// </summary>
	private static Hashtable Platform(string uid)
	{
		return new Hashtable { { "name", "N" + uid }, { "uid", uid }, { "locale", "en_US" }, { "profileUrl", "u" }, { "picture", "http:\\/\\/p" } };
	}

	/// <summary>
	/// The price is the string "5", which the item reads as the int 5.
	/// </summary>
	private static Hashtable Item(int id, object other)
	{
		return new Hashtable { { "itemId", id }, { "name", "Item" + id }, { "price", "5" }, { "other", other }, { "description", "d" } };
	}

	[Fact]
	public void Sha1GivesLowercaseHex()
	{
		// The well-known SHA-1 of "abc", as 40 lowercase hex digits.
		Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", drUtil.drSha1.Sha1("abc"));
	}

	[Fact]
	public void JsonDecodesIntoTablesAndListsAndEncodesBack()
	{
		// Whole numbers that fit an int decode as int, 2.5 as double, and 3000000000, past the int
		// range, as long.
		Hashtable decoded = (Hashtable)drUtil.drJSON.JsonDecode("{\"a\":[1,2.5,\"x\",true,null],\"b\":3000000000}");
		Assert.Equal(new object[] { 1, 2.5, "x", true, null }, ((ArrayList)decoded["a"]).ToArray());
		Assert.Equal(3000000000L, decoded["b"]);
		Assert.Equal("[1,\"x\"]", drUtil.drJSON.JsonEncode(new ArrayList { 1, "x" }));
	}

	[Fact]
	public void ProfileOnlyFriendsAreMatchedByPlatformId()
	{
		// Users made from a platform profile alone are equal only when the platform uid matches.
		drUser friend = new drUser(Platform("1002"), true);
		Assert.True(friend.Equals(new drUser(Platform("1002"), true)));
		Assert.False(friend.Equals(new drUser(Platform("1003"), true)));
		Assert.False(friend.Equals(null));
		drUser known = new drUser(5, 0, "k", "e", "2012-01-01", Platform("1"));
		// Users with a service id are compared by that id alone; an unparsable registration date
		// becomes DateTime.MinValue.
		Assert.True(known.Equals(new drUser(5, 0, "other", "e", "bad date", Platform("2"))));
		Assert.Equal("http://p", known.platformPictureUrl);
		Assert.Equal(System.DateTime.MinValue, new drUser(5, 0, "k", "e", "bad date", null).regDate);
	}

	[Theory]
	[InlineData("ASC", drLeaderboard.OrderDirection.Ascending)]
	[InlineData("asc", drLeaderboard.OrderDirection.Descending)]
	[InlineData("DESC", drLeaderboard.OrderDirection.Descending)]
	public void OnlyAscIsAscending(string direction, drLeaderboard.OrderDirection expected)
	{
		Hashtable info = new Hashtable { { "leaderboardId", 4 }, { "name", "n" }, { "description", "d" }, { "val1Name", "a" },
			{ "val2Name", "b" }, { "val3Name", "c" }, { "created", "2012-04-01" }, { "orderDirection", direction } };
		Assert.Equal(expected, new drLeaderboard(info).direction);
	}

	[Fact]
	public void ItemsSitUnderNestedItemTables()
	{
		// The item sits two levels down, under item.item; a null other becomes "".
		drLocker locker = new drLocker(7, new ArrayList { new Hashtable { { "userId", 1 }, { "slotId", 3 }, { "quantity", 2 },
			{ "item", new Hashtable { { "item", Item(9, null) } } } } });
		drLockerItem slot = locker.items[0];
		Assert.Equal(new[] { 1, 3, 2, 9, 5 }, new[] { slot.userId, slot.slotId, slot.quantity, slot.item.id, slot.item.price });
		Assert.Equal("", slot.item.other);
		// Slot equality ignores the quantity and the item's name and price.
		Assert.True(slot.Equals(new drLockerItem(1, 3, 8, new drItem(9, "x", 0, null, ""))));
		drStore store = new drStore(1, new ArrayList { new Hashtable { { "item", Item(4, 12) } } });
		Assert.Equal("12", store.items[0].other);
		Assert.Equal("Item4", store.items[0].name);
	}

	[Fact]
	public void LeaderboardEntriesCarryTheirPlayersProfile()
	{
		Hashtable profile = new Hashtable { { "userId", 2 }, { "gamerScore", 80 }, { "username", "fran" }, { "email", "f@example.com" },
			{ "regDate", "2012-03-05" }, { "platformProfile", Platform("1002") } };
		drLeaderboardEntry entry = new drLeaderboardEntry(new Hashtable { { "profile", profile }, { "score", 3500 }, { "val1", "40" },
			{ "val2", "" }, { "val3", "PUNY HUMAN" }, { "rank", 1 }, { "date", "2012-05-01" } });
		Assert.Equal("User: fran; Score: 3500; Val 1: 40; Val 2: ; Val 3: PUNY HUMAN; Rank: 1", entry.ToString());
		Assert.Equal("N1002", entry.user.platformName);
	}
}
