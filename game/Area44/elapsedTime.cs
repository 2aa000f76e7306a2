/*
 * Tracks round time in the static elapsed_time and shows it in the attached GUIText; once
 * timer_flag is cleared, OnGUI shows the final time and alien count, releases the cursor, sets
 * GameInit.release_mouse and moves the play-again and main-menu items to x = -25.
 */
using System;
using UnityEngine;

[Serializable]
public class elapsedTime : MonoBehaviour
{
	public float updateInterval;

	private double lastInterval;

	private int frames;

	public static float elapsed_time;

	public static bool timer_flag;

	public static double BestTime;

	public elapsedTime()
	{
		updateInterval = 0.5f;
		frames = 0;
	}

	public void Start()
	{
		lastInterval = Time.timeSinceLevelLoad;
		frames = 0;
		timer_flag = true;
	}

	public void OnGUI()
	{
		if ( timer_flag )
			guiText.text = "Time: " + elapsed_time.ToString("f2") + " sec";
		else
		{
			BestTime = elapsed_time;
			Screen.showCursor = true;
			Screen.lockCursor = false;
			guiText.text = "Best Time: " + elapsed_time.ToString("f2") + " seconds for: " + SaucerClick.aliens_left + "  Aliens";
			GameInit.release_mouse = true;
			new WaitForSeconds(4);
			Vector3 playAgainPosition = GameObject.Find("ViewPlayAgain").transform.position;
			playAgainPosition.x = -25;
			GameObject.Find("ViewPlayAgain").transform.position = playAgainPosition;
			Vector3 mainMenuPosition = GameObject.Find("ViewMainMenu").transform.position;
			mainMenuPosition.x = -25;
			GameObject.Find("ViewMainMenu").transform.position = mainMenuPosition;
		}
	}

	public void  Update()
	{
		if ( timer_flag )
			calculate_elapsedtime();
	}

	public void  calculate_elapsedtime()
	{
		frames = frames + 1;
		float timeNow = Time.timeSinceLevelLoad;
		// Updates only after more than updateInterval has passed, so the time advances in steps:
		// with 0.5 s, a check at 0.51 s since load stores 0.51 and then waits until past 1.01 s.
		if ( timeNow > ( lastInterval + updateInterval ) )
		{
			elapsed_time = timeNow;
			frames = 0;
			lastInterval = timeNow;
		}
	}

	public void Main()
	{
	}
}
