/*
 * Checks the welcome scene: what it shows and plays at start, its NEW GAME, HELP, SETTINGS and
 * CREDITS buttons, and that its state still works after a round and a return to the menu. The help
 * pages are the GUI textures bitmap1 to bitmap4, and Shown reports whether one is enabled.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WelcomeTests
{
	private static bool Shown(int page) { return Session.Find("bitmap" + page).guiTexture.enabled; }

	[Fact]
	public void StartHidesThePagesFreesTheCursorAndPlaysMusic()
	{
		using (Session s = new Session())
		{
			string log = s.Run("wait 0.1");
			Assert.Contains("Enter start", log);
			// No help page is visible at start.
			Assert.DoesNotContain(Enumerable.Range(1, 4), Shown);
			Assert.False(Screen.lockCursor);
			Assert.True(Session.Find("bgmusic").audio.isPlaying);
			Assert.True(welcomeStart.bgmusic);
			// imageArray holds the four pages in order.
			Assert.Equal(new[] { "bitmap1", "bitmap2", "bitmap3", "bitmap4" },
				Enumerable.Range(0, welcomeStart.imageArray.length).Select(i => ((GameObject)welcomeStart.imageArray[i]).name));
		}
	}

	[Fact]
	public void NewGameLoadsTheBoard()
	{
		using (Session s = new Session())
		{
			s.Run("wait 0.1", "button NEW GAME");
			Assert.Equal("area44", Application.loadedLevelName);
			Assert.NotNull(Session.Find("saucer"));
			Assert.Null(Session.Find("bitmap1"));
		}
	}

	private static void PageThroughHelp(Session s)
	{
		s.Run("button HELP");
		Assert.True(Shown(1));
		// Prev on the first page stays there.
		s.Run("button < Prev");
		Assert.True(Shown(1));
		// Four Next presses from page 1 stop at page 4.
		s.Run("button Next >", "button Next >", "button Next >", "button Next >");
		Assert.Equal(new[] { false, false, false, true }, Enumerable.Range(1, 4).Select(Shown));
		s.Run("button < Prev");
		Assert.Equal(new[] { false, false, true, false }, Enumerable.Range(1, 4).Select(Shown));
		// The credits stay hidden while help is open and show again one frame after Close.
		Assert.DoesNotContain("[CREDITS]", s.Run("show"));
		s.Run("button Close");
		Assert.DoesNotContain(Enumerable.Range(1, 4), Shown);
		Assert.Contains("[CREDITS]", s.Run("wait 0.02", "show"));
	}

	[Fact]
	public void HelpStepsThroughItsPagesAlsoAfterARound()
	{
		using (Session s = new Session())
		{
			s.Run("wait 0.1");
			PageThroughHelp(s);
			// Coming back through ViewMainMenu rebuilds the page list with four pages, so help
			// still works.
			s.Run("button NEW GAME", "wait 0.1", "up ViewMainMenu", "wait 0.1");
			Assert.Equal("welcome", Application.loadedLevelName);
			Assert.Equal(4, welcomeStart.imageArray.length);
			PageThroughHelp(s);
		}
	}

	[Fact]
	public void SettingsSwitchTheMusicForTheRoundToo()
	{
		using (Session s = new Session())
		{
			s.Run("wait 0.1", "button SETTINGS");
			Assert.Contains("window Settings:", s.Run("show"));
			// Turning the music off stops bgmusic and clears welcomeStart.bgmusic.
			s.Run("button Music OFF");
			Assert.False(Session.Find("bgmusic").audio.isPlaying);
			Assert.False(welcomeStart.bgmusic);
			s.Run("button Music ON");
			Assert.True(Session.Find("bgmusic").audio.isPlaying);
			s.Run("button Music OFF", "button X");
			Assert.DoesNotContain("window Settings:", s.Run("wait 0.02", "show"));
			// The setting carries into the round, where bg_music stays silent.
			s.Run("button NEW GAME", "wait 0.1");
			Assert.False(Session.Find("bg_music").audio.isPlaying);
		}
	}

	[Fact]
	public void CreditsPrintsItsLine()
	{
		using (Session s = new Session())
		{
			Assert.Contains("In Credits menu", s.Run("wait 0.1", "button CREDITS"));
		}
	}
}
