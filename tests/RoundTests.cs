/*
 * Drives rounds of the jumping board through Session, which feeds text commands (buttons, mouse
 * moves, clicks, waits) to the host and then reads GameInit.position_matrix, scene objects and
 * static flags. Most tests begin with StartRound, which presses NEW GAME, waits for the client and
 * four seconds, then clicks the start alien. The matrix is 13 by 13, with 1 for an alien, 0 for an
 * empty hole and 9 for a cell off the board, and Session.Count tallies those values. Each test
 * runs in its own Session.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests
{
	/// <summary>
	/// Colour of the alien_body part under the named alien's alien6 model, white while that alien
	/// is selected.
	/// </summary>
	private static Color BodyColour(string alien) { return Session.Find(alien).transform.Find("alien6").Find("alien_body").renderer.material.color; }
	private static string Animation(string alien) { return Session.Find(alien).transform.Find("alien6").animation.playing; }
	/// <summary>
	/// Null when the saucer's AudioSource is silent, so asserting a clip name also proves that clip
	/// is still playing.
	/// </summary>
	private static string Sound() { AudioSource a = Session.Find("saucer").audio; return a.isPlaying ? a.clip.name : null; }

	[Fact]
	public void RoundStartResetsTheFlagsAndBuildsTheMatrix()
	{
		using (Session s = new Session())
		{
			// Both flags start true so the assertion below proves that NEW GAME clears them.
			GameInit.START_GAME = GameInit.release_mouse = true;
			s.Run("button NEW GAME", "wait 0.1");
			Assert.False(GameInit.START_GAME || GameInit.release_mouse);
			Assert.Null(GameInit.source_marble);
			Assert.False(Session.Find("ViewLoading").renderer.enabled);
			Assert.All(new[] { "ViewHighScore", "ViewPlayAgain", "ViewMainMenu" }, n => Assert.Equal(Color.yellow, Session.Find(n).renderer.material.color));
			Assert.True(Session.Find("bg_music").audio.isPlaying);
			// 44 aliens fill every hole on the board except the centre (6,6).
			Assert.Equal(44, Session.Count(1));
			Assert.Equal(0, GameInit.position_matrix[6, 6]);
			// 13 x 13 = 169 cells, less 44 aliens and the one empty hole, leaves 124 cells marked
			// 9.
			Assert.Equal(169 - 45, Session.Count(9));
			// Keeping only lines with a colon drops everything else the matrix command prints.
			string[] rows = s.Run("matrix").Split('\n').Where(l => l.Contains(':')).ToArray();
			Assert.Equal(13, rows.Length);
			// The middle row has two 9 cells at each end and the empty centre in column 6.
			Assert.Equal("9:9:1:1:1:1:0:1:1:1:1:9:9", rows[6].Trim());
		}
	}

	[Fact]
	public void MouseMotionFliesTheSaucerInsideTheCage()
	{
		using (Session s = new Session())
		{
			// At 4 units per mouse unit, 2.5 and -1.25 move the saucer from the origin to x 10 and
			// z -5, at height 50.
			s.Run("button NEW GAME", "mouse 2.5 -1.25");
			Assert.Equal(new Vector3(10, 50, -5), Session.Find("saucer").transform.position);
			// 100 * 4 = 400 would leave the cage, so each axis stops at 75.
			s.Run("mouse 100 -100");
			Assert.Equal(new Vector3(75, 50, -75), Session.Find("saucer").transform.position);
			s.Run("mouse -100 100");
			Assert.Equal(new Vector3(-75, 50, 75), Session.Find("saucer").transform.position);
			// With release_mouse set, motion is ignored and the cursor comes back; showCursor is
			// cleared first so the assertion proves the motion turned it on.
			GameInit.release_mouse = true;
			Screen.showCursor = false;
			s.Run("mouse 5 5");
			Assert.Equal(new Vector3(-75, 50, 75), Session.Find("saucer").transform.position);
			Assert.True(Screen.showCursor);
		}
	}

	[Fact]
	public void ClickOverTheStartAlienStartsTheGame()
	{
		using (Session s = new Session())
		{
			s.StartRound();
			Assert.True(GameInit.START_GAME);
			Assert.Equal(Color.white, BodyColour("alien_start"));
			Assert.Equal("2hands_down", Animation("alien_start"));
			Assert.Equal("select_alien", Sound());
		}
	}

	[Fact]
	public void ChoosingAnAlienSelectsItAndReleasesThePreviousOne()
	{
		using (Session s = new Session())
		{
			s.StartRound();
			// The colour is read here, before the alien is selected, so the test can check that
			// releasing the alien restores it.
			s.Run("wait 1");
			Color green = BodyColour("marbles_right4");
			// Cell (6,8) holds marbles_right4 on board piece right4, and the click stores both in
			// source_marble and source_board.
			s.ClickCell(6, 8);
			Assert.Equal(Color.white, BodyColour("marbles_right4"));
			Assert.Equal("jump", Animation("marbles_right4"));
			Assert.Equal("select_alien", Sound());
			Assert.Equal("marbles_right4", ((Rigidbody)GameInit.source_marble).name);
			Assert.Equal("right4", ((Rigidbody)GameInit.source_board).name);
			// (4,6) is occupied, so the click moves the selection to marbles_top8 rather than
			// making a jump.
			s.ClickCell(4, 6);
			Assert.Equal(green, BodyColour("marbles_right4"));
			Assert.Equal("idle", Animation("marbles_right4"));
			Assert.Equal("marbles_top8", ((Rigidbody)GameInit.source_marble).name);
		}
	}

	[Fact]
	public void AJumpMovesTheAlienAndRemovesTheOneJumpedOver()
	{
		using (Session s = new Session())
		{
			s.StartRound();
			s.ClickCell(6, 8);
			s.ClickCell(6, 6);
			Assert.Equal("blue_beam", Sound());
			s.Run("wait 1");
			// After jumping (6,8) over (6,7) into the centre, the landing cell is 1 and the other
			// two cells are 0.
			Assert.Equal(new[] { 1, 0, 0 }, new[] { GameInit.position_matrix[6, 6], GameInit.position_matrix[6, 7], GameInit.position_matrix[6, 8] });
			Assert.Equal(Scenes.Cell(6, 6) + new Vector3(0, Scenes.MarbleHeight, 0), Session.Find("marbles_right4").transform.position);
			// The alien jumped over is destroyed, and an alien_vanish clone appears on its cell.
			Assert.Null(Session.Find("marbles_center6"));
			Assert.Equal(Scenes.Cell(6, 7) + new Vector3(0, Scenes.MarbleHeight, 0), Session.Find("alien_vanish(Clone)").transform.position);
			Assert.Equal(new Vector3(-70, 30, -65), Session.Find("blueBeam").transform.position);
			Assert.Null(GameInit.source_marble);
			Assert.Null(GameInit.source_board);
			// Jumping (4,7) to (6,7) removes marbles_center3 at (5,7), leaving 44 - 2 = 42 aliens.
			s.Jump(new[] { 4, 7, 6, 7 });
			Assert.Null(Session.Find("marbles_center3"));
			Assert.Equal(42, Session.Count(1));
			// (3,7) to (5,7) would pass over (4,7), which the last jump emptied, so it is refused
			// and the cells and the count stay unchanged.
			s.ClickCell(3, 7);
			s.ClickCell(5, 7);
			Assert.Equal("wrong_move", Sound());
			Assert.Equal(new[] { 1, 0, 0 }, new[] { GameInit.position_matrix[3, 7], GameInit.position_matrix[4, 7], GameInit.position_matrix[5, 7] });
			Assert.Equal(42, Session.Count(1));
		}
	}

	[Fact]
	public void AChoiceMadeWhileTheBeamRunsIsKept()
	{
		using (Session s = new Session())
		{
			s.StartRound();
			s.ClickCell(6, 8);
			s.ClickCell(6, 6);
			// This click comes during the jump, before the wait; it must neither disturb the
			// moving alien nor be lost.
			s.ClickCell(4, 6);
			s.Run("wait 1");
			Assert.Equal(Scenes.Cell(6, 6) + new Vector3(0, Scenes.MarbleHeight, 0), Session.Find("marbles_right4").transform.position);
			Assert.Equal(Scenes.Cell(4, 6) + new Vector3(0, Scenes.MarbleHeight, 0), Session.Find("marbles_top8").transform.position);
			Assert.Equal("marbles_top8", ((Rigidbody)GameInit.source_marble).name);
		}
	}

	[Fact]
	public void WrongMovesPlayTheWrongMoveClip()
	{
		using (Session s = new Session())
		{
			s.StartRound();
			s.Run("wait 1");
			// A click on the empty centre with nothing selected is a wrong move.
			s.ClickCell(6, 6);
			Assert.Equal("wrong_move", Sound());
			s.Run("wait 1", Session.FlyTo(new Vector3(0, 0, 70)), "click");
			Assert.Equal("wrong_move", Sound());
			s.Run("wait 1");
			// (6,9) is three cells from the centre, so the selected marbles_right5 plays its
			// wrong_move animation and no alien is removed.
			s.ClickCell(6, 9);
			s.ClickCell(6, 6);
			Assert.Equal("wrong_move", Sound());
			Assert.Equal("wrong_move", Animation("marbles_right5"));
			Assert.Equal(44, Session.Count(1));
		}
	}

	[Fact]
	public void OnlyTheCellTwoAwayCountsForAJump()
	{
		using (Session s = new Session())
		{
			s.StartRound();
			// A one-cell step into the centre is refused.
			s.ClickCell(6, 7);
			s.ClickCell(6, 6);
			Assert.Equal("wrong_move", Sound());
			Assert.Equal(0, GameInit.position_matrix[6, 6]);
			Assert.NotNull(Session.Find("marbles_center6"));
		}
	}

	[Fact]
	public void MovesLeftCountsTheAliensWhenNoJumpIsLeft()
	{
		using (Session s = new Session())
		{
			s.Run("button NEW GAME", "wait 0.1");
			SaucerClick click = Session.Script<SaucerClick>("saucer");
			Assert.True(click.Moves_left());
			// Every alien is cleared, then three are placed with no neighbours, so no jump exists.
			for (int r = 2; r <= 10; r++)
				for (int c = 2; c <= 10; c++)
					if (GameInit.position_matrix[r, c] == 1) GameInit.position_matrix[r, c] = 0;
			GameInit.position_matrix[2, 5] = GameInit.position_matrix[6, 2] = GameInit.position_matrix[10, 7] = 1;
			Assert.False(click.Moves_left());
			// When Moves_left finds no jump, it stores the number of aliens that remain.
			Assert.Equal(3, SaucerClick.aliens_left);
			GameInit.position_matrix[2, 6] = 1;
			Assert.True(click.Moves_left());
			// With (2,7) marked 9, the row-2 pair has no landing spot, so a 9 cell does not count
			// as empty.
			GameInit.position_matrix[2, 7] = 9;
			Assert.False(click.Moves_left());
			Assert.Equal(4, SaucerClick.aliens_left);
		}
	}

	[Fact]
	public void RestartAndMenuAliensLoadTheirScenes()
	{
		using (Session s = new Session())
		{
			s.Run("button NEW GAME", "wait 0.1");
			// The restart alien reloads area44 and puts the saucer back at (0, 50, 0).
			s.Run(Session.FlyTo(Session.Find("alien_restart").transform.position), "click");
			Assert.Equal("area44", Application.loadedLevelName);
			Assert.Equal(new Vector3(0, 50, 0), Session.Find("saucer").transform.position);
			s.StartRound();
			s.Run(Session.FlyTo(Session.Find("alien_menu").transform.position), "click");
			Assert.Equal("welcome", Application.loadedLevelName);
		}
	}

	[Fact]
	public void TheTimerShowsTheTimeEveryHalfSecond()
	{
		using (Session s = new Session())
		{
			s.Run("button NEW GAME");
			List<string> shown = new List<string>();
			for (int frame = 0; frame < 100; frame++)
			{
				s.Run("wait 0.02");
				shown.Add(Session.Find("timer").guiText.text);
			}
			Assert.All(shown, text => Assert.Matches(@"^Time: \d+\.\d\d sec$", text));
			// 100 frames of 0.02 seconds make two seconds, and the text changes about every half
			// second, so only three to five strings appear.
			Assert.InRange(shown.Distinct().Count(), 3, 5);
			Assert.InRange(elapsedTime.elapsed_time, 1.5f, 2f);
			// Reloading through ViewPlayAgain restarts the clock from zero.
			s.Run("up ViewPlayAgain", "wait 0.7");
			Assert.InRange(elapsedTime.elapsed_time, 0.5f, 0.7f);
		}
	}

	[Fact]
	public void TheRoundEndsWhenNoJumpIsLeft()
	{
		using (Session s = new Session())
		{
			s.StartRound();
			// PlayToEnd makes the first jump FindJump returns, again and again, until no jump is
			// left.
			s.PlayToEnd();
			Assert.False(elapsedTime.timer_flag);
			Assert.True(GameInit.release_mouse);
			Assert.False(Screen.lockCursor);
			Assert.Matches(@"^Best Time: \d+\.\d\d seconds for: " + Session.Count(1) + "  Aliens$", Session.Find("timer").guiText.text);
			Assert.Equal(Session.Count(1), SaucerClick.aliens_left);
			Assert.Equal(-25, Session.Find("ViewPlayAgain").transform.position.x);
			Assert.Equal(-25, Session.Find("ViewMainMenu").transform.position.x);
			string before = Session.Find("timer").guiText.text;
			// The text stays the same because the timer has stopped.
			s.Run("wait 2");
			Assert.Equal(before, Session.Find("timer").guiText.text);
		}
	}

	[Fact]
	public void EndButtonsLightUpAndLoadTheirScenes()
	{
		using (Session s = new Session())
		{
			s.StartRound();
			s.PlayToEnd();
			Vector3 place = Session.Find("ViewPlayAgain").transform.position;
			// Hovering turns the button red and moves it 5 units toward -z, and leaving undoes
			// both.
			s.Run("enter ViewPlayAgain");
			Assert.Equal(Color.red, Session.Find("ViewPlayAgain").renderer.material.color);
			Assert.Equal(place - new Vector3(0, 0, 5), Session.Find("ViewPlayAgain").transform.position);
			s.Run("exit ViewPlayAgain");
			Assert.Equal(Color.yellow, Session.Find("ViewPlayAgain").renderer.material.color);
			Assert.Equal(place, Session.Find("ViewPlayAgain").transform.position);
			GameObject loading = Session.Find("ViewLoading");
			// The loading label shows on release, and one frame later the new round is loaded with
			// 44 aliens and the timer running.
			s.Run("up ViewPlayAgain");
			Assert.True(loading.renderer.enabled);
			s.Run("wait 0.02");
			Assert.False(GameInit.release_mouse);
			Assert.Equal("area44", Application.loadedLevelName);
			Assert.True(elapsedTime.timer_flag);
			Assert.Equal(44, Session.Count(1));
			s.Run("enter ViewMainMenu", "exit ViewMainMenu");
			Assert.Equal(Color.yellow, Session.Find("ViewMainMenu").renderer.material.color);
			s.Run("up ViewMainMenu");
			Assert.Equal("welcome", Application.loadedLevelName);
		}
	}

	[Fact]
	public void DecorationsSpinHideAndLock()
	{
		using (Session s = new Session())
		{
			s.Run("button NEW GAME");
			float woke = Time.time;
			s.Run("wait 1");
			// Rounding to one decimal absorbs float drift in each object's one-second turn.
			Assert.Equal(new[] { 6f, 10f, 6f, 20f }, new[] { "blueBeam", "hover", "saucer", "alien_start" }.Select(n => (float)System.Math.Round(Session.Find(n).transform.eulerAngles.y, 1)));
			Assert.False(Session.Find("cage").renderer.enabled);
			Assert.True(Screen.lockCursor);
			// Pressing on the game locks the cursor again after it was unlocked by hand.
			Screen.lockCursor = false;
			s.Run("down game");
			Assert.True(Screen.lockCursor);
			Assert.Equal(woke, (float)BlueBeamStart.startTime_blue);
			Assert.Equal(woke, (float)RedBeamStart.startTime);
			Assert.Equal(new[] { 2, 5 }, new[] { Session.Script<position_variable>("top1").X, Session.Script<position_variable>("top1").Y });
		}
	}
}
