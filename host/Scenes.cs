// The start: the two scenes that the scripts look up by name, with their layers, colliders and
// inspector values. The board is a cross of 45 cells ten units apart, seen from above.
using System;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// The saucer floats 50 units above the board, with its hover child 5 below it. Each marble
	/// sits 6 units above its cell.
	/// </summary>
	public const float SaucerHeight = 50, MarbleHeight = 6;

	/// <summary>
	/// Components are added in the order given.
	/// </summary>
	private static GameObject Make(string name, Vector3 position, params Type[] components)
	{
		GameObject g = new GameObject(name);
		g.transform.position = position;
		foreach (Type type in components) g.AddComponent(type);
		return g;
	}

	/// <summary>
	/// Every clip is half a second long.
	/// </summary>
	private static AudioClip Clip(string name) { return new AudioClip { name = name, length = 0.5f }; }

	public static void Welcome()
	{
		Make("Main Camera", new Vector3(0, 0, -10), typeof(Camera), typeof(welcomeMenu), typeof(welcomeStart));
		for (int page = 1; page <= 4; page++) Make("bitmap" + page, new Vector3(0.5f, 0.5f, 0), typeof(GUITexture));
		Make("alien_startHolder", new Vector3(30, 15, 0));
		Make("alien_helpHolder", new Vector3(30, 5, 0));
		Make("alien_settingsHolder", new Vector3(30, -5, 0));
		Make("alien_creditsHolder", new Vector3(30, -15, 0));
		Make("help_buttons", new Vector3(-30, 0, 0));
		// The welcome music is playing from the moment the scene is built.
		Make("bgmusic", new Vector3(0, 0, 0), typeof(AudioSource)).audio.Play();
	}

	/// <summary>The cell of a row and column (each 0..12), as position_variable X and Y hold them.</summary>
	public static Vector3 Cell(int row, int column) { return new Vector3((column - 6) * 10, 0, (6 - row) * 10); }

	public static void Area44()
	{
		string[] blocks = { "top", "left", "center", "right", "bottom" };
		// Each block's top-left cell. For example, the top block covers rows 2–4 and columns 5–7,
		// and the left block covers rows 5–7 and columns 2–4. Together the five blocks form the
		// cross.
		int[] firstRow = { 2, 5, 5, 5, 8 }, firstColumn = { 5, 2, 5, 8, 5 };
		for (int b = 0; b < blocks.Length; b++)
		{
			for (int i = 0; i < 9; i++)
			{
				// i/3 steps rows and i%3 steps columns. For example, i = 4 in the center block
				// gives row 6, column 6, the cell named center5.
				int row = firstRow[b] + i / 3, column = firstColumn[b] + i % 3;
				GameObject cell = Make(blocks[b] + (i + 1), Cell(row, column), typeof(Rigidbody), typeof(position_variable));
				cell.layer = LayerMask.NameToLayer("board");
				// A radius of 4 on cells 10 units apart leaves a gap of 2 between neighbouring
				// colliders, so a ray meets one cell at a time.
				cell.AddComponent<SphereCollider>().radius = 4;
				position_variable place = (position_variable)cell.GetComponent("position_variable");
				place.X = row;
				place.Y = column;
				// Every cell except the middle one (6, 6) gets a marble: 44 marbles on 45 cells.
				// Only the marble root is put on the marble layer.
				if (row != 6 || column != 6) Alien("marbles_" + cell.name, Cell(row, column) + new Vector3(0, MarbleHeight, 0)).layer = LayerMask.NameToLayer("marble");
			}
		}
		// Only alien_start also gets rotate_start.
		Alien("alien_start", new Vector3(-60, 0, 55), typeof(rotate_start));
		Alien("alien_restart", new Vector3(60, 0, 55));
		Alien("alien_menu", new Vector3(60, 0, -55));

		GameObject vanish = Make("alien_vanish", new Vector3(0, 0, 0), typeof(Animation));
		// Kept inactive: Step runs no behaviours on it and raycasts skip it. SaucerClick reaches
		// it through alien_vanish.
		vanish.SetActive(false);
		GameObject saucer = Make("saucer", new Vector3(0, SaucerHeight, 0), typeof(AudioSource), typeof(SaucerClick), typeof(SaucerControls), typeof(rotate_saucer));
		SaucerClick click = (SaucerClick)saucer.GetComponent("SaucerClick");
		click.alien_vanish = vanish.transform;
		click.redBeamClip = Clip("red_beam");
		click.selectAlienClip = Clip("select_alien");
		click.wrongMoveClip = Clip("wrong_move");
		click.blueBeamClip = Clip("blue_beam");
		// Parented to the saucer after it is placed 5 below it.
		Make("hover", new Vector3(0, SaucerHeight - 5, 0), typeof(rotate_hover)).transform.parent = saucer.transform;
		Make("blueBeam", new Vector3(-70, 30, -65), typeof(rotate_beam), typeof(BlueBeamStart));
		Make("redBeam", new Vector3(70, 30, -65), typeof(rotate_beam), typeof(RedBeamStart));
		Make("cage", new Vector3(0, 0, 0), typeof(Renderer), typeof(Disappear));

		Make("ViewLoading", new Vector3(-25, 0, -60), typeof(Renderer));
		// Inspector values: leaderboard 1, 10 entries per page, and a vals array of three strings.
		ViewHighScore_script highScore = (ViewHighScore_script)Make("ViewHighScore", new Vector3(-25, 0, -70), typeof(Renderer), typeof(ViewHighScore_script)).GetComponent("ViewHighScore_script");
		highScore.leaderboardId = 1;
		highScore.pageSize = 10;
		highScore.columnWidth = 80;
		highScore.vals = new string[3];
		Make("ViewPlayAgain", new Vector3(-200, 0, -80), typeof(Renderer), typeof(ViewPlayAgain_script));
		Make("ViewMainMenu", new Vector3(-200, 0, -90), typeof(Renderer), typeof(ViewMainMenu_script));
		Make("bg_music", new Vector3(0, 0, 0), typeof(AudioSource));
		Make("timer", new Vector3(0.1f, 0.9f, 0), typeof(GUIText), typeof(elapsedTime));
		// The host's matrix command finds GameInit on this object.
		Make("game", new Vector3(0, 0, 0), typeof(GameInit), typeof(a));
	}

	/// <summary>An alien on its collider, with the animated child alien6 holding alien_body.</summary>
	private static GameObject Alien(string name, Vector3 position, params Type[] components)
	{
		GameObject alien = Make(name, position, components);
		alien.AddComponent<Rigidbody>();
		alien.AddComponent<SphereCollider>().radius = 3;
		GameObject bone = Make("alien6", position, typeof(Animation));
		bone.transform.parent = alien.transform;
		GameObject body = Make("alien_body", position, typeof(Renderer));
		body.transform.parent = bone.transform;
		body.renderer.material.color = new Color(0.2f, 0.8f, 0.2f, 1);
		return alien;
	}
}
