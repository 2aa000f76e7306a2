using UnityEngine;
using System;

[System.Serializable]
public class welcomeStart : MonoBehaviour {
  /// <summary>
  /// Static, so the list outlives this component; each Start call begins it anew with this
  /// visit's four pages.
  /// </summary>
  public static UnityScript.Lang.Array imageArray = new UnityScript.Lang.Array();

  public static GameObject saucerHelp;
  public static GameObject selectionHelp;
  public static GameObject startHelp;
  public static GameObject movementHelp;
  public static bool bgmusic;

  public void Start () {
    Debug.Log("Enter start");

    // Find returns null when no active object has that name, and the lines below would then throw.
    saucerHelp = GameObject.Find("bitmap1");
    selectionHelp = GameObject.Find("bitmap2");
    startHelp = GameObject.Find("bitmap3");
    movementHelp = GameObject.Find("bitmap4");
		saucerHelp.guiTexture.enabled = false;
		selectionHelp.guiTexture.enabled = false;
    startHelp.guiTexture.enabled = false;
    movementHelp.guiTexture.enabled = false;

    Screen.lockCursor = false;
    bgmusic = true;

		// Push order sets the index: saucer 0, selection 1, start 2, movement 3.
		imageArray = new UnityScript.Lang.Array();
		imageArray.push(saucerHelp);
		imageArray.push(selectionHelp);
		imageArray.push(startHelp);
		imageArray.push(movementHelp);

    Debug.Log("Exit start");
  }
}
