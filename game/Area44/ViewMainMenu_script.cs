/*
 * A hover-highlighted menu item that, when clicked, shows the loading marker, clears
 * GameInit.release_mouse so saucer movement resumes in the next round, and loads the welcome
 * scene.
 */
using System;
using UnityEngine;

[Serializable]
public class ViewMainMenu_script : MonoBehaviour
{
	private object myMainMenu;

	private Vector3 oldPosition;

	private Vector3 oldScale;

	public ViewMainMenu_script()
	{
	}

	public void  OnMouseEnter()
	{
		// Saved here so OnMouseExit can undo the 5-unit shift along -Z.
		oldPosition = transform.position;
		oldScale = transform.localScale;
		renderer.material.color = Color.red;
		transform.position = transform.position - new Vector3(0, 0, 5);
	}
	
	public void  OnMouseExit()
	{
		transform.position = oldPosition;
		transform.localScale = oldScale;
		renderer.material.color = Color.yellow;
	}
	
	public void  OnMouseUp()
	{
		GameObject.Find("ViewLoading").renderer.enabled = true;
		GameInit.release_mouse = false;
		Application.LoadLevel("welcome");
	}

	public void Main()
	{
		myMainMenu = GameObject.Find("ViewMainMenu");
	}
}
