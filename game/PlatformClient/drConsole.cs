/*
 * Shows an in-game debug console window: Update toggles it with drClient.consoleKey, and OnGUI
 * draws it as a draggable window listing the logged messages.
 */
using UnityEngine;
using System.Collections.Generic;
using DR_Enums;

public partial class drConsole : MonoBehaviour
{
	private List<string>		log;
	private Vector2				consoleScrollPosition;
	private Rect				windowRect  = new Rect(10, 10, Screen.width-10, Screen.height-10);
	public bool 				showConsole = false;

	void Update()
	{
		if(Input.GetKeyDown(drClient.consoleKey))
		{
			showConsole = !showConsole;
		}
	}

	void OnGUI()
	{
		// The window is drawn only when toggled on and drClient.devMode is set, so toggling does
		// nothing outside development mode.
		if(showConsole != true || drClient.devMode != true)
		{
			return;
		}
		
		if(drClient.guiSkin) GUI.skin = drClient.guiSkin;
		windowRect = GUI.Window(9999, windowRect, ConsoleWindow, "Console");
	}
	
	private void ConsoleWindow(int id)
	{
		consoleScrollPosition = GUILayout.BeginScrollView(consoleScrollPosition);

		string consoleLog = "";
		// Messages are separated by blank lines.
		foreach(string message in log) consoleLog += message+"\n\n";

		GUILayout.TextArea(consoleLog, GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true));
		
		GUILayout.EndScrollView();
		
		// Clears the list through the shared drClient.Console instance.
		if(GUILayout.Button("Clear")) drClient.Console.log.Clear();
		
		//Make it draggable
		Rect rect = new Rect(0, 0, 10000, 20);
		// The top 20-pixel strip of the window acts as the drag handle.
		GUI.DragWindow(rect);
	}
}
