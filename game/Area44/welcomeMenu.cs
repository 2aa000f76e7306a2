/*
 * Draws the welcome screen's immediate-mode buttons on each OnGUI call, placing each one under a
 * marker object by projecting that marker's world position through this object's camera. New game
 * loads area44, settings opens a window that plays or stops the bgmusic object's audio and records
 * the choice in welcomeStart.bgmusic, and help switches to paging through welcomeStart.imageArray.
 * showNextPrev selects between the credits button and the help controls, and indexValue tracks the
 * help image on show.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Debug = UnityEngine.Debug;

[Serializable]
public class welcomeMenu : MonoBehaviour
{
	public GUISkin customSkin;

	private int button_width;

	private int button_height;

	public GUISkin myGUISkin_small;

	public GUISkin myGUISkin_Help;

	private int xpadding_right;

	private int xpadding_center;

	private int ypadding_center;

	private int xpadding_bottom;

	private int ypadding_bottom;

	public bool show_instructions_Btn;

	public object startHolderPosition;

	private int XRight;

	private int XCenter;

	private int YCenter;

	private float XBottom;

	public Rect settingsWindowRect;

	private bool show_settings_window;

	private GameObject currentImage;

	private int showNextPrev;

	private int indexValue;

	public welcomeMenu()
	{
		button_width = 180;
		button_height = 40;
		xpadding_right = 25;
		xpadding_center = 40;
		ypadding_center = 0;
		xpadding_bottom = 80;
		ypadding_bottom = 10;
		show_instructions_Btn = false;
		XRight = Screen.width - Screen.width / 4 - xpadding_right;
		XCenter = Screen.width - Screen.width / 2 - xpadding_center;
		YCenter = Screen.height - Screen.height / 2 - ypadding_center;
		XBottom = Screen.width - Screen.width / 1.1f + xpadding_bottom;
		// Starts at the screen centre at 300 by 200; inside it the music buttons sit at (75, 90)
		// and (75, 140) and the close button at (260, 10).
		settingsWindowRect = new Rect(Screen.width / 2, Screen.height / 2, 300f, 200f);
		show_settings_window = false;
		showNextPrev = 0;
		indexValue = -1; // for help menu
	}

	public void settingsWindow( int windowID )
	{
		GameObject bgmusic = GameObject.Find("bgmusic");
		if ( GUI.Button( new Rect( settingsWindowRect.width / 2 - 75, settingsWindowRect.height / 2 - 10, 150, 40 ), "Music ON" ) )
		{
			bgmusic.audio.Play();
			welcomeStart.bgmusic = true;
		}

		if ( GUI.Button( new Rect( settingsWindowRect.width / 2 - 75, settingsWindowRect.height / 2 + 40, 150, 40 ), "Music OFF" ) )
		{
			bgmusic.audio.Stop();
			welcomeStart.bgmusic = false;
		}
		if ( GUI.Button( new Rect( settingsWindowRect.width - 40, settingsWindowRect.height / 20, 30, 30 ), "X" ) )
			show_settings_window = false;
	}

	public void  OnGUI()
	{
		GUI.skin = customSkin;
		create_gameButtons();
	}

	public void create_gameButtons()
	{
		Vector3 holderPos;
		
		holderPos = _get_screenPos( "alien_startHolder" );
	    // Screen points count y from the bottom and GUI rects from the top, so the button's bottom
	    // edge sits at the marker: a marker at (400, 300) on a 600-high screen gives Rect(310,
	    // 260, 180, 40).
	    if ( GUI.Button( new Rect( holderPos.x - button_width / 2, Screen.height - holderPos.y - button_height, button_width, button_height ), "NEW GAME" ) )
			load_myLevel();

		holderPos = _get_screenPos( "alien_helpHolder" );
		if ( GUI.Button( new Rect( holderPos.x - button_width / 2, Screen.height - holderPos.y - button_height, button_width, button_height ), "HELP" ) )
		{
			
			welcomeStart.saucerHelp.guiTexture.enabled = true;
			// Entering help starts at image index 0, which lets the Next button step forward.
			showNextPrev = 1;
			indexValue = 0;
			   
		}

		holderPos = _get_screenPos("alien_settingsHolder");
		if ( GUI.Button( new Rect( holderPos.x - button_width / 2, Screen.height - holderPos.y - button_height, button_width, button_height ), "SETTINGS" ) )
		{
			MonoBehaviour.print( " In Settings menu \n" );
			show_settings_window = true;
		}
		if ( show_settings_window )
			settingsWindowRect = GUI.Window(1, settingsWindowRect, settingsWindow, "Settings");


		GUI.skin = myGUISkin_small;   		
		 
		if ( showNextPrev == 0 )
		    {	
				holderPos = _get_screenPos("alien_creditsHolder");
				if ( GUI.Button( new Rect( holderPos.x - 100 / 2, Screen.height - holderPos.y - button_height, 100, button_height ), "CREDITS" ) )  
					MonoBehaviour.print( " In Credits menu \n" );
			}

		if ( showNextPrev != 0 )
			    displayHELP();
		
	}
	
	public Vector3 _get_screenPos(string objectName)
	{
		// Throws if no object has that name or this object has no camera.
		return this.camera.WorldToScreenPoint( GameObject.Find( objectName ).transform.position );
	}

	public void load_myLevel() =>
	Application.LoadLevel("area44");

	public void displayHELP()
	{
		   GUI.skin = myGUISkin_Help;
		   int imageArrayLength =  welcomeStart.imageArray.length;
		   Vector3 firstImagePos = ((GameObject) welcomeStart.imageArray[ 0 ]).transform.position;
		   Vector3 buttonsPos = _get_screenPos( "help_buttons" );
		   if ( GUI.Button( new Rect(  buttonsPos.x * firstImagePos.x - 30, buttonsPos.y, 90, 40 ), "Next >" ) )
		   {
			   // Next only moves while a later image exists: with four images it steps 0, 1, 2, 3
			   // and then stops.
			   if ( indexValue < imageArrayLength - 1 && indexValue > -1 )
			   {
		
				   ((GameObject) welcomeStart.imageArray[ indexValue ]).guiTexture.enabled = false;
				   currentImage = (GameObject) welcomeStart.imageArray[ indexValue + 1 ];
				   currentImage.guiTexture.enabled = true;
				   indexValue = indexValue + 1;
			   }
		   }
		   
		   if ( GUI.Button( new Rect( buttonsPos.x * firstImagePos.x - 30, buttonsPos.y + 40, 90, 40 ), "< Prev" ) )
		   {
			   // Prev relies on currentImage, which Next sets whenever it moves forward, the only
			   // way indexValue rises above 0.
			   if ( indexValue > 0 )
			   {
				   Debug.Log( "indexValue " + indexValue );
				   currentImage.guiTexture.enabled = false;
				   currentImage = (GameObject) welcomeStart.imageArray[ indexValue - 1 ];
				   currentImage.guiTexture.enabled = true;
				   indexValue = indexValue - 1;
			   }
		   }
		   // Saved here and restored below so the red tint reaches only the Close button.
		   Color previousColor = GUI.backgroundColor;
		   GUI.backgroundColor = Color.red;
		   
		   if ( GUI.Button( new Rect( buttonsPos.x * firstImagePos.x - 30, buttonsPos.y + 80, 90, 40 ), "Close" ) )
		   {
			   // Zeroing showNextPrev hides the help controls and brings back Credits; indexValue
			   // stays as it is until Help is pressed again.
			   showNextPrev = 0;
			   welcomeStart.saucerHelp.guiTexture.enabled = false;
			   welcomeStart.selectionHelp.guiTexture.enabled = false;
			   welcomeStart.startHelp.guiTexture.enabled = false;
			   welcomeStart.movementHelp.guiTexture.enabled = false;
		   }
		   
		   GUI.backgroundColor = previousColor;
	}

	public void Main()
	{
	}
}
