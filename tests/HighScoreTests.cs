/*
 * Plays whole rounds through a Session and checks that releasing the mouse over the high-score
 * view posts the score and shows it on the leaderboard, but only once a round has ended.
 * PlayAndPost builds the row that the leaderboard should show from the aliens left and the elapsed
 * time.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HighScoreTests
{
	private static string Medal(int score)
	{
		// Example: a score of 3969 is above 3800 but not above 4300, so it earns "PUNY GOD"; a
		// score of exactly 3000 falls through to "HIRE BRAINS".
		return score > 4300 ? "ALMIGHTY" : score > 3800 ? "PUNY GOD" : score > 3000 ? "PUNY HUMAN" : "HIRE BRAINS";
	}

	/// <summary>Plays a round to its end (as if with that many aliens left, when given), releases the mouse over the high
	/// score and gives the row expected.</summary>
	private static string PlayAndPost(Session s, int? aliensLeft = null)
	{
		s.StartRound();
		s.PlayToEnd();
		s.Run("wait 0.1");
		SaucerClick.aliens_left = aliensLeft ?? SaucerClick.aliens_left;
		int left = SaucerClick.aliens_left;
		float time = elapsedTime.elapsed_time;
		// Example: 20 aliens left after 12.5 seconds gives 4400 - 2012.5 = 2387.5, which the cast
		// truncates to 2387, with 24 aliens removed.
		int score = (int)(4400 - (left * 100 + time));
		int before = s.Log.Length;
		s.Run("up ViewHighScore");
		// Only the log written since this round is searched, and the load must come after the
		// post, so messages from an earlier round cannot satisfy the wait.
		s.Until(() =>
		{
			string since = s.Log.Substring(before);
			int posted = since.IndexOf("Posted new score.");
			return posted >= 0 && since.IndexOf("Loaded entries for leaderboard 1", posted) >= 0;
		});
		return "| Pat Player | " + score + " | " + (44 - left) + " | " + time + " | " + Medal(score);
	}

	[Fact]
	public void TheEndOfARoundPostsTheScoreAndShowsTheLeaderboard()
	{
		using (Session s = new Session())
		{
			string first = PlayAndPost(s);
			string shown = s.Run("wait 0.02", "show");
			Assert.Contains("window Leaderboard:", shown);
			Assert.Contains("Rank | Name | Score | Aliens Removed | Time | Medal", shown);
			Assert.Contains(first, shown);
			Assert.False(Session.Find("ViewLoading").renderer.enabled);
			s.Run("button X");
			Assert.DoesNotContain("window Leaderboard:", s.Run("wait 0.02", "show"));

			s.Run("up ViewPlayAgain", "wait 0.1");
			string second = PlayAndPost(s, 20);
			shown = s.Run("wait 0.02", "show");
			Assert.Contains(first, shown);
			Assert.Contains(second, shown);
			// The rows that are neither the header nor the column names must be ranked 1 to 4, in
			// order.
			Assert.Equal(new[] { "1", "2", "3", "4" }, shown.Split('\n').Where(l => l.Contains(" | ") && !l.Contains("Rank")).Select(l => l.Trim().Split(' ')[0]));
		}
	}

	[Fact]
	public void NothingIsPostedBeforeTheRoundEnds()
	{
		using (Session s = new Session())
		{
			s.StartRound();
			// Releasing over the high-score view mid-round neither shows the loading view nor
			// posts a score.
			s.Run("up ViewHighScore", "wait 1");
			Assert.False(Session.Find("ViewLoading").renderer.enabled);
			Assert.DoesNotContain("Posted new score.", s.Log);
		}
	}

	[Fact]
	public void PublishScoreSendsThePlayersNameAndScore()
	{
		using (Session s = new Session())
		{
			s.Run("button NEW GAME");
			s.Ready();
			// The player's name only appears in the message after a new game has started and Ready
			// has run.
			Session.Script<ViewHighScore_script>("ViewHighScore").PublishScore(3969);
			Assert.Contains("ExternalCall jsAPI_SocialPublish(\"New High Score!\", \"Pat Player just earned a new high score of 3969 points!\", "
				+ "\"http://apps.facebook.com/area_fortyfour/\", [\"http://media.example/area44highscore.png\"], [\"http://apps.facebook.com/area_fortyfour/\"], \"\")", s.Log);
		}
	}
}
