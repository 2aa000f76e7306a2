/*
 * Works like the main-menu item but reloads the area44 scene; release_mouse is cleared first
 * because it is static and outlives the scene load, and while it stays set the saucer does not
 * move.
 */
using System;
using UnityEngine;

[Serializable]
public class ViewPlayAgain_script : MonoBehaviour
{
	private object myPlay;

	private Vector3 oldPosition;

	private Vector3 oldScale;

	public ViewPlayAgain_script()
	{
	}

	public void  OnMouseEnter()
	{
		oldPosition = transform.position;
		oldScale = transform.localScale;
		renderer.material.color = Color.red;
		transform.position = transform.position - new Vector3(0, 0, 5);
	}
	
	public void  OnMouseExit()
	{
		renderer.material.color = Color.yellow;
		transform.localScale = oldScale;
		transform.position = oldPosition;
	}
	
	public void  OnMouseUp()
	{
		GameObject.Find("ViewLoading").renderer.enabled = true;
		GameInit.release_mouse = false;
		Application.LoadLevel("area44");
	}

	public void Main()
	{
		myPlay = GameObject.Find("ViewPlayAgain");
	}
}
